/// <summary>
/// Adds no members of its own to its Singleton&lt;Env&gt; base.
/// </summary>
public class Env : Singleton<Env>
{

}
