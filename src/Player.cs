/*
 * Drives one player actor in the game world: for the local instance it reads the enabled input
 * component each frame and turns it into movement, attacks, hotkey windows and item use. It also
 * keeps survival stats, skills, effects, equipment and the shelter stash. Awake builds the
 * experience tracks and the inventory size, Start wires the stat hooks and the stamina and
 * target-lock controllers, and Update ticks them only for the local player. Combat overrides add
 * weapon wear, resistances, armor and experience around the base actor's hit logic. Die, Resurrect
 * and the Serialize/Deserialize pair move the whole player state in and out of a save stream whose
 * field order both methods must share.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.Networking;
using WildMap;

public class Player : Actor
{
    /// <summary>
    /// Parameterless callback type used by the shuteye, resurrect and die events and by
    /// zombieSpawn.
    /// </summary>
    public delegate void Delegate();

    /// <summary>
    /// Registry of every live player, local and remote; Awake adds each instance and OnDestroy
    /// removes it.
    /// </summary>
    public static List<Player> Players = new List<Player>();

    private PlayerCharacter _character;
    /// <summary>
    /// Resolved lazily. While the cached value is None, each read scans the PlayerCharacter values
    /// in declaration order and takes the first whose name appears in the game object name or in
    /// id. Once a match is found, later reads return it without scanning. If nothing matches, the
    /// scan repeats on every read.
    /// </summary>
    public PlayerCharacter Character
    {
        get
        {
            if (_character == PlayerCharacter.None)
            {
                string name = gameObject.name;
                foreach (var character in Enum.GetValues(typeof(PlayerCharacter)).Cast<PlayerCharacter>())
                {
                    if (name.Contains(character.ToString()) || id.Contains(character.ToString()))
                    {
                        _character = character;
                        break;
                    }
                }
            }
            return _character;
        }
    }
    public event Building.Delegate onEnter;
    public event Building.Delegate onExit;
    public event Player.Delegate onShuteye;
    public event Player.Delegate onResurrect;
    public event Player.Delegate onDie;
    public event Effect.Delegate onAdd;

    public static Player local { get; set; }
    
    /// <summary>
    /// Falls back in two steps. It returns the local player's network id when that player has an
    /// identity. Otherwise it returns NetworkInstanceId.Invalid when a MultiplayerManager exists,
    /// and a fixed id of 1 only when none does.
    /// </summary>
    public static NetworkInstanceId localId
    {
        get
        {
            return local != null && local.netIdentity != null
                ? local.netIdentity.netId
                : MultiplayerManager.instance ? NetworkInstanceId.Invalid : new NetworkInstanceId(1);
        }
    }
    public TargetLockController TargetLockController { get; private set; }

    /// <summary>
    /// Cleared in Start and Resurrect, and set true by OnCheatingDetected when the anti-cheat
    /// detector reports tampering.
    /// </summary>
    public ObscuredBool isCheater = false;
    /// <summary>
    /// One Experience per skill branch, keyed by branch type and filled in Awake. Serialize and
    /// Deserialize walk Values in the same order, so the branch set must match between saving and
    /// loading.
    /// </summary>
    public Dictionary<ExperienceType, Experience> experiences;
    /// <summary>
    /// Ids of learned Ability skills. The sprint predicate, ThrowHit and GetHit check it by plain
    /// string.
    /// </summary>
    public List<string> abilities;
    public List<string> droppable;
    /// <summary>
    /// Items stored in the shelter. Null entries are empty slots that keep their positions, which
    /// ShelterResidues and the save format both preserve.
    /// </summary>
    public List<Item> shelterInventory { get; private set; }
    public PlayerBuildings buildings = new PlayerBuildings();
    public PlayerCreatures creatures = new PlayerCreatures();

    /// <summary>
    /// Built in Start and left null if its constructor throws an ArgumentException, which is why
    /// Update, UpdateControls and Input_OnLeftAction check it first.
    /// </summary>
    private StaminaController StaminaController;
    public bool InSprint { get { return StaminaController != null && StaminaController.InSprint; } }
    /// <summary>
    /// Bounds of the random multiplier applied in OnStartStrongAttack. The upper bound also scales
    /// the throw direction in ThrowCurrentWeapon.
    /// </summary>
    private const float MIN_STRONG_DAMAGE_MODIFER = 1.5f;
    private const float MAX_STRONG_DAMAGE_MODIFER = 2.5f;

    private Equipment _equipment;
    /// <summary>
    /// Like the other cached component properties below, the first read finds the component or adds
    /// it through GetOrAddComponent, and later reads reuse the field.
    /// </summary>
    public Equipment equipment
    {
        get
        {
            return _equipment ?? (_equipment = ComponentHelper.GetOrAddComponent<Equipment>(this));
        }
    }

    private PlayerControl _control;
    public PlayerControl control
    {
        get
        {
            // Casts the base actor's control. If that control is not a PlayerControl, the result
            // stays null and the cast is retried on every read.
            return _control ?? (_control = base.control as PlayerControl);
        }
    }

    private Builder _builder;
    public Builder builder
    {
        get
        {
            return _builder ?? (_builder = ComponentHelper.GetOrAddComponent<Builder>(this));
        }
    }

    private PlayerInventory _inventory;
    public PlayerInventory inventory
    {
        get
        {
            return _inventory ?? (_inventory = ComponentHelper.GetOrAddComponent<PlayerInventory>(this));
        }
    }

    private NetworkIdentity _netIdentity;
    public NetworkIdentity netIdentity
    {
        get
        {
            return _netIdentity ?? (_netIdentity = GetComponent<NetworkIdentity>());
        }
    }

    private Transport _transport;
    private Transport transport
    {
        get
        {
            return _transport ?? (_transport = ComponentHelper.GetOrAddComponent<Transport>(this));
        }
    }

    private PlayerDetection _detection;
    private PlayerDetection detection
    {
        get
        {
            return _detection ?? (_detection = GetComponentInChildren<PlayerDetection>());
        }
    }

    private BaseInput m_Input;
    public BaseInput Input
    {
        get
        {
            // Takes the first enabled BaseInput on the object. A null result is not cached, so the
            // lookup repeats until one exists. A component that was found stays cached even if it
            // is disabled later.
            return m_Input ?? (m_Input = GetComponents<BaseInput>().FirstOrDefault(c => c.enabled));
        }
    }

    public Stat skillLearning { get { return Get(StatType.SkillLearning); } }
    public Stat satiety { get { return Get(StatType.Satiety); } }
    public Stat satietyMax { get { return Get(StatType.SatietyMax); } }
    public Stat stamina { get { return Get(StatType.Stamina); } }
    public Stat staminaMax { get { return Get(StatType.StaminaMax); } }
    public Stat warm { get { return Get(StatType.Warm); } }
    public Stat warmMax { get { return Get(StatType.WarmMax); } }
    public Stat slots { get { return Get(StatType.Slots); } }
    public Stat damageModifer { get { return Get(StatType.DamageModifier); } }
    public Stat targetLockDistance { get { return Get(StatType.TargetLockDistance); } }
    public ParticleSystem breath { get; private set; }
    public Dictionary<Skill, int> learned = new Dictionary<Skill, int>();
    public bool gameEndReached = false;
    public bool zombieSpawner;

    /// <summary>
    /// Baseline DamageModifier value. Normal attacks restore it and strong attacks multiply it. It
    /// stays at 100 if Start throws before capturing it; GetDamage divides the stat by 100, so 100
    /// means a multiplier of 1.
    /// </summary>
    private float damageMofiderDefaultValue = 100f;
    /// <summary>
    /// Maps each vital stat's type name to whether that stat is at or below zero. VitalStats starts
    /// dying when any entry is true.
    /// </summary>
    private Dictionary<string, bool> diesReason = new Dictionary<string, bool>();
    private List<IObserver> observers = new List<IObserver>();
    private Quaternion lastRotation;
    private bool isGodMode = false;
    /// <summary>
    /// True while DieProcess runs because of a vital stat, so VitalStats adds and finishes that
    /// effect only once per transition.
    /// </summary>
    private bool dying = false;
    private float unlocalHp = 100f;
    public Delegate zombieSpawn;
    private DateTime createStamp;
    private List<VisualEffect> visualEffects = new List<VisualEffect>();
    /// <summary>
    /// Uid of the building the player is inside. 0 means none, which InBuilding and Die rely on.
    /// </summary>
    private uint m_CurrentBuildingUid;
    public bool InBuilding { get { return m_CurrentBuildingUid != 0; } }
    /// <summary>
    /// Set when a regular attack starts, so releasing the button stops only an attack that was
    /// actually begun.
    /// </summary>
    private bool attacking = false;
    /// <summary>
    /// Where the player stood before entering a building. Close moves the player back here.
    /// </summary>
    private Vector3 enterPosition;

    /// <summary>
    /// Strong attacks and weapon throws need an equipped item whose Weapon info has a sword or
    /// spear hit type. No weapon, an unknown id or any other hit type gives false.
    /// </summary>
    private bool HasWeaponToStongAttack
    {
        get
        {
            Item item = equipment.EquipedWeapon;
            if (item != null)
            {
                Weapon weapon = Weapon.Info(item.id);
                if (weapon != null && (weapon.hit == WeaponHit.Sword
                    || weapon.hit == WeaponHit.Spear))
                {                    
                    return true;
                }
            }
            return false;
        }
    }


    protected override void Awake()
    {
        // base.Awake runs first so the stats exist before satiety is set to 70 and the slot stat
        // is read.
        base.Awake();
        satiety.value = 70;
        breath = GetComponentsInChildren<ParticleSystem>().FirstOrDefault(p => p.name.Contains("Dihanie"));
        sound.Init("Player");
        experiences = new Dictionary<ExperienceType, Experience>();
        foreach (var tree in SkillSystem.instance.trees)
        {
            foreach (var branch in tree.branches)
            {
                // Each branch's bonus is SkillLearning times 0.01, so 20 gives 0.2. Dictionary.Add
                // throws on a repeated key, so each branch type must appear only once across all
                // trees.
                experiences.Add(branch.type, new Experience(branch.type, branch.levels, skillLearning.value * 0.01f));
            }
        }
        shelterInventory = new List<Item>();
        Players.Add(this);
        inventory.size = (int)slots.value;
        // Subscribed after the initial size is set. Later changes to the slot stat then drop items
        // from slots that disappear.
        slots.onChange += SlotsChanged;

        // Added when missing because Die and Resurrect fetch it with GetComponent and use it
        // directly.
        if (GetComponent<HoleEdgeItemDropper>() == null)
        {
            gameObject.AddComponent<HoleEdgeItemDropper>();
        }
    }

    protected override void Start()
    {
        base.Start();
        // onDelta is assigned, not added, so each vital stat has exactly one delta filter. The
        // change listeners are added, and both report to VitalStats, which starts or stops dying.
        warm.onDelta = WarmDelta;
        warm.onChange += VitalStats;
        satiety.onDelta = SatietyDelta;
        satiety.onChange += VitalStats;
        skillLearning.onChange += SkillLearningChnaged;
        isCheater = false;
        // Detection restarts on every Resurrect, and OnCheatingDetected stops it after the first
        // report.
        ObscuredCheatingDetector.StartDetection(OnCheatingDetected);

        try
        {
            // The sprint predicate needs the Sprint ability and current movement. The remaining
            // arguments are the stamina-related stats the controller works with.
            StaminaController = new StaminaController(transform, 
                () => abilities.Contains("Sprint") && control.isMoving, 
                () => equipment.WeaponItemModel, 
                Get(StatType.Stamina), 
                Get(StatType.StaminaRecovery),
                Get(StatType.StrongAttackStaminaCharge),
                Get(StatType.SprintStamina),
                Get(StatType.StaminaMax));
            
            StaminaController.OnStartStrongAttack += OnStartStrongAttack;
            StaminaController.OnFinishStrongAttack += OnFinishStrongAttack;

            // Locking is allowed only while the player is alive, and targets are chosen from the
            // creatures the child detection currently sees.
            TargetLockController = new TargetLockController(transform, targetLockDistance, 
                () => detection.CurrentVisibleCreatures, 
                () => !isDead);
            
            TargetLockController.OnLockStateChanged += OnLockStateChanged;
            TargetLockController.OnLocked += OnLocked;
            TargetLockController.OnUnlocked += OnUnlocked;

            // Captured last inside the try, so if a constructor throws, the baseline keeps its
            // field default of 100.
            damageMofiderDefaultValue = damageModifer.value;
        }
        catch (ArgumentException e)
        {
            // Only ArgumentException is caught. The player keeps running with whichever
            // controllers were built before the throw.
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Subscribes every input handler. OnDisable removes the same set, so any handler added here
    /// must also be removed there, or a disabled player keeps reacting to input. Nothing is
    /// subscribed when no enabled BaseInput exists.
    /// </summary>
    private void OnEnable()
    {
        if (Input == null)
            return;
        Input.OnLeftActionDown += Input_OnLeftActionDown;
        Input.OnLeftAction += Input_OnLeftAction;
        Input.OnLeftActionUp += Input_OnLeftActionUp;
        Input.OnChat += Input_OnChatTrigger;
        Input.OnBack += Input_BackEvent;
        Input.OnConsole += Input_OnConsole;
        Input.OnMap += Input_OnMap;
        Input.OnPlayerListDown += Input_OnPlayerListDown;
        Input.OnPlayerListUp += Input_OnPlayerListUp;
        Input.OnJournal += Input_OnJournal;
        Input.OnBuild += Input_OnBuild;
        Input.OnEquipment += Input_OnEquipment;
        Input.OnUseItem += Input_OnUseItem;
        Input.OnSwapWeapons += Input_OnSwapWeapons;
        Input.OnOpenInvetory += Input_OnOpenInvetory;
        Input.OnInventorySlot += Input_OnInventorySlot;
        Input.OnRotateRight += Input_OnRotateRight;
        Input.OnRotateLeft += Input_OnRotateLeft;
        Input.OnDrop += Input_OnDrop;
        Input.OnLockTarget += Input_OnLockTarget;
        Input.OnPickNextTarget += Input_OnPickNextTarget;
    }

    private void OnDisable()
    {
        // Uses Unity's object truth test, so a destroyed input component also skips the
        // unsubscribing.
        if (!Input)
            return;
        Input.OnLeftActionDown -= Input_OnLeftActionDown;
        Input.OnLeftAction -= Input_OnLeftAction;
        Input.OnLeftActionUp -= Input_OnLeftActionUp;
        Input.OnChat -= Input_OnChatTrigger;
        Input.OnBack -= Input_BackEvent;
        Input.OnConsole -= Input_OnConsole;
        Input.OnMap -= Input_OnMap;
        Input.OnPlayerListDown -= Input_OnPlayerListDown;
        Input.OnPlayerListUp -= Input_OnPlayerListUp;
        Input.OnJournal -= Input_OnJournal;
        Input.OnBuild -= Input_OnBuild;
        Input.OnEquipment -= Input_OnEquipment;
        Input.OnUseItem -= Input_OnUseItem;
        Input.OnSwapWeapons -= Input_OnSwapWeapons;
        Input.OnOpenInvetory -= Input_OnOpenInvetory;
        Input.OnInventorySlot -= Input_OnInventorySlot;
        Input.OnRotateRight -= Input_OnRotateRight;
        Input.OnRotateLeft -= Input_OnRotateLeft;
        Input.OnDrop -= Input_OnDrop;
        Input.OnLockTarget -= Input_OnLockTarget;
        Input.OnPickNextTarget -= Input_OnPickNextTarget;
    }

    /// <summary>
    /// Runs each frame for the local player only, called from Update. Hand-stone throwing takes the
    /// right action first and blocks charging a strong attack on the same frame. Sprint,
    /// strong-attack charge and weapon throw are only requests; the stamina controller acts on them
    /// in its own Update.
    /// </summary>
    private void UpdateControls()
    {
        if (Input == null)
        {
            return;
        }

        var isThrowingHandStone = false;
        
        if (equipment.EquipedWeapon != null)
        {
            // Needs the equipped weapon to be the HandStone item and the control to be initialized
            // and able to attack.
            isThrowingHandStone = ShouldTriggerControls()
                && Input.RightAction
                && equipment.EquipedWeapon.id.Equals("HandStone")
                && control.Initialized
                && control.CanAttack;
        }

        if (isThrowingHandStone)
        {
            control.SetThrowHandStone();
        }

        if (StaminaController != null)
        {
            StaminaController.WantsToSprint = ShouldTriggerControls() && Input.Sprint;
            
            StaminaController.WantsToChargeStrongAttack = ShouldTriggerControls()
                && Input.RightAction
                && HasWeaponToStongAttack
                && !isThrowingHandStone
                && control.Initialized
                && control.CanAttack;
            
            StaminaController.WantsToThrowWeapon = ShouldTriggerControls()
                && Input.LeftAction
                && HasWeaponToStongAttack
                && control.Initialized
                && control.CanAttack;
        }

        if (ShouldTriggerControls())
        {            
            float normalizedWalkMagnitude;
            // The input direction is multiplied by the camera's rotation matrix, so movement
            // follows the current camera view.
            var directionOfMovement = CameraMovement.instance.rotationMatrix * Input.MoveDirection;

            normalizedWalkMagnitude = control.Move(directionOfMovement, Input.MoveIntensity);

            // Both angles are offset by the camera yaw. A target lock replaces only the facing
            // angle with the direction to the target, so the movement angle stays the player's
            // own.
            var angleOfRotation = Input.RotateAngle + CameraMovement.instance.rotation;
            var angleOfMovement = Input.MoveAngle + CameraMovement.instance.rotation;

            if (TargetLockController.LockedOn)
            {
                angleOfRotation = Quaternion.LookRotation(TargetLockController.LockDirection).eulerAngles.y;
            }

            control.Rotation(angleOfRotation, angleOfMovement);

            if (isLocal && control.controller.isGrounded)
            {
                // Mobility experience grows by seconds walked times the magnitude returned by
                // Move, and only while grounded. Half a second at 0.8 adds 0.4.
                experiences[ExperienceType.Mobility].value += Time.deltaTime * normalizedWalkMagnitude;
            }

            // The leg angle comes from the move direction in local space. For local (1,0,1),
            // atan(1) is 45 degrees and z > 0 flips it to -45. With no input, x/z is 0/0, which is
            // NaN, so 0 is used instead.
            var inv = transform.InverseTransformDirection(directionOfMovement);
            var rot = inv.z > 0 ? -1 : 1;
            var angle = rot * Mathf.Atan(inv.x / inv.z) * Mathf.Rad2Deg;
            control.SetLegOrientation(float.IsNaN(angle) ? 0 : angle);
        }
        else
        {
            // While controls are blocked, Move is called with zero direction and zero intensity on
            // every frame.
            control.Move(Vector3.zero, 0f);
        }
        // Runs on every call, blocked or not, to keep the player's occupied grid node current.
        UpdateNode(transform.position);
    }

    /// <summary>
    /// Gates movement, attacks and the build, player-list, lock and drop keys. It is false while
    /// paused or while the console, an input window, a move blocker or the game chat is open.
    /// </summary>
    private bool ShouldTriggerControls()
    {
        return !GUICanvasSoul.IsPause
            && !GUICanvasSoul.Instance.consoleOpen
            && !GUICanvasSoul.Instance.windowWithInputOpen
            && !GUICanvasSoul.Instance.moveBlocker
            && !GUICanvasSoul.Instance.gameChatOpen;
    }

    /// <summary>
    /// Gate for window hotkeys. It also needs the controls tutorial to be over, the player to be
    /// alive and no text input to be active. Unlike ShouldTriggerControls, it ignores pause, the
    /// console and the move blocker.
    /// </summary>
    private bool ShouldTriggerHotKeys()
    {
        return GUICanvasSoul.Instance.controlsTutorialIsOver
            && !GUICanvasSoul.Instance.gameChatOpen
            && !isDead
            && !GUICanvasSoul.Instance.textInput
            && !GUICanvasSoul.Instance.windowWithInputOpen;
    }

    private void Input_OnRotateLeft()
    {
        if (ShouldTriggerHotKeys() && !GUICanvasSoul.Instance.isEnding)
        {
            // Turns the camera by a quarter turn. Both rotate keys are also blocked while the
            // ending plays.
            CameraMovement.instance.ChangeRotation(-90);
        }
    }

    private void Input_OnRotateRight()
    {
        if (ShouldTriggerHotKeys() && !GUICanvasSoul.Instance.isEnding)
        {
            CameraMovement.instance.ChangeRotation(90);
        }
    }

    private void Input_OnInventorySlot(int slotIndex)
    {
        if (ShouldTriggerHotKeys())
        {
            // slotIndex indexes the inventory UI slot list directly, so it has to be below that
            // list's count.
            var slot = GUICanvasSoul.Instance.GameInterface.InventoryUI.slotList[slotIndex];
            GUICanvasSoul.Instance.GameInterface.InventoryUI.SlotSelected(true, slot, true);
        }
    }

    private void Input_OnOpenInvetory()
    {
        // The backpack hotkey works only when the inventory has more than eight slots.
        if (ShouldTriggerHotKeys() && inventory.size > 8)
        {
            GUICanvasSoul.Instance.GameInterface.WindowIconsController.GetBackpackIcon.ClickBackpack();
            GUICanvasSoul.Instance.PopUpCloseWhenBackpackClicked();
        }
    }

    private void Input_OnSwapWeapons()
    {
        if (ShouldTriggerHotKeys())
        {
            SwapWeapons();
        }
    }

    private void Input_OnUseItem()
    {
        if (ShouldTriggerHotKeys())
        {
            UseItem();
        }
    }

    private void Input_OnEquipment()
    {
        if (ShouldTriggerHotKeys())
        {
            BackgroundSound.instance.PlaySound("MouseClick");
            GUICanvasSoul.Instance.GameInterface.WindowIconsController.GetEquipmentIcon.InstantiateEquipment();
        }
    }

    private void Input_OnBuild()
    {
        if (ShouldTriggerControls())
        {
            GUICanvasSoul.Instance.GameInterface.WindowIconsController.GetBuildIcon.InstantiateBuild();
        }
    }

    private void Input_OnJournal()
    {
        if (ShouldTriggerHotKeys())
        {
            BackgroundSound.instance.PlaySound("MouseClick");
            GUICanvasSoul.Instance.GameInterface.WindowIconsController.GetJournalIcon.InstantiateJournal();
        }
    }

    private void Input_OnPlayerListUp()
    {
        // The player list stays open only while the key is held: key down opens it and key up
        // closes it, and only when a MultiplayerManager exists.
        if (ShouldTriggerControls() && MultiplayerManager.instance)
        {
            GUICanvasSoul.Instance.GameInterface.PlayerListUI.CloseWindow();
        }
    }

    private void Input_OnPlayerListDown()
    {
        if (ShouldTriggerControls() && MultiplayerManager.instance)
        {
            GUICanvasSoul.Instance.GameInterface.PlayerListUI.OpenWindow();
        }
    }

    private void Input_OnMap()
    {
        if (ShouldTriggerHotKeys())
        {
            BackgroundSound.instance.PlaySound("MouseClick");
            GUICanvasSoul.Instance.GameInterface.WindowIconsController.GetMapIcon.OpenMap();
        }
    }

    /// <summary>
    /// While dragging, the drag's down-check runs first. Then, if no window is open and the input
    /// reports selected usables, the left action is eaten and each usable is used on this player in
    /// turn.
    /// </summary>
    private void Input_OnLeftActionDown()
    {
        if (ShouldTriggerControls())
        {
            if (GUICanvasSoul.Instance.InDrag)
            {
                GUICanvasSoul.Instance.RunDragToPDownCheckEvent();
            }

            var usables = Input.SelectedUsables();
            if (usables != null && usables.Any() && GUICanvasSoul.Instance.IsNoOpenWindows())
            {
                Input.EatLeftAction();
                foreach (var usable in usables)
                {
                    usable.Use(this);
                }
            }
        }
    }

    private void Input_OnLeftAction()
    {
        // A missing stamina controller never blocks regular attacks.
        var allowRegularAttack = StaminaController == null
            || StaminaController.AllowsRegularAttack;

        if (ShouldTriggerControls()
            && control.CanAttack
            && allowRegularAttack)
        {
            // Restores the baseline so a multiplier left by a strong attack does not carry into a
            // normal hit.
            damageModifer.value = damageMofiderDefaultValue;
            control.Attack(true);
            attacking = true;
        }
    }

    private void Input_OnLeftActionUp()
    {
        if (attacking)
        {
            control.Attack(false);
        }
        attacking = false;
    }

    private void Input_OnDrop()
    {
        if (ShouldTriggerControls())
        {
            control.SetThrow();
        }
    }

    private void Input_OnLockTarget()
    {
        if (ShouldTriggerControls())
        {
            TargetLockController.WantsToToggleLock = true;
        }
    }

    private void Input_OnPickNextTarget()
    {
        if (ShouldTriggerControls())
        {
            TargetLockController.WantsToPickNextTarget = true;
        }
    }

    private void Input_OnConsole()
    {
        if (ShouldTriggerHotKeys())
        {
            GUICanvasSoul.Instance.GameInterface.ConsoleController.InstConsole();
        }
    }

    private void Input_BackEvent()
    {
        GUICanvasSoul.Instance.Back();
    }

    private void Input_OnChatTrigger()
    {
        // Toggling is refused while paused or while the console or an input window is open. After
        // any toggle attempt, an open chat stops movement by calling Move with zero intensity.
        var ui = GUICanvasSoul.Instance;
        if (!GUICanvasSoul.IsPause && !ui.consoleOpen && !ui.windowWithInputOpen)
        {
            ui.ToggleGameChat();
        }
        if (ui.gameChatOpen)
        {
            control.Move(Input.MoveDirection, 0f);
        }
    }

    public void Shoot()
    {
        if (Input == null)
        {
            return;
        }

        // Aims at the locked target's position when a lock is held, otherwise at the input's aim
        // point.
        Vector3 shootPoint = TargetLockController.LockedOn
            ? TargetLockController.LockPosition
            : Input.AimPoint;

        control.Shoot(shootPoint);
    }

    /// <summary>
    /// Raised with the remaining stack count when ThrowCurrentWeapon takes one item from a stack.
    /// The empty default handler lets it be invoked without a null check.
    /// </summary>
    public event Action<int> EquipedWeaponCountChanged = (a) => { };

    private void OnStartStrongAttack()
    {
        // With the 100 baseline the stat becomes 150 to 250, which GetDamage turns into a 1.5x to
        // 2.5x multiplier; a roll of 2 gives 200 and doubles the damage.
        damageModifer.value = damageMofiderDefaultValue * UnityEngine.Random.Range(MIN_STRONG_DAMAGE_MODIFER, MAX_STRONG_DAMAGE_MODIFER);
        control.OnStartStrongAttack();
    }

    private void OnFinishStrongAttack(StrongAttackResult attackResult)
    {
        // Results that arrive while the player is pooled, inactive or dead are dropped. A
        // successful melee hit or throw also completes its tutorial hint.
        if (inPool || !gameObject.activeInHierarchy || isDead)
        {
            return;
        }

        switch (attackResult)
        {
            case StrongAttackResult.Failure:
                control.OnFailure();
                break;
            case StrongAttackResult.SuccessMelee:
                control.OnSuccessMelee(equipment.EquipedWeapon);
                TutorialHintSystem.Instance.StrongAttackHint.Complete();
                break;
            case StrongAttackResult.SuccessThrow:
                control.OnSuccessThrow(equipment.EquipedWeapon);
                TutorialHintSystem.Instance.ThrowHint.Complete();
                break;
            default:
                break;
        }
    }

    public void ThrowCurrentWeapon()
    {
        var item = equipment.EquipedWeapon;
        if (item == null)
        {
            return;
        }

        // A stack above one only loses one count and raises the event; a single weapon is popped
        // out of equipment instead.
        if (item.count > 1)
        {
            item.count--;
            EquipedWeaponCountChanged((int)item.count);
        }
        else
        {
            item = equipment.Pop(ItemType.Weapon);
        }
        Quaternion rot = Quaternion.LookRotation(-transform.forward);
        var itemId = item.id;

        // The throw leaves the right palm along the lock direction, or along the forward vector,
        // scaled by 2.5, with the model rotated to face backwards.
        Vector3 throwDirection = TargetLockController.LockedOn
            ? TargetLockController.LockDirection.normalized
            : transform.forward;
        
        PerformThrowItem(item,
            equipment.palmRight.position,
            throwDirection * MAX_STRONG_DAMAGE_MODIFER,
            true,
            rot.eulerAngles);

        // If the weapon slot is now empty, the equipment tries to equip another item with the same
        // id.
        if (equipment.GetItem(ItemType.Weapon) == null)
        {
            equipment.TryEquipItemWithId(itemId);
        }
        control.OnThrowItem();
    }

    private void OnLockStateChanged(LockState state)
    {
    }

    /// <summary>
    /// Shows the lock icon and the target's health bar; OnUnlocked closes both. Null actors are
    /// ignored in both handlers.
    /// </summary>
    private void OnLocked(Actor actor)
    {
        if (actor == null)
            return;

        LockOnIcon.Create(actor);
        actor.SetActiveHealthBar(true);
    }

    private void OnUnlocked(Actor actor)
    {
        if (actor == null)
            return;

        LockOnIcon.Close();
        actor.SetActiveHealthBar(false);
    }

    private void OnCheatingDetected()
    {
        // Detection is stopped so the flag is raised once, until Resurrect restarts detection.
        ObscuredCheatingDetector.StopDetection();
        isCheater = true;
        Debug.LogWarning("CHEATER");
    }

    public override void Create(PlayerCharacter owner = PlayerCharacter.None)
    {
        // Builds the ObjectData record first. The local player then either loads the saved player
        // state, deferring the building restore until the world is loaded, or starts lying down
        // when there is no save.
        data = new ObjectData(id, Character, this);
        if (isLocal)
        {
            createStamp = DateTime.Now;

            if (Save.current != null)
            {
                Deserialize(Save.current.playerReader, Save.current.deserializedFormatVersion);
                Save.current.OnWorldLoaded(buildings.RestoreLocalBuildings);
            }
            else
            {
                control.SetLie();
            }

            // A y below -100 is treated as underground for the AI grid.
            if (position.y < -100)
            {
                AIGrid.Underground(position);
            }
            else
            {
                AIGrid.Ground(true);
            }
            // Base effects are re-added for the local player only; remote players just start lying
            // down.
            foreach (var effect in baseEffects)
            {
                AddEffect(effect);
            }
        }
        else
        {
            control.SetLie();
        }
    }

    protected override void Reset()
    {
        base.Reset();
        // Adds one Stat per StatType from DamageMin through StaminaMax inclusive, so every stat
        // this class reads by type must lie in that range of the enum.
        for (var stat = StatType.DamageMin; stat <= StatType.StaminaMax; stat++)
        {
            stats.Add(new Stat(stat));
        }
        // Needs a child named Breathing that carries a ParticleSystem.
        breath = transform.Find("Breathing").GetComponent<ParticleSystem>();
    }

    public virtual void Update()
    {
        // Only the local instance reads input and ticks the controllers; remote instances do
        // nothing here. Controls run first, so the stamina and lock controllers see this frame's
        // requests.
        if (isLocal)
        {
            UpdateControls();
            if (data != null)
            {
                data.Move(position);
            }

            if (StaminaController != null)
            {
                StaminaController.Update(Time.deltaTime);
            }

            if (TargetLockController != null)
            {
                TargetLockController.Update(Time.deltaTime);
            }
        }
    }

    public void Open(Building building)
    {
        // Refused while the control can shoot.
        if (control.canShoot)
        {
            return;
        }
        // An enterable building places the player on it, applies its effect and marks the player
        // as inside.
        if (building.canEnter)
        {
            enterPosition = transform.position;
            transform.position = building.transform.position;
            AddEffect(building.effectId);
            SetInBuilding(building.uid, true);
        }
        // Any building that gets this far blocks attack, rotation and movement under the Building
        // key until Close releases them.
        control.SetBlockAttackAndRotation(true);
        control.setCanMove("Building", false);
        if (onEnter != null)
        {
            onEnter(building);
        }
    }

    public void Close(Building building)
    {
        // Mirrors Open: restores the saved position and removes the effect for enterable
        // buildings. The blocks are then lifted without a canShoot check, so Close always undoes
        // them.
        if (building.canEnter)
        {
            transform.position = enterPosition;
            FinishEffect(building.effectId);
            SetInBuilding(building.uid, false);
        }
        control.SetBlockAttackAndRotation(false);
        control.setCanMove("Building", true);
        if (onExit != null)
        {
            onExit(building);
        }
    }

    public void SetInBuilding(uint uid, bool inBuilding, bool sync = true)
    {
        // Leaving stores 0, which is what InBuilding and Die read.
        m_CurrentBuildingUid = inBuilding ? uid : 0;
        Visible(!inBuilding);
        var weapon = equipment.WeaponData;
        // On leaving, the weapon's hit and run animations are re-applied unless the bare hand is
        // equipped.
        if (!inBuilding && weapon != Weapon.hand)
        {
            control.ItemEquiped(weapon.hitAnimation, weapon.runAnimation);
        }

        // Passing false for sync applies the state locally without sending the command.
        if (MultiplayerManager.instance && sync)
        {
            MultiplayerManager.instance.localTransport.CallCmd_SetInBuilding(uid, inBuilding);
        }

        // The door sound plays only when the building's data and model both exist.
        var data = ObjectData.Get(uid);
        if (data == null || data.model == null)
        {
            return;
        }

        data.model.sound.Play(SoundType.Door, 10);
    }

    public void Visible(bool isVisible)
    {
        // Hiding swaps the tag to HidedPlayer and disables the character controller and the
        // animator object, and in multiplayer also the network transform. Showing restores them.
        tag = isVisible ? "Player" : "HidedPlayer";
        control.SetCansValue(isVisible);
        control.controller.enabled = isVisible;
        control.animator.gameObject.SetActive(isVisible);

        if (MultiplayerManager.instance)
        {
            Transport tr = GetComponent<Transport>();
            tr.networkTransform.enabled = isVisible;
        }
    }

    public override void Die()
    {
        // Read first so the result reflects the effects active at the moment of death.
        bool isPunchSentinel = effects.Any(x => x.baseId == "PunchSentinel");

        // An open building is closed before base.Die runs, which restores the entry position and
        // lifts the building blocks.
        if (m_CurrentBuildingUid > 0)
        {
            var data = ObjectData.Get(m_CurrentBuildingUid);
            if (data != null && data.model != null && !data.model.inPool)
            {
                if (data.model is Building)
                {
                    Close((Building)data.model);
                }
            }
        }

        var localPlayerDropList = new List<Item>();

        if (isLocal)
        {
            // The human meat drop is decided before HumanMeatDropped is added below, so a death
            // while that effect is still active drops none.
            if (!effects.Exists(x => x.id == "HumanMeatDropped"))
            {
                localPlayerDropList.Add(new Item("HumanMeat", 1));
            }
        }

        base.Die();
        if (control != null)
        {
            control.OnDie();
        }
        else
        {
            Debug.LogError("Couldn't find player control");
        }

        tag = "DeadPlayer";

        if (breath != null)
            breath.Stop();
        if (MultiplayerManager.instance != null)
        {
            transport.networkTransform.enabled = false;
            if (local != null)
            {
                if (GUICanvasSoul.Instance != null && GUICanvasSoul.Instance.GameInterface.PlayerListUI != null)
                {
                    GUICanvasSoul.Instance.GameInterface.PlayerListUI.PlayerDeath(transport.netId.Value);
                }
                ("Message:PlayerDied".T("[username]", transport.thisPlayerName)).ToChat();
                if (isLocal)
                {
                    // Only the dying local player sends the died command; every client updates its
                    // own player list and chat.
                    transport.CallCmd_SetDied(netIdentity.netId);
                }
            }
        }

        // Remote players stop after the shared death visuals and messages. Only the local player
        // writes the save, drops its items and leaves shelter residues.
        if (!isLocal)
        {
            return;
        }

        // A death with no save yet creates one, so deathCount has somewhere to be stored.
        if (Save.current == null)
        {
            Save.CreateSaveFile();
        }

        Save.current.deathCount++;

        localPlayerDropList.AddRange(inventory.PopAll());
        localPlayerDropList.AddRange(equipment.PopAllItems());

        AddEffect("HumanMeatDropped");

        // Items fall at dropPosition, unless the PunchSentinel effect was active or the hole-edge
        // dropper reports the player on an edge; then the dropper picks the spot.
        var deathPos = dropPosition;

        HoleEdgeItemDropper holeEdgeItemDropper = GetComponent<HoleEdgeItemDropper>();
        if (isPunchSentinel || holeEdgeItemDropper.DropOnEdge)
        {
            deathPos = holeEdgeItemDropper.GetItemDropPosition();
        }

        StartCoroutine(DroppingAfterDeath(localPlayerDropList, deathPos));
        ShelterResidues(deathPos);

        if (GUICanvasSoul.Instance != null
        && GUICanvasSoul.Instance.GameInterface.EquipmentCritical != null)
        {
            GUICanvasSoul.Instance.GameInterface.EquipmentCritical.ClearCriticalItems();
        }

        if (IconsCreator.instance != null)
        {
            IconsCreator.instance.CreatePlayerDeathIcon(Player.local.position);
        }

        // A domesticated creature is released on death.
        if (creatures.CreatureInfo != null && DomesticateCreaturesManager.GetInstance() != null)
        {
            DomesticateCreaturesManager.GetInstance().Undomesticate(creatures.CreatureInfo.Value.uid, true);
        }
    }

    public void InvokeDieEvent()
    {
        if (onDie != null)
        {
            onDie();
        }
    }

    private void ShelterResidues(Vector3 position)
    {
        // Runs only when the shelter stash holds at least one item and a shelter exists.
        bool hasItems = shelterInventory.Exists(i => i != null);
        if (!hasItems)
        {
            return;
        }
        var shelter = buildings.GetShelter();
        if (shelter == null)
        {
            return;
        }
        // A packed shelter leaves its residues at the death spot with the player's rotation. A
        // placed shelter leaves them at the shelter's own position and rotation.
        Vector3 residuesPosition = shelter.isPacked
             ? position
             : ObjectData.Get(shelter.uid).position;
        Vector3 residuesRotation = shelter.isPacked
             ? transform.eulerAngles
             : ObjectData.Get(shelter.uid).eulerAngles;
        var residuesData = new ObjectData("ShelterResidues", residuesPosition, residuesRotation, PlayerCharacter.None, 0, (ObjectModel)null, true, float.MinValue, int.MinValue);
        if (residuesData.model)
        {
            Bag bag = residuesData.model.GetComponent<Bag>();
            bag.AddToDropList(shelterInventory);
        }
        // Null slots are filtered out of the world's copy but are kept in the synced bytes.
        World.current.shelterBags.Add(residuesData.uid, shelterInventory.Where(i => i != null).ToList());
        WorldSync.AddToShelterResidues(residuesData.uid, SerializeShelterItems(shelterInventory));
        // The stash is emptied but refilled with the same number of nulls, so four slots stay four
        // empty slots.
        int count = shelterInventory.Count;
        shelterInventory.Clear();
        for (int i = 0; i < count; i++)
        {
            shelterInventory.Add(null);
        }
    }

    private byte[] SerializeShelterItems(List<Item> items)
    {
        // Layout is an Int32 count, then for each slot a bool presence flag followed by the item
        // when true. For [A, null, B] that gives 3, true, A, false, true, B.
        MemoryStream mem = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(mem);
        writer.Write(items.Count);
        foreach (var item in items)
        {
            writer.Write(item != null);
            if (item != null)
            {
                item.Serialize(writer);
            }
        }
        return mem.ToArray();
    }

    private static List<Item> DeserializeShelterItems(byte[] serialization)
    {
        // Reads the SerializeShelterItems layout but keeps only present items, so [A, null, B]
        // comes back as [A, B].
        MemoryStream mem = new MemoryStream(serialization);
        BinaryReader reader = new BinaryReader(mem);
        int count = reader.ReadInt32();
        List<Item> result = new List<Item>();
        for (int i = 0; i < count; i++)
        {
            if (reader.ReadBoolean())
            {
                result.Add(new Item(reader));
            }
        }
        return result;
    }

    public static void AddToShelterResidues(uint uid, byte[] serialization)
    {
        // Receiving side of the shelter residues sync. Unknown uids are ignored, and the bag is
        // filled only when the object's model is loaded and has a Bag.
        var data = ObjectData.Get(uid);
        if (data == null)
        {
            return;
        }
        var items = DeserializeShelterItems(serialization);
        World.current.shelterBags.Add(uid, items);
        if (data.model != null)
        {
            var bag = data.model.GetComponent<Bag>();
            if (bag != null)
            {
                bag.AddToDropList(items);
            }
        }
    }

    public void Drop(Item item)
    {
        var up = 2f * Vector3.up;
        // Drops from 2.5 units above the player: 2 from the scaled up vector plus 0.5.
        Drop(item, new Vector3(0, up.y + 0.5f));
    }

    public void Drop(Item item, Vector3 offset)
    {
        // The forward direction is jittered by up to 0.25 on x and z, so repeated drops spread
        // out.
        var dir = transform.forward + new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), 0, UnityEngine.Random.Range(-0.25f, 0.25f));
        ItemModel.Throw(item, offset, dir, this, false, false);
    }

    private float WarmDelta(Stat warm, float delta)
    {
        // Delta filter for warm. Losses shrink by ColdResistance percent, so -10 with resistance
        // 30 becomes -7. Gains are capped at warmMax, so warm 95 of 100 with +10 becomes +5.
        // Losses are not floored here.
        delta = delta < 0 ? delta * (1 - Get(StatType.ColdResistance).value / 100) : delta;
        if (warm.pure + delta > warmMax.pure)
        {
            delta = warmMax.pure - warm.pure;
        }
        return delta;
    }

    private float SatietyDelta(Stat satiety, float delta)
    {
        // Caps gains at satietyMax, so satiety 90 of 100 with +20 yields +10. Losses pass through
        // unchanged.
        if (satiety.pure + delta > satietyMax.pure)
        {
            delta = satietyMax.pure - satiety.pure;
        }
        return delta;
    }

    public override Effect AddEffect(string effectId, bool sync = true)
    {
        // Effects are applied only on the local instance; remote calls return null.
        if (!isLocal)
        {
            return null;
        }

        switch (effectId)
        {
            case "Poisoning":
                MindSystem.Think("FirstPoison", this);
                break;
            case "Radiation":
                MindSystem.Think("Radiation", this);
                break;
            case "Bleeding":
                // Bleeding and stunning are resisted with a chance equal to their resistance stat
                // in percent; 25 resists one time in four and shows a popup instead.
                if (UnityEngine.Random.Range(0f, 100f) < Get(StatType.BleedingResistence).value)
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(position, "Effect:BleedingResistence".T(), 2f);
                    return null;
                }
                break;
            case "Stunning":
                if (UnityEngine.Random.Range(0f, 100f) < Get(StatType.StunningResistence).value)
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(position, "Effect:StunningResistence".T(), 2f);
                    return null;
                }
                break;
        }

        // PoisonedWeapon becomes a hit effect with 100 percent chance instead of a normal effect.
        // Hit removes it after the next hit.
        if (effectId == "PoisonedWeapon")
        {
            var hitEffect = new HitEffect();
            hitEffect.id = effectId;
            hitEffect.chance = 100;
            hitEffects.Add(hitEffect);
            return null;
        }
        // The base applies the effect with sync false. onAdd fires even when the base returns
        // null.
        Effect effect = base.AddEffect(effectId, false);

        if (onAdd != null)
        {
            onAdd(effect);
        }

        if (effect != null && effect.id != null)
        {
            // Phantom and Smokeguy get a pooled PhantomEffect parented to the player;
            // EffectFinished returns it to the pool.
            if (effect.id == "Phantom" || effect.id == "Smokeguy")
            {
                VisualEffect vfx = Pool.Pop<VisualEffect>("PhantomEffect");
                vfx.transform.SetParent(transform, false);
                visualEffects.Add(vfx);
            }
        }
        return effect;
    }

    protected override void EffectFinished(Effect effect)
    {
        // Releases the pooled PhantomEffect when Phantom or Smokeguy ends, before the base
        // finishes the effect.
        if (effect.id == "Phantom" || (effect.id == "Smokeguy" && visualEffects.Any(v => v.id == "PhantomEffect")))
        {
            VisualEffect vfx = visualEffects.First(v => v.id == "PhantomEffect");
            visualEffects.Remove(vfx);
            Pool.Push(vfx);
        }
        base.EffectFinished(effect);
    }

    public void SetInvisible()
    {
        // Pairs with SetVisible. Each one toggles god mode for the local player, so they must be
        // called alternately to end in the original mode. Both do nothing after the game end is
        // reached.
        if (gameEndReached)
            return;
        if (local == this)
        {
            ToggleGodeMode();
        }
        tag = "HidedPlayer";
        breath.Stop();
        var skins = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var skin in skins)
        {
            // Skins that were already disabled are tagged MustBeInvisible so that SetVisible
            // leaves them off.
            if (skin.enabled == false)
            {
                skin.tag = "MustBeInvisible";
            }
            else
            {
                skin.enabled = false;
            }
        }
    }

    public void SetVisible()
    {
        if (gameEndReached)
            return;
        if (local == this)
        {
            ToggleGodeMode();
        }
        tag = "Player";
        breath.Play();
        var skins = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var skin in skins)
        {
            if (skin.CompareTag("MustBeInvisible"))
            {
                continue;
            }
            else
            {
                skin.enabled = true;
            }
        }
    }

    public void ReturnToStartTile(bool random = false)
    {
        transform.position = World.current.GetPlayerStartPosition();
        if (random)
        {
            // The random variant scatters the player up to 5 units on x and z and lifts them by
            // 1.5.
            transform.position += new Vector3(UnityEngine.Random.Range(-5f, 5f), 1.5f, UnityEngine.Random.Range(-5f, 5f));
        }
        Debug.Log("Returned to start tile, position " + transform.position);
    }

    public bool ToggleGodeMode()
    {
        // Passes the new state to Fix on health, warm, satiety and stamina, and returns that
        // state.
        isGodMode = !isGodMode;
        health.Fix(isGodMode);
        warm.Fix(isGodMode);
        satiety.Fix(isGodMode);
        stamina.Fix(isGodMode);
        return isGodMode;
    }

    public void SetGodMode(bool value)
    {
        // Toggles only on a real change, so repeated calls with the same value do nothing.
        if (isGodMode == value)
        {
            return;
        }
        ToggleGodeMode();
    }

    public void Restore()
    {
        Fix(!isLocal);
        // Refills health to its max and warm, satiety and stamina to 100. Changed is called after
        // each so listeners such as VitalStats rerun. slots.Changed re-applies the inventory size
        // through SlotsChanged.
        health.pure = healthMax.pure;
        health.Changed();
        warm.value = 100;
        warm.Changed();
        satiety.value = 100;
        satiety.Changed();
        stamina.value = 100;
        stamina.Changed();
        slots.Changed();
    }

    public override void ClearAuras()
    {
        // Outside EZ mode, only auras whose effect id is not a learned skill are removed, so
        // skill-given auras survive. Removals are collected first so the list is not changed while
        // it is being iterated.
        if (Profile.currentMode == GameMode.EZ)
        {
            base.ClearAuras();
        }
        else
        {
            var unnecessaryAuras = new List<EffectAura>();
            foreach (var aura in auras)
            {
                if (!HasSkill(aura.effectId))
                {
                    unnecessaryAuras.Add(aura);
                }
            }
            foreach (var aura in unnecessaryAuras)
            {
                auras.RemoveAt(auras.FindIndex(x => x == aura));
                aura.Finish();
                Pool.Push(aura);
            }
        }
    }

    public override void ClearEffects()
    {
        // Outside EZ mode, effects named after learned skills are kept. The others are collected
        // first and then finished.
        if (Profile.currentMode == GameMode.EZ)
        {
            base.ClearEffects();
        }
        else
        {
            var unnecessaryEffects = new List<Effect>();
            for (int i = 0; i < effects.Count; i++)
            {
                if (!HasSkill(effects[i].id))
                {
                    unnecessaryEffects.Add(effects[i]);
                }
            }

            foreach (var effect in unnecessaryEffects)
            {
                effect.Finish(true);
            }
        }
    }

    public void UseTeleporter()
    {
        foreach (Item item in equipment.GetAllItems())
        {
            if (item != null)
            {
                // If any equipped item had under 5 health on the local player, the
                // repaired-critical achievement flag is set.
                if (item.health < 5 && isLocal)
                {
                    SteamAchievements.RepairedCritical = true;
                }
                // Every equipped item is restored to its full health.
                item.health = item.healthMax;
            }
        }

        Pool.Pop<VisualEffect>("TeleporterEffect").ParticlePlayLocal(gameObject);
    }

    public void Resurrect()
    {
        ObscuredCheatingDetector.StartDetection(OnCheatingDetected);
        isCheater = false;
        Restore();
        // isDead is cleared before WakeUp is called at the end, because WakeUp returns early for
        // dead players.
        isDead = false;

        FootSteps footStepsComponent = GetComponentInChildren<FootSteps>();

        if (footStepsComponent != null)
        {
            footStepsComponent.type = StepType.Snow;
        }

        transform.position = World.current.GetPlayerStartPosition();
        // The local part restarts the run: lighting modes off, base effects re-added, skills and
        // buildings reset, the day count folded into the save's total, and one EnergyBar given.
        if (isLocal)
        {
            CameraMovement.instance.targetNotPlayer = false;

            if (DayNightControl.Instance.InBunker)
                Singleton<EnvLightSystem>.GetInstance().lightingController.BunkerOff();

            if (DayNightControl.Instance.InSummer)
                Singleton<EnvLightSystem>.GetInstance().lightingController.SummerOff();

            foreach (var effect in baseEffects)
            {
                AddEffect(effect);
            }
            ResetSkills();
            ResetBuildings();
            // In EZ mode Shelter and Workshop come back, plus Build and Map once their tutorial
            // steps are complete.
            if (Profile.currentMode == GameMode.EZ)
            {
                AddSkill("Shelter");
                AddSkill("Workshop");
                if (TutorialHintSystem.Instance.GrabShelterStep.IsComplete)
                    AddSkill("Build");
                if (TutorialHintSystem.Instance.PickUpMapStep.IsComplete)
                    AddSkill("Map");
            }
            // Relies on Save.current, which Die creates when it is missing.
            Save.current.totalDays += DayNightControl.Instance.DayCount;
            DayNightControl.Instance.DayCount = 0;
            AIGrid.Ground(true);
            inventory.Add(new Item("EnergyBar", 1));
            SteamAchievements.TotalRessurections++;
        }
        // Re-enables network syncing of the transform and marks the player as restarted in the
        // player list.
        if (netIdentity != null && GUICanvasSoul.Instance.GameInterface.PlayerListUI)
        {
            transport.networkTransform.enabled = true;
            GUICanvasSoul.Instance.GameInterface.PlayerListUI.PlayerRestart(transport.netId.Value);
        }
        breath.Play();
        Stat detection = Get(StatType.Detection);
        if (detection != null)
        {
            CameraMovement.instance.DetectionChanged(detection);
        }
        WakeUp();
        GetComponent<HoleEdgeItemDropper>().OnResurrect();
    }

    public void WakeUp()
    {
        if (isDead)
        {
            return;
        }
        transform.tag = "Player";
        transform.rotation = lastRotation;
        // Lifts the player by half the controller's bounds height, restores lastRotation and hands
        // control back from the ragdoll.
        transform.position = new Vector3(transform.position.x, transform.position.y + control.controller.bounds.extents.y, transform.position.z);
        control.Active(true);
        ragdoll.Active(false);
        control.SetLie();
    }

    public void UseItem()
    {
        if (GUICanvasSoul.Instance.InDrag)
        {
            return;
        }
        // Applies the active item to the player itself; ignored while dragging in the UI.
        Use(gameObject);
    }

    public void SwapWeapons()
    {
        if (GUICanvasSoul.Instance.InDrag)
        {
            return;
        }
        // Refused while unable to attack, able to shoot, unable to build or in a strong attack.
        // The equipment window is refreshed if it is open.
        if (!control.CanAttack || control.canShoot || !builder.canBuild || StaminaController.InStrongAttack)
        {
            return;
        }
        equipment.SwitchWeapon();
        if (GUICanvasSoul.Instance.GameInterface.EquipmentWindow != null)
        {
            GUICanvasSoul.Instance.GameInterface.EquipmentWindow.RefreshItems();
        }
    }

    public void Use(GameObject target)
    {
        // Nothing happens without a target or an active item, while dead, or while the ending
        // plays.
        if (target == null || isDead || GUICanvasSoul.Instance.isEnding || inventory.active == null)
        {
            return;
        }

        if (StaminaController.InStrongAttack)
        {
            return;
        }

        Item activeItem = inventory.active;

        // Dispatches on the target's tag. Observers are notified after every call that passes the
        // checks above, even when no case matched.
        switch (target.tag)
        {
            case "Bonfire":
                target.GetComponentInParent<Burner>().Roast(inventory.active.id);
                break;
            case "QuestUsable":
            case "Usable":
                target.GetComponent<Usable>().Use(this, inventory.active.id);
                break;
            case "Enemy":
                // SleighCreator works only on Deer or Deer2 that this client owns and that have no
                // follower. The sleigh is built one unit behind the creature and linked to it as
                // its follower.
                if (activeItem.type == ItemType.AnimalTool
                && activeItem.id == "SleighCreator")
                {
                    var creature = target.GetComponent<Creature>();
                    if (!(new[] { "Deer", "Deer2" }).Any(s => s == creature.id))
                    {
                        Debug.LogWarningFormat("Can't add chest to {0} creature", creature.id);
                        break;
                    }

                    bool isMine = creature.IsLocal;
                    bool hasFollower = creature.Follower != null;
                    if (isMine && !hasFollower)
                    {
                        var position = creature.position - creature.transform.forward;
                        var sleigh = builder.BuildDirect("Sleigh", "SleighCreator", position);
                        if (sleigh != null)
                        {
                            DomesticateCreaturesManager.GetInstance().SetFollower(creature.uid, sleigh.uid, true);
                        }
                    }
                    else
                    {
                        Debug.LogWarningFormat("Can't add chest to this creature IsMine: {0} HasFollower: {1}", 
                            isMine, 
                            hasFollower);
                    }
                }
                break;
            // The Player tag means the item is being used on oneself.
            case "Player":
                // A RadCan used on oneself applies its hit effect to the player and consumes it.
                if (activeItem.type == ItemType.Throwing
                    && activeItem.id == "RadCan")
                {
                    AddEffect(activeItem.effectId + "Hit");
                    HitParticles.Emit(activeItem.id, transform.position + transform.forward / 2f + transform.up);
                    inventory.Pop(inventory.activeSlot);
                }

                if (activeItem.type == ItemType.Consumable)
                {
                    if (activeItem.id == "FlareGun")
                    {
                        if (control.CanAttack)
                        {
                            // The flare needs open sky: a radius-2 sphere cast 300 units upward
                            // from just above the feet must hit nothing in the given layer mask,
                            // and the player must not be below y -100.
                            if (Physics.SphereCast(new Ray(transform.position + Vector3.up/10, Vector3.up), 2, 300, 43123461) || transform.position.y < -100)
                            {
                                GUICanvasSoul.Instance.InstPopUpWorld(transform.position, "Interface:FlareGunObstacle".T(), 2f);
                            }
                            else
                            {
                                StartCoroutine(control.SetFlareGunning(activeItem));
                                inventory.Pop(inventory.activeSlot);
                                "Interface:Chat:FlareGun".T().ToChat();
                            }
                        }
                    }
                    else
                    {
                        if (activeItem.id.Contains("HumanMeat") && isLocal)
                        {
                            SteamAchievements.HumanMeatEaten++;
                        }

                        if (activeItem.id.Contains("EnergyBar") && isLocal)
                        {
                            TutorialHintSystem.Instance.EnergyBarStep.Complete();
                        }
                        AddEffect(activeItem.effectId);
                        sound.Play(SoundType.Eat, 10);

                        control.SetEating();

                        inventory.Pop(inventory.activeSlot);

                    }
                }
                else if (activeItem.type == ItemType.Buildable)
                {
                    builder.Build(activeItem);
                }
                else if (activeItem.eqSlot != -1 && control.CanAttack)
                {
                    // Equipment swap: the equipped item of the same type is popped first, and
                    // arrows are handled by EquipArrowsItem.
                    Item popEquipedWeapon = equipment.Pop(activeItem.type);

                    if (activeItem.type == ItemType.Arrow)
                    {
                        EquipArrowsItem(popEquipedWeapon, activeItem);
                    }
                    else
                    {
                        // Other items pop the whole active stack. The old item can then go to any
                        // best slot, including the slot just emptied.
                        Item popActiveWeapon = inventory.Pop(inventory.activeSlot, (int)inventory.slots[inventory.activeSlot].count);
                        bool isEmpty = popEquipedWeapon == null || inventory.FindBestSlot(popEquipedWeapon) != -1;
                        if (isEmpty)
                        {
                            if (popEquipedWeapon != null)
                            {
                                inventory.Put(popEquipedWeapon, inventory.FindBestSlot(popEquipedWeapon));
                            }
                            equipment.EquipItem(popActiveWeapon);
                        }
                        else
                        {
                            inventory.Put(popActiveWeapon, inventory.activeSlot);
                            if (popEquipedWeapon != null)
                            {
                                equipment.EquipItem(popEquipedWeapon);
                            }
                        }
                    }
                }
                else if (activeItem.type == ItemType.Chargable)
                {
                    // Chargable items spend one health per use and leave the inventory at zero, so
                    // health 3 allows three uses.
                    AddEffect(activeItem.effectId);
                    sound.Play(SoundType.Chargable, 10);
                    activeItem.health--;
                    if (activeItem.health == 0)
                    {
                        inventory.Pop(inventory.activeSlot);
                    }
                }
                // Popup checks and the quest Use event run for every self-use, whichever branch
                // applied.
                GUICanvasSoul.Instance.PopUpCheckIfItemChange(activeItem.id);
                QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Use, activeItem.id);
                break;
            default:
                break;
        }

        // Notify observers for remove
        NotifyObservers();
    }

    private void EquipArrowsItem(Item equippedItem, Item activeItem)
    {
        // A stack with the same id merges up to max. With 20 equipped, 15 active and max 30, the
        // equipped stack becomes 30, 10 leave the slot and 5 stay; 20 and 5 give 25 and empty the
        // slot.
        if (equippedItem != null && equippedItem.id == activeItem.id)
        {
            if (equippedItem.count + activeItem.count > activeItem.max)
            {
                int rest = activeItem.max - equippedItem.count;
                equippedItem.count = activeItem.max;
                if (rest > 0)
                    inventory.Pop(inventory.activeSlot, rest);
            }
            else
            {
                equippedItem.count += activeItem.count;
                inventory.Pop(inventory.activeSlot, activeItem.count);
            }
            equipment.EquipItem(equippedItem);
        }
        else
        {
            // Different or no equipped arrows means a swap: the active stack goes to equipment and
            // the old item, possibly null, takes its slot.
            inventory.Pop(inventory.activeSlot, activeItem.count);
            inventory.Put(equippedItem, inventory.activeSlot);
            equipment.EquipItem(activeItem);
        }
    }

    public virtual void ThrowCurrentActiveItem()
    {
        var inv = inventory;
        var active = inv.active;
        if (active == null)
            return;
        // Drops dropCount of the active item from the left palm; the offset is relative to the
        // player.
        var count = active.dropCount;
        active = inv.Pop(inv.activeSlot, count);
        Drop(active, equipment.palmLeft.position - transform.position);
    }

    private void PerformThrowItem(Item item, Vector3 throwPosition, Vector3 force, bool isAttack = false, Vector3? throwRotation = null)
    {
        sound.Play(SoundType.Throw, 10);
        // throwPosition is in world space and is turned into an offset from the player. Every
        // throw counts as a Drop quest event.
        ItemModel.Throw(item, throwPosition - transform.position, force, this, owner, isAttack, false, throwRotation);
        QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Drop, item.id);
    }

    protected override float GetDamage(bool isHit = true)
    {
        // Ranged calls return RangeModifier divided by 100.
        if (!isHit)
        {
            return Get(StatType.RangeModifier).value / 100;
        }
        // Melee adds a roll in the weapon's min..max to a roll between DamageMin and DamageMax,
        // then scales by DamageModifier/100. A weapon roll of 7, a player roll of 3 and a modifier
        // of 150 give 15. A missing DamageMin stat yields 0.
        float weapondamage = UnityEngine.Random.Range(equipment.WeaponData.min, equipment.WeaponData.max);
        float damageModifer = 1;
        var modiferStat = Get(StatType.DamageModifier);
        if (modiferStat != null)
        {
            damageModifer = modiferStat.value / 100;
        }

        if (Get(StatType.DamageMin) == null)
            return 0;

        float min = Get(StatType.DamageMin).value;
        float max = Get(StatType.DamageMax).value;

        float playerDamage = UnityEngine.Random.Range(min, max);

        return (playerDamage + weapondamage) * damageModifer;
    }

    private void AddEnemy(ObjectModel enemy)
    {
        Debug.Log("Adding temporary player enemy " + enemy.DebugId);
        // Stores the latest time each model hit, or was hit by, this player. Entries are
        // overwritten, and LastEnemies filters out dead models when read.
        _lastEnemies[enemy] = Time.time;
    }

    private Dictionary<ObjectModel, float> _lastEnemies = new Dictionary<ObjectModel, float>();

    public IEnumerable<KeyValuePair<ObjectModel, float>> LastEnemies
    {
        get
        {
            return _lastEnemies.Where(kvp => !kvp.Key.isDead);
        }
    }

    public override float Hit(ObjectModel reciever, Vector3 hit, bool applyEffects = true, bool strong = false)
    {
        AddEnemy(reciever);
        Item weapon = equipment.EquipedWeapon;
        if (weapon == null)
        {
            if (reciever is Actor)
            {
                MindSystem.Think("Onepunchman", this);
            }
        }
        else
        {
            var data = Weapon.Info(weapon.id);
            // Wear is 1 per hit, or the weapon's hitDbCost on strong hits when its info exists.
            // Unarmed hits on actors trigger a thought instead.
            weapon.health -= (data != null && strong) ? data.hitDbCost : 1;
        }
        float damage = base.Hit(reciever, hit, applyEffects, strong);
        if (isLocal)
        {
            // Each hit effect is rolled against its percent chance. The ones that land are sent to
            // the server with the struck player's network id.
            if (reciever is Player)
            {
                var effects = new List<string>(); // Effects for applying to hitted player
                foreach (var effect in hitEffects)
                {
                    if (UnityEngine.Random.Range(0, 100) < effect.chance)
                    {
                        effects.Add(effect.id);
                    }
                }
                if (effects.Count > 0)
                {
                    var message = new UintStringMessage();
                    message.uintValue = reciever.GetComponent<Transport>().netId.Value;
                    message.stringValue = effects.ToArray();
                    MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.GetEffectToServer, message);
                }
            }

            // Experience gained equals the damage: Economics on resources, Attack on everything
            // else.
            if (reciever is BaseResource)
            {
                experiences[ExperienceType.Economics].value += damage;
            }
            else
            {
                experiences[ExperienceType.Attack].value += damage;
            }
        }
        // PoisonedWeapon lasts for one hit, and any Poison effect on this player ends after
        // hitting.
        if (hitEffects.Any(e => e.id == "PoisonedWeapon"))
        {
            hitEffects.Remove(hitEffects.Find(e => e.id == "PoisonedWeapon"));
        }
        if (effects.Any(e => e.id == "Poison"))
        {
            var poison = effects.Find(e => e.id == "Poison");
            poison.Finish(false);
        }
        return damage;
    }

    public override float ThrowHit(ObjectModel reciever, ItemModel item)
    {
        AddEnemy(reciever);

        float damage = base.ThrowHit(reciever, item);
        List<string> currEffects = new List<string>();
        // BowMaster is applied to the struck actor directly and also listed for the message. The
        // thrown item's hit effect is listed when that id names a known effect.
        if (reciever is Actor && abilities.Contains("BowMaster") && item.id.Contains("Arrow"))
        {
            (reciever as Actor).AddEffect("BowMaster");
            currEffects.Add("BowMaster");
        }
        if (reciever is Actor && Effect.Has(item.item.hitEffectId))
        {
            currEffects.Add(item.item.hitEffectId);
        }
        if (isLocal)
        {
            if (reciever is Creature)
            {
                detection.AddCreature(reciever as Creature);
            }
            // The message to a struck player is sent even when the effect list is empty.
            if (reciever is Player)
            {
                var message = new UintStringMessage();
                message.uintValue = reciever.GetComponent<Transport>().netId.Value;
                message.stringValue = currEffects.ToArray();
                MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.GetEffectToServer, message);
            }
            experiences[ExperienceType.Attack].value += damage;
        }
        return damage;
    }

    public override float GetHit(ObjectModel attacker, Vector3 point, float damage, bool isCrit, bool sync = true)
    {
        AddEnemy(attacker);

        // Returns 0 while the player is not standing, for example in the second after loading a
        // save.
        if (!control.standed)
        {
            return 0;
        }
        // Evasion is a percent chance to miss entirely, shown with a popup.
        if (UnityEngine.Random.Range(0f, 100f) < Get(StatType.Evasion).value)
        {
            GUICanvasSoul.Instance.InstPopUpWorld(position, "Interface:Miss".T(), 2f);
            return 0;
        }
        // Activate resourcefulness
        if (abilities.Contains("Resourcefulness"))
        {
            AddEffect("Resourcefulness");
        }
        Item armor = equipment.GetItem(ItemType.Armor);
        if (armor != null)
        {
            // Armor wears by 1 minus ArmorCare/100 per hit and cuts damage by the Armor percent,
            // floored at zero. 20 damage with 40 armor becomes 12, and 120 armor gives 0.
            armor.health -= 1 - Get(StatType.ArmorCare).value / 100;
        }
        damage *= Mathf.Max(0, 1 - Get(StatType.Armor).value / 100);

        // Activate rage
        if (abilities.Contains("Rage") && damage >= 10)
        {
            AddEffect("Rage");
        }
        // Rage checks damage after armor. SecondBreath refunds that percent of the damage as
        // stamina.
        if (effects.Any(e => e.id == "SecondBreath"))
        {
            stamina.value += damage * (Get(StatType.SecondBreath).value / 100);
        }
        ShowHealthBar(health.value - damage);
        if (isLocal)
        {
            experiences[ExperienceType.Defence].value += damage;
        }
        return base.GetHit(attacker, point, damage, isCrit, sync);
    }

    /// <summary>
    /// Returns the count that did not fit. Quest items go to the quest system and report 0 left.
    /// When the inventory cannot take everything but the item can be equipped, what is left is
    /// equipped and left becomes 0.
    /// </summary>
    public int Pickup(Item item)
    {
        // True when at least part of the stack was taken; quest items count as fully taken.
        var pickupLeft = true;
        var filled = true;
        var left = 0;
        if (item.type == ItemType.Quest)
        {
            QuestSystem.GetInstance().AddQuestItem(item, true);
        }
        else
        {
            left = inventory.Add(item);
            pickupLeft = left != item.count;
            filled = left == 0;
        }
        if (pickupLeft)
        {
            control.animatorSetTrigger("TakeAction");
            PickupMind(item.id);
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.PickUp, item.id);
        }
        if (filled)
        {
            // A fully taken item is also auto-equipped when its equipment slot is empty.
            if (equipment.GetItem(item.type) == null)
            {
                equipment.TryEquipItemWithId(item.id);
            }
        }
        else if (equipment.CanEquip(item))
		{
            // Picking up 5 with 3 fitting leaves 2. An equippable item puts those 2 into equipment
            // with the original health; otherwise a Full popup shows and 2 is returned.
            equipment.EquipItem(new Item(item.id, left) { health = item.health });
			left = 0;
		}
        else
        {
            GUICanvasSoul.Instance.InstPopUpWorld(transform.position, "Interface:Full".T(), 0f);
        }
        return left;
    }

    private void PickupMind(string itemId)
    {
        // Exact ids map to thoughts first. Then any id ending in Meat, or containing BerriesFake,
        // adds its own thought as well.
        switch (itemId)
        {
            case "Generator":
            MindSystem.Think("GeneratorFind", this);
            break;
            case "Mushrooms":
            MindSystem.Think("PickUpMushrooms", this);
            break;
            case "CannedFood":
            MindSystem.Think("PickUpCannedFood", this);
            break;
            case "Plantain":
            MindSystem.Think("PickUpPlantain", this);
            break;
            case "Bone":
            MindSystem.Think("PickUpBone", this);
            break;
            case "MushroomsBlue":
            MindSystem.Think("PickUpBlueMushrooms", this);
            break;
        }
        if (itemId.EndsWith("Meat"))
        {
            MindSystem.Think("PickUpMeat", this);
        }
        if (itemId.Contains("BerriesFake"))
        {
            MindSystem.Think("PickUpBerries", this);
        }
    }

    public override void UpdateNode(Vector3 pos)
    {
        // Looks up the nearest node to the player's current position. The old node is made
        // walkable again before the new one is stored and blocked, so only one node stays blocked.
        // When no node is found, the old one stays blocked.
        GraphNode toSet = AIGrid.GetNearest(position);
        if (toSet != null)
        {
            SetNodesWalkable(true);
            m_BusyNode = toSet;
            SetNodesWalkable(false);
        }
    }

    public void ShowHealthBar(float hp)
    {
        // Fraction of max health, so 30 of 120 gives 0.25.
        HealthBar.SetProgress(hp / healthMax.value);
    }

    private void VitalStats(Stat stat)
    {
        // Warm and satiety each record, under their type name, whether they are at or below zero.
        // DieProcess starts with the first zero and ends only when none is at zero; warm
        // recovering while satiety is still 0 keeps it running.
        diesReason[stat.type.ToString()] = stat.value <= 0;
        if (diesReason.ContainsValue(true) && !dying)
        {
            AddEffect("DieProcess", false);
            dying = true;
        }
        else if (!diesReason.ContainsValue(true) && dying)
        {
            FinishEffect("DieProcess", false);
            dying = false;
        }
    }

    /// <summary>
    /// The inventory has as many slots as the Slots stat, which armor with a backpack raises; items
    /// in slots that go away are dropped.
    /// </summary>
    private void SlotsChanged(Stat slots)
    {
        // Shrinking from 12 to 8 drops the items in slots 8 to 11 before resizing; growing skips
        // the loop.
        int size = (int)slots.value;
        for (int i = size; i < inventory.size; i++)
        {
            if (inventory.slots[i] != null)
            {
                Drop(inventory.slots[i]);
            }
        }
        inventory.size = size;
    }

    protected virtual void SkillLearningChnaged(Stat skillLearning)
    {
        foreach (var exp in experiences)
        {
            // A SkillLearning of 25 sets every track's bonus to 0.25, the same rule Awake uses.
            exp.Value.Bonus = skillLearning.value * 0.01f;
        }
    }

    public void AddObserver(IObserver observer)
    {
        observers.Add(observer);
    }

    public void RemoveObserver(IObserver observer)
    {
        observers.Remove(observer);
    }

    /// <summary>
    /// Use calls this after every item use that passes its checks.
    /// </summary>
    public void NotifyObservers()
    {
        foreach (IObserver item in observers)
        {
            item.UpdateObserver();
        }
    }

    public void AddSkill(string skillId, bool init = false)
    {
        // Finds the first skill with this id in any branch of any tree; an unknown id does
        // nothing.
        foreach (var tree in SkillSystem.instance.trees)
        {
            foreach (var branch in tree.branches)
            {
                foreach (var s in branch.skills)
                {
                    if (s.id == skillId)
                    {
                        AddSkill(s, init);
                        return;
                    }
                }
            }
        }
    }

    public void AddSkill(Skill skill, bool init = false)
    {
        // Each call adds one level. Hit skills add 4 percent chance per level, so three levels
        // give 12.
        switch (skill.bonus)
        {
            case BonusType.Effect:
                AddEffect(skill.id);
                break;
            case BonusType.Ability:
                if (skill.id == "Sprint")
                {
                    TutorialHintSystem.Instance.LearnSprintStep.Complete();
                }
                // abilities is a list, so a repeated level adds the id again.
                abilities.Add(skill.id);
                if (!init)
                {
                    ("Message:NewAbility".T() + ": " + ("Ability:" + skill.id).T().ToUpper()).ToChat();
                }
                break;
            case BonusType.CreatureAura:
                AddAura(skill.id, Get(StatType.Detection).value, AuraTarget.Creature);
                break;
            case BonusType.PlayerAura:
                AddAura(skill.id, Get(StatType.Detection).value, AuraTarget.Player);
                break;
            case BonusType.Hit:
                if (hitEffects.Any(e => e.id == skill.id))
                {
                    foreach (HitEffect effect in hitEffects)
                    {
                        if (effect.id == skill.id)
                        {
                            effect.chance += 4;
                        }
                    }
                }
                else
                {
                    HitEffect hitEffect = new HitEffect();
                    hitEffect.id = skill.id;
                    hitEffect.chance = 4;
                    hitEffects.Add(hitEffect);
                }
                break;
        }

        if (learned.ContainsKey(skill))
        {
            learned[skill]++;
        }
        else
        {
            learned.Add(skill, 1);
        }

        // init true, used when loading, skips the chat message, achievements, analytics and quest
        // events but still applies the bonus and counts the level.
        if (!init)
        {
            if (isLocal)
            {
                SteamAchievements.SkillsLearned++;
            }
            MainAnalytic.LearnedSkill(skill, learned[skill]);
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Research, skill.id);
        }
    }

    public bool HasSkill(string skillId)
    {
        // Matches by id across the learned skills.
        foreach (Skill skillKey in learned.Keys)
        {
            if (skillKey.id == skillId)
            {
                return true;
            }
        }
        return false;
    }

    public void ResetSkills()
    {
        // Only the local player outside EZ mode loses experience, abilities, skill auras and
        // learned levels.
        if (!isLocal || Profile.currentMode == GameMode.EZ)
            return;
        foreach (var exp in experiences.Values)
        {
            exp.Clear();
        }
        abilities.Clear();
        ClearAuras();
        learned.Clear();
    }

    public void ResetBuildings()
    {
        // Buildings are reset in every mode; EZ mode keeps the shelter stash.
        buildings.Reset();
        if (Profile.currentMode == GameMode.EZ)
            return;
        shelterInventory.Clear();
    }

    IEnumerator waitForMove()
    {
        // GetHit returns 0 until this sets standed, one second after Deserialize starts it.
        yield return YieldContainer.Get(1f);
        control.standed = true;
    }

    void OnDestroy()
    {
        // Removes the player from the registry, then rethrows any exception Actor stored in
        // logExceptions.
        Players.Remove(this);

        if (Actor.logExceptions != null)
        {
            throw Actor.logExceptions;
        }
    }

    public void Serialize(BinaryWriter writer, bool last, Action<Exception> exceptionHandler)
    {
        try
        {
            // Field order is the save format and must match Deserialize: position, four vital
            // stats, learned skills, tutorial, inventory, buildings, creatures, shelter slots,
            // experiences, equipment, map, thoughts, achievements.
            writer.Write(transform.position.x);
            writer.Write(transform.position.y);
            writer.Write(transform.position.z);
            writer.Write((float)health.pure);
            writer.Write((float)satiety.pure);
            writer.Write((float)warm.pure);
            writer.Write((float)stamina.pure);
            // Levels are written per skill so that Deserialize can replay AddSkill that many
            // times.
            writer.Write(learned.Count);
            foreach (var skill in learned.Keys)
            {
                writer.Write(skill.id);
                writer.Write(learned[skill]);
            }
            TutorialHintSystem.Instance.Serialize(writer);
            inventory.Serialize(writer);
            buildings.Serialize(writer);

            creatures.Serialize(writer, last);

            writer.Write(shelterInventory.Count);
            foreach (var item in shelterInventory)
            {
                writer.Write(item != null);
                if (item != null)
                {
                    item.Serialize(writer);
                }
            }
            foreach (var exp in experiences.Values)
            {
                exp.Serialize(writer);
            }
            equipment.Serialize(writer);

            MapController.GetInstance().Serialize(writer);
            MindSystem.Seriazize(writer);
            SteamAchievements.Serialize(writer);
        }
        catch (Exception e)
        {
            // Any exception goes to the handler, and whatever was written before it stays in the
            // stream.
            exceptionHandler(e);
        }
    }

    public void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
    {
        SteamAchievements.ResetCountersAndTriggers();

        Vector3 position = new Vector3();
        position.x = reader.ReadSingle();
        position.y = reader.ReadSingle();
        position.z = reader.ReadSingle();
        transform.position = position;
        
        Debug.Log("Player position: " + position);

        // Hits are ignored until waitForMove sets standed again a second later.
        control.standed = false;
        StartCoroutine(waitForMove());
        health.pure = reader.ReadSingle();
        Debug.Log("Player health: " + health.pure);
        satiety.pure = reader.ReadSingle();
        Debug.Log("Player satiety: " + satiety.pure);
        warm.pure = reader.ReadSingle();
        Debug.Log("Player warm: " + warm.pure);
        stamina.pure = reader.ReadSingle();
        Debug.Log("Player stamina: " + stamina.pure);

        int count = reader.ReadInt32();
        Debug.Log("Player has skills: " + count);
        // Each level is replayed with init true, so a skill saved at level 3 calls AddSkill three
        // times without chat or quest events.
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString();
            int value = reader.ReadInt32();
            for (int j = 0; j < value; j++)
            {
                AddSkill(key, true);
            }
            Debug.Log("Player skill " + key + " has level " + value);
        }

        // Formats before v0_5 hold a UID counter here, which is read and discarded.
        if (formatVersion < Save.FormatVersion.v0_5)
        {
            var uidCounter = reader.ReadUInt32();
            Debug.Log("ObjectData UID counter (not user anymore): " + uidCounter);
        }

        TutorialHintSystem.Instance.Deserialize(reader, formatVersion);
        // v0_7 saves hold achievements here, before the inventory; v0_6 and later (other than
        // v0_7) hold them at the end, so keep these two gates consistent.
        if (formatVersion == Save.FormatVersion.v0_7)
        {
            SteamAchievements.Deserialize(reader, formatVersion);
        }

        var initCoroutines = new List<Func<IEnumerator>>();
        // The inventory returns a coroutine factory, which Init runs after the rest of the stream
        // has been read.
        initCoroutines.Add(inventory.Deserialize(reader));
        buildings.Deserialize(reader, formatVersion);

        if (formatVersion >= Save.FormatVersion.v0_5)
        {
            creatures.Deserialize(reader, formatVersion);
        }

        // A save with inventory items and zero health starts at full health.
        if (inventory.slots.Any(i => i != null) && health.pure <= 0)
        {
            health.pure = Get(StatType.HealthMax).pure;
        }

        var shelterItems = reader.ReadInt32();
        Debug.Log("Items in shelter inventory: " + shelterItems);
        if (shelterInventory == null)
        {
            shelterInventory = new List<Item>();
        }
        // Nulls are kept for empty slots so positions match the save.
        for (int i = 0; i < shelterItems; i++)
        {
            shelterInventory.Add(null);
            if (reader.ReadBoolean())
            {
                shelterInventory[i] = new Item(reader);
            }
        }
        foreach (var exp in experiences.Values)
        {
            exp.Deserialize(reader);
        }
        equipment.Deserialize(reader, formatVersion);

        MapController.GetInstance().Deserialize(reader, formatVersion);
        if (formatVersion >= Save.FormatVersion.v0_2)
        {
            MindSystem.Deserialize(reader, formatVersion);
        }
        if (formatVersion >= Save.FormatVersion.v0_6 && formatVersion != Save.FormatVersion.v0_7)
        {
            SteamAchievements.Deserialize(reader, formatVersion);
        } 

        // Changed fires after all values are read, so listeners such as VitalStats see the loaded
        // state.
        health.Changed();
        satiety.Changed();
        warm.Changed();
        stamina.Changed();        

        // Any format older than v0_8_5 puts the player back on the start tile, discarding the
        // saved position read above.
        if (formatVersion < Save.FormatVersion.v0_8_5)
        {
            Debug.Log("Converting from old save - returning player to the start tile");
            ReturnToStartTile();
        }

        // Save.current.playerLoaded is set only after Init has run every deferred coroutine.
        StartCoroutine(Init(initCoroutines));
        Debug.Log("Player deserialized (waiting for init)");
    }

    private IEnumerator Init(List<Func<IEnumerator>> initCoroutines)
    {
        // Runs the deferred coroutines one after another and skips null entries.
        foreach (var coroutine in initCoroutines)
        {
            if (coroutine != null)
            {
                yield return coroutine();
            }
        }
        if (Save.current != null)
        {
            Save.current.playerLoaded = true;
        }
        Debug.Log("Player completely deserialized");
    }
}
