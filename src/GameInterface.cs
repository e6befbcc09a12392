/*
 * Central in-game HUD that exposes sub-panels to other code and switches screen regions on and
 * off. Awake caches child controllers, hides every region and deactivates the object.
 * OpenBrandNewUI hides most regions, the chat and the equipment warning before it opens the tabbed
 * menu. CloseBrandNewUI restores all of them. ActivateCanvasGroups maps region enums to the nine
 * serialized canvas groups, and it expands All into every region.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameInterface : MonoBehaviour
{
	[Header("Transforms")]
	[SerializeField]
	private RectTransform _messageBubbleBay;
	[SerializeField]
	private RectTransform _popUpItemBay;
	[SerializeField]
	private RectTransform _tutorialHintsHolder;
	[SerializeField]
	[Header("Sripts")]
	private Compas _compas;
	[SerializeField]
	private TeleportState _teleportState;
	[SerializeField]
	private UITimer _timerUI;	
	[SerializeField]
	private BrandNewUIHolder _brandNewUIHolder;
	[Header("Top UI")]
	[SerializeField]
	private CanvasGroup _topLeftUI;
	[SerializeField]
	private CanvasGroup _topMidUI;
	[SerializeField]
	private CanvasGroup _topRightUI;
	[Header("Middle UI")]
	[SerializeField]
	private CanvasGroup _centerRightUI;
	[Header("Bottom UI")]
	[SerializeField]
	private CanvasGroup _botLeftUI;
	[SerializeField]
	private CanvasGroup _botMidUI;
	[SerializeField]
	private CanvasGroup _botRightUI;

	/// <summary>
	/// Starts with an empty delegate, so raising it without subscribers does not throw.
	/// </summary>
	public event System.Action<bool> WeaponSlotsHighlighted = delegate { };
	[HideInInspector]
	public EquipmentWindow EquipmentWindow;
	[HideInInspector]
	public ConsoleController ConsoleController;
	[HideInInspector]
	public DeathMessage DeathMessage;
	[HideInInspector]
	public SubtitlesController SubtitlesController;
	[HideInInspector]
	public ResultsWindow ResultsWindow;

	/// <summary>
	/// Unity's overloaded bool check yields null when no holder is assigned, and the Open and Close
	/// methods below return early in that case.
	/// </summary>
	public BrandNewUI BrandNewUI => _brandNewUIHolder ? _brandNewUIHolder.Instanced : null;

	public Compas Compas => _compas;
	public RectTransform MessageBubbleBay => _messageBubbleBay;
	public RectTransform PopUpItemBay => _popUpItemBay;
	public RectTransform TutorialHintsHolder => _tutorialHintsHolder;
	public UITimer TimerUI => _timerUI;
	public TeleportState TeleportState => _teleportState;
	public RectTransform Rect { get; private set; }
    public WildMap.MapCreator Map { get; private set; }
    public PlayerListUI PlayerListUI { get; private set; }
    public InventoryUI InventoryUI { get; private set; }
    public WindowController WindowIconsController { get; private set; }
    public GameChatController GameChat { get; private set; }
    public EquipmentCriticalController EquipmentCritical { get; private set; }
    public WakeWindow WakeWindow { get; private set; }

    private void Awake() {
		Rect = GetComponent<RectTransform>();
        // GetComponentInChildren finds only the first match, and it skips inactive children.
        this.Map = base.GetComponentInChildren<WildMap.MapCreator>();
        this.PlayerListUI = base.GetComponentInChildren<PlayerListUI>();
        this.InventoryUI = base.GetComponentInChildren<InventoryUI>();
        // Unlike the others, the window controller is looked up on this object itself, not on its
        // children.
        this.WindowIconsController = GetComponent<WindowController>();
        this.GameChat = base.GetComponentInChildren<GameChatController>();
        this.EquipmentCritical = base.GetComponentInChildren<EquipmentCriticalController>();
        this.WakeWindow = base.GetComponentInChildren<WakeWindow>();
        // Every region starts hidden before the HUD object itself is deactivated.
        ActivateCanvasGroups(false, GameInterfaceGroup.All);
		gameObject.SetActive(false);
    }
	
	public void OpenBrandNewUI(TabType tab)
	{
		if (BrandNewUI == null)
		{
			return;
		}

		// Top-right, bottom-left and bottom-mid regions stay visible while the menu is open.
		ActivateCanvasGroups(false, GameInterfaceGroup.TopLeft, 
			GameInterfaceGroup.TopMid, GameInterfaceGroup.CenterLeft, 
			GameInterfaceGroup.CenterMid, GameInterfaceGroup.CenterRight, 
			GameInterfaceGroup.BottomRight);
		GameChat.SetActive(false);
		EquipmentCritical.SetActive(false);
		BrandNewUI.Open(tab);
    }

	public void CloseBrandNewUI()
	{
		if (BrandNewUI == null)
		{
			return;
		}

		BrandNewUI.Close();
		// Restores all regions, including those that were already visible when the menu opened.
		ActivateCanvasGroups(true, GameInterfaceGroup.All);
		GameChat.SetActive(true);
		EquipmentCritical.SetActive(true);
	}

	public void OnSwapButtonClick()
	{
		if (Player.local != null)
		{
			Player.local.SwapWeapons();
		}
	}

	public void SetWeaponSlotsHighlighted(bool highlight)
	{
		WeaponSlotsHighlighted(highlight);
	}

	public void ActivateCanvasGroups(bool activate, params GameInterfaceGroup[] groups)
	{
		Debug.Log($"Activate canvas groups active: {activate} groups: { ($"{String.Join(", ", groups.Select(g => g.ToString()).ToArray())}")}");

		if(groups.Length == 0)
		{
			return;
		}

		// Only the first entry is checked for All here. An All later in the list is expanded by
		// ActivateCanvasGroup calling back into this method.
		if(groups[0] ==  GameInterfaceGroup.All)
		{
			// The expanded list holds all nine concrete regions and no All entry, so the recursion
			// stops after one level.
			groups = new GameInterfaceGroup[9] { 
				GameInterfaceGroup.TopLeft, GameInterfaceGroup.TopMid, GameInterfaceGroup.TopRight, 
				GameInterfaceGroup.CenterLeft, GameInterfaceGroup.CenterMid, GameInterfaceGroup.CenterRight,
				GameInterfaceGroup.BottomLeft, GameInterfaceGroup.BottomMid, GameInterfaceGroup.BottomRight
			};
		}

		foreach (var item in groups)
		{
			ActivateCanvasGroup(activate, item);
		}
	}

	private void ActivateCanvasGroup(bool active, GameInterfaceGroup group)
	{
		switch (group)
		{
			case GameInterfaceGroup.TopLeft: _topLeftUI.SetActive(active); break;
			case GameInterfaceGroup.TopMid: _topMidUI.SetActive(active); break;
			case GameInterfaceGroup.TopRight: _topRightUI.SetActive(active); break;
			// The center-left and center-mid regions have no canvas group, so requests for them do
			// nothing.
			case GameInterfaceGroup.CenterLeft: break;
			case GameInterfaceGroup.CenterMid: break;
			case GameInterfaceGroup.CenterRight: _centerRightUI.SetActive(active); break;
			case GameInterfaceGroup.BottomLeft: _botLeftUI.SetActive(active); break;
			case GameInterfaceGroup.BottomMid: _botMidUI.SetActive(active); break;
			case GameInterfaceGroup.BottomRight: _botRightUI.SetActive(active); break;
			case GameInterfaceGroup.All: ActivateCanvasGroups(active, GameInterfaceGroup.All); break;
		}
	}
}
