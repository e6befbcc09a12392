/*
 * Tab for one craft category in a workshop or workbench window. Select asks the parent window to
 * rebuild its list for typeID. ShowType and CloseType toggle the child "Selected" image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftListType : MonoBehaviour
{
    public Craft.CraftType typeID;

    private bool current;
    private bool isWorkbench;

    private WorkshopWindow workshopWindow;
    private WorkbenchWindow workbenchWindow;
    private Image selectedImage;

    private readonly Color inactiveColor = new Color(0.8f, 0.8f, 0.8f);
  	private readonly Color blockedColor = new Color(0.5f, 0.5f, 0.5f);

    private void Awake()
    {
        // Any parent that is not a WorkshopWindow is treated as a workbench.
        if (GetComponentInParent<WorkshopWindow>() != null)
            workshopWindow = GetComponentInParent<WorkshopWindow>();
        else
        {
            isWorkbench = true;
            workbenchWindow = GetComponentInParent<WorkbenchWindow>();
        }
        // Requires a direct child named "Selected" that carries an Image.
        selectedImage = transform.Find("Selected").GetComponent<Image>();
    }

    public void Select()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        if (!isWorkbench)
            workshopWindow.LaunchSetListCoroutine(typeID);
        else
            workbenchWindow.LaunchSetListCoroutine(typeID);
    }

    public void ShowType()
    {
        selectedImage.enabled = true;
        current = true;
    }

    public void CloseType()
    {
        selectedImage.enabled = false;
        current = false;
    }
}
