/// <summary>
/// Main-menu page with the controls and the basics of the game; its close button calls Close.
/// </summary>
public class HowToPlay : MainMenuWindow
{
}
