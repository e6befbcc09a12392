/*
 * One build-menu entry for a building prefab. Init loads the prefab by id, shows its icon and
 * subscribes to inventory changes, so availability is rechecked whenever the inventory changes.
 * The button is interactable only when the building can still be built and the player can either
 * unpack it or pay its cost. The icon colour follows that state and darkens while pressed. Build
 * closes the menu and starts construction, or plays a refusal sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public Building prefab { get; private set; }
    private BuildMenu menu;
    private PlayerInventory inventory;
    private Button button;
    private Image icon;
    public Color normal = Color.white;
    public Color pressed = new Color(0.9f, 0.9f, 0.9f);
    public Color disabled = new Color(0.5f, 0.5f, 0.5f);

    private void Awake() {
        button = GetComponent<Button>();
        icon = transform.Find("Icon").GetComponent<Image>();
    }

    public void Init(string id, BuildMenu menu) {
        this.menu = menu;
        prefab = Prefab.Get<Building>(id);
        icon.sprite = prefab.icon;
        inventory = Player.local.inventory;
        inventory.onChange += CheckCanBuild;
        CheckCanBuild();
    }

    /// <summary>
    /// The slot argument is not used; its presence lets the method be subscribed to the inventory's
    /// onChange event.
    /// </summary>
    public void CheckCanBuild(int slot = 0) {
        bool can = true;
        PlayerBuildings buildings = Player.local.buildings;
        bool not_exist = buildings.CanBuild(prefab.id);
        bool can_unpack = buildings.CanUnpack(prefab.id);
        bool can_pay = prefab.CanPayBulidCost(Player.local.inventory);
        button.interactable = can && not_exist && (can_unpack || can_pay);
        icon.color = button.interactable ? normal : disabled;
    }

    public void Build() {
        if (button.interactable) {
            BackgroundSound.instance.PlaySound("MouseClick");
            menu.CloseWindow();
            Player.local.builder.Build(prefab.id);
            if (prefab.id == "Shelter") {
                TutorialHintSystem.Instance.ClickShelterStep.Complete();
            }            
        } else {
            BackgroundSound.instance.PlaySound("NoResources");
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        icon.color = button.interactable ? pressed : disabled;
    }

    public void OnPointerUp(PointerEventData eventData) {
        icon.color = button.interactable ? normal : disabled;
    }

    /// <summary>
    /// Unsubscribing here stops the inventory from calling into a destroyed button.
    /// </summary>
    private void OnDestroy() {
        inventory.onChange -= CheckCanBuild;
    }

}
