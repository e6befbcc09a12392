
/// <summary>
/// Holds the menu window prefab; GameInterface reads its Instanced value and treats a missing
/// holder as having no menu.
/// </summary>
public class BrandNewUIHolder : PrefabHolder<BrandNewUI>
{
}
