/*
 * One tab button in a header. It shows its tab's name in upper case, updates it when the language
 * changes, and lights an indicator when its tab is the active one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabHeaderItem : MonoBehaviour
{
    [SerializeField]
    private GameObject activeIndicator;

    [SerializeField]
    private Text labelText;

    /// <summary>
    /// Starts as an empty delegate, so Select can raise it before anyone subscribes.
    /// </summary>
    public System.Action<TabType> TabSelected = delegate { };

    private ITabController controller;

    public void Init(ITabController controller)
    {
        this.controller = controller;
        // Init must run before any language change, because UpdateLabelText reads the controller
        // set here.
        LocalizationSystem.GetInstance().LanguageChangedEvent += UpdateLabelText;
        UpdateLabelText();
    }

    private void OnDestroy()
    {
        // Unsubscribes from the language-change event so it no longer calls this destroyed label.
        LocalizationSystem.GetInstance().LanguageChangedEvent -= UpdateLabelText;
    }

    private void UpdateLabelText()
    {
        labelText.text = controller.Name.ToUpper();
    }

    public void OnTabActive(TabType type)
    {
        activeIndicator.SetActive(type == controller.TabType);
    }

    public void Select()
    {
        TabSelected(controller.TabType);
    }
}
