using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player input source. Subclasses supply the axes and buttons; Update turns the bound actions into
/// events on the frame they are pressed or released.
/// </summary>
public abstract class BaseInput : MonoBehaviour
{
    /// <summary>
    /// Number of inventory slots reachable with the number keys 1 and up.
    /// </summary>
    private const int INVENTORY_HOTKEYS = 8;

    [SerializeField] protected LayerMask m_AimMask;
    [SerializeField] protected LayerMask m_InteracteMask;

    public event Action OnLeftActionDown;
    public event Action OnLeftAction;
    public event Action OnLeftActionUp;
    public event Action OnRightActionUp;
    public event Action OnChat;
    public event Action OnBack;
    public event Action OnConsole;
    public event Action OnMap;
    public event Action OnPlayerListDown;
    public event Action OnPlayerListUp;
    public event Action OnJournal;
    public event Action OnBuild;
    public event Action OnEquipment;
    public event Action OnUseItem;
    public event Action OnSwapWeapons;
    public event Action OnOpenInvetory;
    public event Action OnRotateRight;
    public event Action OnRotateLeft;
    public event Action OnDrop;
    public event Action OnLockTarget;
    public event Action OnPickNextTarget;
    public event Action<int> OnInventorySlot;

    private Dictionary<InputAction, bool> m_Held = new Dictionary<InputAction, bool>();
    private bool m_LeftActionEaten;

    public virtual float RotateAngle { get { return 0f; } }

    /// <summary>
    /// Heading of MoveDirection in degrees around the up axis, 0 being forward (+z).
    /// </summary>
    public virtual float MoveAngle
    {
        get
        {
            Vector3 direction = MoveDirection;
            return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        }
    }

    public virtual Vector3 MoveDirection { get { return Vector3.zero; } }
    public virtual float MoveIntensity { get { return 0f; } }
    public virtual Vector3 AimPoint { get { return transform.position + transform.forward; } }
    public virtual bool Sprint { get { return false; } }
    public virtual bool LeftAction { get { return false; } }
    public virtual bool RightAction { get { return false; } }

    public virtual Vector3 PlayerScreenPosition
    {
        get { return Camera.main.WorldToScreenPoint(transform.position); }
    }

    public virtual IEnumerable<Usable> SelectedUsables()
    {
        return null;
    }

    /// <summary>
    /// Called by a left-action handler that used the press, e.g. on a usable or to place a
    /// building: the remaining down handlers and the held action are skipped until release.
    /// </summary>
    public void EatLeftAction()
    {
        m_LeftActionEaten = true;
    }

    protected virtual void Update()
    {
        bool left = LeftAction;
        bool wasLeft = Held(InputAction.LeftAction, left);
        if (left && !wasLeft)
        {
            m_LeftActionEaten = false;
            if (OnLeftActionDown != null)
            {
                foreach (Action handler in OnLeftActionDown.GetInvocationList())
                {
                    if (m_LeftActionEaten)
                        break;
                    handler();
                }
            }
        }
        if (left && !m_LeftActionEaten)
            Raise(OnLeftAction);
        if (!left && wasLeft)
        {
            Raise(OnLeftActionUp);
            m_LeftActionEaten = false;
        }

        bool right = RightAction;
        bool wasRight = Held(InputAction.RightAction, right);
        if (!right && wasRight)
            Raise(OnRightActionUp);

        if (Pressed(InputAction.Chat)) Raise(OnChat);
        if (Pressed(InputAction.Back)) Raise(OnBack);
        if (Pressed(InputAction.Console)) Raise(OnConsole);
        if (Pressed(InputAction.Map)) Raise(OnMap);
        if (Pressed(InputAction.Journal)) Raise(OnJournal);
        if (Pressed(InputAction.Build)) Raise(OnBuild);
        if (Pressed(InputAction.Equipment)) Raise(OnEquipment);
        if (Pressed(InputAction.Use)) Raise(OnUseItem);
        if (Pressed(InputAction.SwapWeapons)) Raise(OnSwapWeapons);
        if (Pressed(InputAction.OpenInventory)) Raise(OnOpenInvetory);
        if (Pressed(InputAction.RotateRight)) Raise(OnRotateRight);
        if (Pressed(InputAction.RotateLeft)) Raise(OnRotateLeft);
        if (Pressed(InputAction.Drop)) Raise(OnDrop);
        if (Pressed(InputAction.LockTarget)) Raise(OnLockTarget);
        if (Pressed(InputAction.PickNextTarget)) Raise(OnPickNextTarget);

        bool playerList = KeyBindManager.Instance.GetKey(InputAction.PlayerList);
        bool wasPlayerList = Held(InputAction.PlayerList, playerList);
        if (playerList && !wasPlayerList) Raise(OnPlayerListDown);
        if (!playerList && wasPlayerList) Raise(OnPlayerListUp);

        for (int i = 0; i < INVENTORY_HOTKEYS; i++)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1 + i) && OnInventorySlot != null)
                OnInventorySlot(i);
        }
    }

    /// <summary>
    /// True on the frame the bound key goes down.
    /// </summary>
    private bool Pressed(InputAction action)
    {
        bool down = KeyBindManager.Instance.GetKey(action);
        bool was = Held(action, down);
        return down && !was;
    }

    /// <summary>
    /// Stores the new state and returns the previous one.
    /// </summary>
    private bool Held(InputAction action, bool down)
    {
        bool was;
        m_Held.TryGetValue(action, out was);
        m_Held[action] = down;
        return was;
    }

    private static void Raise(Action action)
    {
        if (action != null)
            action();
    }
}
