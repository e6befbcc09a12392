/*
 * A usable terminal that has one of four states, shows its state as an emission color and keeps
 * that state in the world store under its own name. `Use` checks reach and line of sight, then
 * `Perform` broadcasts the state through `WorldSync`, blocks reuse for `m_BlockTime` and runs the
 * handler for the current state. The static `Perform` applies received data to the named terminal,
 * or only stores it when that terminal is not present. `Loaded` later restores the stored state
 * and replays the handler once the world is ready. Hovering shows a popup that closes when the
 * local player leaves reach. Coroutines run on a lazily created `JobMaker` for this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The state/item pair saved per terminal name in the world store.
/// </summary>
public struct TerminalInfo
{
    public TerminalState state;
    public bool withItem;

    public override string ToString()
    {
        return "STATE: " + state + " ITEM: " + withItem;
    }

    /// <summary>
    /// `Loaded` compares only `state` with this to decide whether anything was saved.
    /// </summary>
    public static TerminalInfo Default = new TerminalInfo()
    {
        state = TerminalState.Default,
        withItem = false,
    };
}

public class Terminal : Usable
{
    /// <summary>
    /// Set by `Block` for `m_BlockTime` seconds after each `Perform`; while it is set,
    /// `CanBeUsedBy` refuses.
    /// </summary>
    private bool m_IsBlocked = false;

    public float m_BlockTime = 2.0f;
    [Header("Message properties")]
    public string[] m_Broken;
    public string[] m_Error;
    public string[] m_NonActive;
    public string[] m_Active;
    public bool m_ShowPopup = true;
    public string m_Popup;
    public float m_LifeTime = 5.0f;
    [SerializeField]
    private TerminalState m_State;
    public LayerMask m_LayerMask;
    [Space(10)]
    [HideInInspector]
    public Sound m_Sound;
    /// <summary>
    /// `Awake` collects the renderer materials whose instanced name equals this value plus "
    /// (Instance)". If it is empty, no material gets a state color.
    /// </summary>
    public string m_MaterialName;
    private Renderer m_Renderer;
    private List<Material> m_Materials;
    /// <summary>
    /// Set by `Loaded`; it selects the world-store entry used by all state reads and writes.
    /// </summary>
    private Index m_Index;
    [HideInInspector]
    public Player m_Player;
    [HideInInspector]
    public bool m_WithItem;

    DialogCreator dialogCreator;

    [SerializeField]
    string TerminalNameKey;
    [SerializeField]
    SubtitlesArea SubtitlesArea;
    [SerializeField]
    bool ShowSubtitlesForDialog;

    public TerminalState State
    {
        get
        {
            return m_State;
        }
        set
        {
            // Assigning the same state skips both the recolor and the store write.
            if (m_State == value)
                return;
            m_State = value;
            SetStateColor();
            UpdateToggler();
        }
    }

    protected void UpdateToggler()
    {
        World.current[m_Index].SetState(name, GetTogglerInfo());
    }

    public void ClearToggler()
    {
        // The setter writes NonActive to the store, and `ClearState` then removes the entry. That
        // order leaves no entry behind. `Perform(false)` then runs the NonActive handler locally
        // without syncing.
        this.State = TerminalState.NonActive;
        World.current[m_Index].ClearState(this.name);
        Perform(false);
    }
    private void Awake()
    {
        // Added before the early returns, so `m_Sound` exists even when no material is tracked.
        m_Sound = gameObject.AddComponent<Sound>();
        if (m_MaterialName == string.Empty || m_MaterialName == null)
            return;
        m_Renderer = GetComponent<Renderer>();
        if (m_Renderer == null)
            return;
        m_Materials = new List<Material>();
        foreach (Material mat in m_Renderer.materials)
        {
            if (mat.name == m_MaterialName + " (Instance)")
                m_Materials.Add(mat);
        }
    }

    public virtual void Start()
    {
        CheckArray(ref m_Active);
        CheckArray(ref m_Error);
        CheckArray(ref m_NonActive);
        CheckArray(ref m_Broken);
        // One enumerator is made here, and every hover stops and restarts that same instance.
        routine = UpdatePopup();
        if (string.IsNullOrEmpty(m_Popup))
        {
            m_Popup = DefaultMessage;
        }

        // Created in `Start`, so `OnMouseExit` checks it for null.
        dialogCreator = gameObject.AddComponent<DialogCreator>();
        SetStateColor();
    }

    public void Loaded(Index index)
    {
        m_Index = index;
        // Only a saved state other than Default is applied. The setter then recolors the terminal
        // and writes the same info back.
        var info = World.current[m_Index].GetState(name);
        Debug.Log("Loading toggler " + name + " with state " + info.state);
        if (info.state != TerminalInfo.Default.state)
        {
            State = info.state;
            m_WithItem = info.withItem;
            // `Perform` waits until `World.current` reports ReadyAndLoaded.
            StartCoroutine(PerformWaitCoroutine());
        }
    }

    private IEnumerator PerformWaitCoroutine()
    {
        while(World.current.state != WorldState.ReadyAndLoaded)
        {
            yield return null;
        }
        Perform(false);
        Debug.Log("Loading of toggler " + name + " complete");
    }

    public override bool Use(Player sender)
    {
        if (CanBeUsedBy(sender))
        {
            m_Player = sender;
            return Perform();
        }
        return false;
    }

    public virtual bool Perform(bool sync = true)
    {
        // Broadcasts the current state before acting, so peers replay the same handler.
        if (sync)
        {
            WorldSync.Perform(
            new PerformData
            {
                index = m_Index,
                name = this.name,
                state = this.State,
                withItem = this.m_WithItem
            });
        }

        // The block starts even when the state matches no case and false is returned.
        StartCoroutine(Block());

        switch (m_State)
        {
            case TerminalState.Active:
                ActivateActive();
                return true;
            case TerminalState.Broken:
                ActivateBroken();
                return true;
            case TerminalState.Error:
                ActivateError();
                return true;
            case TerminalState.NonActive:
                ActivateNonActive();
                return true;
            default:
                return false;
        }
    }


    /// <summary>
    /// Applies state received from another player. If the terminal is not present, only the store
    /// is updated, and `Loaded` picks it up later.
    /// </summary>
    public static void Perform(PerformData data, Player sender)
    {
        var terminal = World.current[data.index].GetTerminal(data.name);
        var info = new TerminalInfo
        {
            state = data.state,
            withItem = data.withItem
        };
        if(terminal == null)
        {
            World.current[data.index].SetState(data.name, info);
        }
        else
        {
            terminal.State = data.state;
            terminal.m_WithItem = data.withItem;
            // Running it without sync keeps the received action from being sent back out.
            terminal.Perform(false);
        }
    }

    public virtual void ActivateBroken()
    {
    }

    public virtual void ActivateError()
    {
        m_Sound.Play("TerminalError", 10, true);
    }

    public virtual void ActivateNonActive()
    {
        m_Sound.Play("TerminalAction", 10, true);
    }

    protected virtual void ActivateActive()
    {
        m_Sound.Play("TerminalAction", 10, true);
    }
    public void DisplayMessage(string messageKey)
    {
        TextBubbles(messageKey);
    }
    private TerminalInfo GetTogglerInfo()
    {
        return new TerminalInfo
        {
            state = m_State,
            withItem = m_WithItem
        };
    }
    private void SetStateColor()
    {
        // Default has no case, so the color stays as it is.
        switch (m_State)
        {
            case TerminalState.Active:
                SetColor(new Color(0.03529412f, 0.35686275f, 0.03529412f, 1f));
                break;
            case TerminalState.Broken:
                SetColor(Color.black);
                break;
            case TerminalState.Error:
                SetColor(new Color(0.35686275f, 0.03529412f, 0.03529412f, 1f));
                break;
            case TerminalState.NonActive:
                SetColor(new Color(0.35686275f, 0.34509805f, 0.03529412f, 1f));
                break;
        }
    }

    private void SetColor(Color p_Color)
    {

        if (m_Materials == null)
            return;
        foreach (Material material in m_Materials)
        {
            material.SetColor("_EmissionColor", p_Color);
        }
    }

    public override bool CanBeUsedBy(Player sender)
    {
        if (!base.CanBeUsedBy(sender))
            return false;
        if (m_IsBlocked)
            return false;
        // The ray starts 1.8 units above the sender and points at the terminal's origin. It is
        // limited to `usableDistance` and `m_LayerMask`.
        Vector3 start = sender.transform.position + new Vector3(0, 1.8f, 0);
        Vector3 end = gameObject.transform.position;
        Vector3 normalDirection = (end - start) / Vector3.Distance(start, end);
        Ray r = new Ray(start, normalDirection);
        RaycastHit hit;
        if (!Physics.Raycast(r, out hit, usableDistance, m_LayerMask))
            return false;
        // Walks up from the hit collider until it meets the sender or this terminal. Reaching the
        // root without meeting either means something else was hit first. A hit on a child
        // collider of the terminal stops at the terminal and returns true.
        for (Transform t = hit.collider.transform; t != sender.transform && t != transform; t = t.parent)
        {
            if (t == null)
                return false;
        }
        return true;
    }

    protected virtual void CheckItem()
    {
    }

    private void OnMouseEnter()
    {
        // Runs before the usability check, so a subclass can update its state first.
        CheckItem();
        if (!CanBeUsedBy(Player.local) || !m_ShowPopup)
        {
            return;
        }

        // Closes any earlier popup and stops the watcher before a new one opens.
        OnMouseExit();

        GUICanvasSoul.Instance.InstDialog(gameObject, m_Popup.T().ToUpper(), false, 5.0f);

        StartCoroutine(routine);
    }

    IEnumerator routine;
    /// <summary>
    /// Every fixed step, closes the open popup once the local player is farther than
    /// `usableDistance`.
    /// </summary>
    private IEnumerator UpdatePopup()
    {
        while (true)
        {
            if (dialogCreator.IsDialogActive() && Vector3.Distance(Player.local.transform.position, gameObject.transform.position) > usableDistance)
                OnMouseExit();

            yield return YieldContainer.FixedUpdate;
        }
    }

    private void OnMouseExit()
    {
        if (dialogCreator != null && dialogCreator.IsDialogActive())
        {
            dialogCreator.DeleteCurDialogObject();
            StopCoroutine(routine);
        }
    }

    private void OnMouseDown()
    {
        OnMouseExit();
    }

    /// <summary>
    /// Shows item quest messagework window
    /// </summary>
    /// <param name="p_ID">Message ID from db</param>
    public void TextQuestItemWindow(string p_ID, Sprite p_Sprite)
    {
        GUICanvasSoul.Instance.InstQuestMessageWindow(p_ID, p_Sprite, true);
    }

    /// <summary>
    /// Shows message window
    /// </summary>
    /// <param name="p_ID">Message ID from db</param>
    public void TextWindow(string p_ID, Sprite p_Sprite = null)
    {
        GUICanvasSoul.Instance.InstQuestMessageWindow(p_ID, p_Sprite);
    }

    /// <summary>
    /// Shows dialog message
    /// </summary>
    public void TextBubbles(string p_ID)
    {
        TextBubbles(new string[] { p_ID });
    }
    public void TextBubbles(string[] p_IDs)
    {
        StartCoroutine(Bubbles(p_IDs));
    }

	/// <summary>
	/// Shows one translated message every `m_LifeTime` seconds: three ids with a lifetime of 5 take
	/// 15 seconds. Subtitles also need the flag set, an area assigned and that area's
	/// `showSubtitles`.
	/// </summary>
	public IEnumerator Bubbles(string[] p_IDs)
	{
		for (int i = 0; i < p_IDs.Length; i++)
		{
			var message = p_IDs[i].T();
			GUICanvasSoul.Instance.InstDialog(gameObject, message.ToUpper(), true, m_LifeTime);

			if (ShowSubtitlesForDialog && SubtitlesArea != null && SubtitlesArea.showSubtitles)
				GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles(TerminalNameKey.T(), message, m_LifeTime);

			yield return YieldContainer.Get(m_LifeTime);
		}
	}

    private IEnumerator Block()
    {
        m_IsBlocked = true;
        yield return YieldContainer.Get(m_BlockTime);
        m_IsBlocked = false;
    }
    protected const string DefaultMessage = "Debug:Empty";

    /// <summary>
    /// Example: {"", "A"} becomes {"Debug:Empty", "A"}, and an empty array becomes {"Debug:Empty"}.
    /// </summary>
    private void CheckArray(ref string[] p_Strings)
    {
        if (p_Strings.Length == 0)
        {
            p_Strings = new string[1];
            p_Strings[0] = DefaultMessage;
            return;
        }
        for (int i = 0; i < p_Strings.Length; i++)
        {
			if (string.IsNullOrEmpty(p_Strings[i]))
			{
				p_Strings[i] = DefaultMessage;
			}
		}
    }

	#region Semi-global coroutines

	private JobMaker _ownJobMaker;

	/// <summary>
	/// `new` hides the MonoBehaviour method, so calls made through Terminal code start coroutines
	/// on the `JobMaker`, which is created on first use with this object's name.
	/// </summary>
	protected new void StartCoroutine(IEnumerator routine)
	{
		if (_ownJobMaker == null)
			_ownJobMaker = JobMaker.CreateJobMakerWithOwner(gameObject.name);

		_ownJobMaker.StartCoroutine(routine);
	}

	/// <summary>
	/// Stops the routine on both runners, because it may have been started on either one.
	/// </summary>
	protected new void StopCoroutine(IEnumerator routine)
	{
		if (_ownJobMaker != null)
			_ownJobMaker.StopCoroutine(routine);

		base.StopCoroutine(routine);
	}

	protected new void StopAllCoroutines()
	{
		if (_ownJobMaker != null)
			_ownJobMaker.StopAllCoroutines();

		base.StopAllCoroutines();
	}

	/// <summary>
	/// Stops all coroutines, then destroys the `JobMaker` created for this terminal.
	/// </summary>
	protected virtual void OnDestroy()
	{
		StopAllCoroutines();

		if (_ownJobMaker != null)
			Destroy(_ownJobMaker);
	}
	#endregion

	protected virtual void OnDrawGizmosSelected()
    {
    }
}
