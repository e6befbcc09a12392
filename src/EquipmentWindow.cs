/*
 * Equipment window: it shows equipped non-weapon items in their slots, highlights slots during
 * drags, lets the player swap weapons, and rotates the 3D character preview when the player drags.
 * Start connects it to the canvas singleton (close-window event, open flag, observer on the
 * player) and hands it to PlayerOverviewController before raising EquipmentWindowOpened. Player
 * changes reach the window through UpdateObserver, which redraws the slots. Closing resets the
 * preview rotation, raises EquipmentWindowClosed and destroys the object; OnDestroy removes the
 * subscriptions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class EquipmentWindow : MonoBehaviour, IBeginDragHandler, IDragHandler, IObserver
{
	public string myID = "equipment";
	public Image thisBG;
	public Image thisLabel;
	public Image thisExit;
	public Text thisTitle;
	public Text myKey;
	public float RotateSpeed
	{
		get
		{
			return rotateSpeed;
		}
		set
		{
			rotateSpeed = value;
		}
	}
	private float rotateSpeed;

	/// <summary>
	/// Indexed both by an item's eqSlot and by the int value of EquipmentItem.SlotType; each slot's
	/// first child holds its EquipmentItem view.
	/// </summary>
	public List<GameObject> equipmentSlots = new List<GameObject>();
	public Sprite[] emptySprites;

	private PlayerOverviewController playerOverview;
	private Transform playerOverviewTransform;
	private float RotateY;
	private Vector3 startMousePosition;
	private Vector3 RotateVector;

	private GUICanvasSoul canvassoul;

	private PlayerEquipment playerEquipment;
    public EquipmentSlot secWeaponSlot;

    public delegate void EquipmentWindowEvent();
	public event EquipmentWindowEvent EquipmentWindowOpened;
	public event EquipmentWindowEvent EquipmentWindowClosed;

    void Start()
    {
		// Add event listeners
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.equipmentOpen = true;
		canvassoul.GameInterface.EquipmentWindow = this;
		canvassoul.player.AddObserver(this);

		myKey.text = KeyBindManager.Instance.ShortKeyHint(InputAction.SwapWeapons);

		// Find player overview
		playerOverview = canvassoul.PlayerObject.GetComponent<PlayerOverviewController>();
		// Must run before the opened event below, because this setter is what subscribes the
		// preview's OverviewOn, so the preview is switched on in time.
		playerOverview.EquipmentWindow = this;
        playerOverviewTransform = playerOverview.playerOverviewObject.transform;
		RotateVector.x = playerOverviewTransform.localRotation.x;
		RotateVector.y = playerOverviewTransform.localRotation.y;
		RotateVector.z = playerOverviewTransform.localRotation.z;

        // Event
        if (EquipmentWindowOpened != null)
			EquipmentWindowOpened();

		// Fill equipment
		playerEquipment = (PlayerEquipment)canvassoul.player.equipment;
		RefreshItems();
    }

	public void RefreshItems()
	{
		// Weapons are skipped; each other item sets the icon in its eqSlot, and arrows also show
		// their stack count.
		foreach (Item item in playerEquipment.GetAllItems())
		{
			if (item.type == ItemType.Weapon)
				continue;

			EquipmentSlot thisSlot = equipmentSlots[item.eqSlot].GetComponent<EquipmentSlot>();
			EquipmentItem thisItem = equipmentSlots[item.eqSlot].transform.GetChild(0).GetComponent<EquipmentItem>();

			// If slot is filled
			if (item != null)
			{
				thisItem.SetItem(item.id);

				if (item.type == ItemType.Arrow)
					thisItem.SetAmount((int)item.count);
			}

			// If slot isn't filled
			else
				thisItem.SetEmpty();
		}
	}

	public void HighlightCurrentType(bool highlight, EquipmentItem.SlotType slotID, bool isWeapon = false)
	{
		// Primary weapon returns at once; when isWeapon is true, the secondary weapon slot is lit
		// or cleared together with the given slot.
		if (slotID == EquipmentItem.SlotType.PrimaryWeapon)
			return;

		EquipmentSlot thisSlot = equipmentSlots[(int)slotID].GetComponent<EquipmentSlot>();

		if (highlight)
		{
			thisSlot.thisImage.sprite = thisSlot.BGSprite[1];

            if (isWeapon)
                secWeaponSlot.thisImage.sprite = secWeaponSlot.BGSprite[1];
		}
		
		else
		{
			thisSlot.thisImage.sprite = thisSlot.BGSprite[0];

            if (isWeapon)
                secWeaponSlot.thisImage.sprite = secWeaponSlot.BGSprite[0];
		}
	}

    public void OnBeginDrag(PointerEventData eventData)
	{
		// Adding the current RotateY makes the next OnDrag continue from the present angle instead
		// of snapping back. Example: with RotateY at 20 and a press at x 300, the start becomes
		// 320, so an unmoved mouse still gives 20.
		startMousePosition = Input.mousePosition;
		startMousePosition.x += RotateY;
	}

    public void OnDrag(PointerEventData eventData)
    {
		RotateY = startMousePosition.x - Input.mousePosition.x;

		// Only the Y angle follows the drag: the pixels moved are divided by rotateSpeed, so a
		// RotateY of 90 with speed 3 gives -30 degrees.
		RotateVector.y = -RotateY / rotateSpeed;
		playerOverviewTransform.localRotation = Quaternion.Euler(RotateVector);
	}

    public void SwapButton()
	{
		canvassoul.player.SwapWeapons();
	}

    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);
        canvassoul.CloseWindow(myID);
    }

	public void CloseWindow(string _id)
    {
		// Every window receives the shared close event together with an id; only this window's id
		// closes it.
		if (_id == myID)
        {
            // Returns the preview to Y rotation 0 before the closed event hides it.
            RotateVector.y = 0f;
			playerOverviewTransform.localRotation = Quaternion.Euler(RotateVector);

            if (EquipmentWindowClosed != null)
                EquipmentWindowClosed();

            canvassoul.equipmentOpen = false;
			Destroy(gameObject);
		}
    }

    void OnDestroy()
    {
        // Unsubscribes from the canvas and the player so that neither calls back into the
        // destroyed window.
        canvassoul.closeWindowEvent -= CloseWindow;
        canvassoul.player.RemoveObserver(this);
    }

	public void UpdateObserver()
	{
		RefreshItems();
	}
}
