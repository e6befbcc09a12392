using UnityEngine;

/// <summary>
/// The HUD's window icons (journal, map, equipment, build, backpack). They are enabled, and the
/// HUD shown, once the start is over; disabled while the player is dead.
/// </summary>
public class WindowController : MonoBehaviour
{
    [SerializeField]
    private JournalIcon journalIcon;
    [SerializeField]
    private MapIcon mapIcon;
    [SerializeField]
    private EquipmentIcon equipmentIcon;
    [SerializeField]
    private BuildMenuButton buildIcon;
    [SerializeField]
    private BackpackIcon backpackIcon;

    public JournalIcon GetJournalIcon { get { return journalIcon; } }
    public MapIcon GetMapIcon { get { return mapIcon; } }
    public EquipmentIcon GetEquipmentIcon { get { return equipmentIcon; } }
    public BuildMenuButton GetBuildIcon { get { return buildIcon; } }
    public BackpackIcon GetBackpackIcon { get { return backpackIcon; } }

    public void SetStart()
    {
        GetComponent<GameInterface>().ActivateCanvasGroups(true, GameInterfaceGroup.All);
        SetIconsActive(true);
    }

    public void SetDeath(bool isDead)
    {
        SetIconsActive(!isDead);
        if (isDead)
        {
            backpackIcon.CloseBackpack();
        }
    }

    private void SetIconsActive(bool active)
    {
        journalIcon.SetActive(active);
        mapIcon.SetActive(active);
        equipmentIcon.SetActive(active);
    }
}
