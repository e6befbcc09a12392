/*
 * Lets a player sit in and manually control the turret on the same GameObject. Use checks that the
 * turret is alive and the tag is Usable, then activates. ActivateActive refuses while the turret
 * is under AI control. Otherwise it retags the object, snaps the player onto the turret, parents
 * the turret to the player and opens a control hint window. Closing that window runs Exit, which
 * restores the parent, position and tag and deactivates the turret.
 */
using UnityEngine;

class FinalTurretActivator : Terminal {

    // References to objects in the scene and connected objects
    public static SideQuest1.Turret turret;
    public static FinalTurretActivator instance;
    public Transform playerPlace;
    public Transform defaultParent;

    private void Awake() {
        instance = this;
    }

    // Start method
    public override void Start() {
        base.Start();
        turret = GetComponent<SideQuest1.Turret>();

        // Remembered so that Exit can reparent the turret after it was attached to the player.
        defaultParent = transform.parent;
    }

    // Use method which is called when the player selects this terminal
    public override bool Use(Player sender) {
        // Returns false on every path, including after a successful activation.
        if (GetComponent<ObjectModel>().isDead) {
            return false;
        }

        // The tag is that of the GameObject that ActivateActive sets to ZombieTarget, so a seated
        // turret can't be entered again until Exit resets it to Usable.
        if (CanBeUsedBy(sender) && this.tag == "Usable") {
            m_Player = sender;
            State = TerminalState.Active;

            Perform();
        }

        return false;
    }

    // Method that is called when the terminal activates
    protected override void ActivateActive() {
        if (turret.m_Control == SideQuest1.Turret.Control.AI) {
            TextBubbles("Dialog:M3Final:TurretLaura_popup");
            State = TerminalState.NonActive;

            return;
        }

        tag = "ZombieTarget";


        if (m_Player && turret.m_Control != SideQuest1.Turret.Control.AI) {
            m_Player.control.animatorSetTrigger("Turret");

            GUICanvasSoul.Instance.closeWindowEvent += Exit;
            GUICanvasSoul.Instance.InstControlHintWindow();

            lastPosition = m_Player.transform.position;

            StartCoroutine(turret.StayStill());
            m_Player.transform.rotation = turret.transform.rotation;
            m_Player.transform.position = turret.transform.position;

            // Moves the player's animated child to playerPlace so the model sits in the seat; Exit
            // sets it back to zero.
            m_Player.GetComponentInChildren<AnimationHealper>().transform.localPosition = playerPlace.localPosition;

            // Parenting makes the turret follow the player's movement and rotation while seated.
            turret.transform.parent = m_Player.transform;
            turret.m_Sender = m_Player;
            turret.m_Control = SideQuest1.Turret.Control.Manual;
            turret.Activate();
            WorldSync.FinalTurretSeat();
        }
    }

    // Method that is called when the terminal deactivates
    public override void ActivateNonActive() {
    }

    public void Exit(string windowId) {
        // Reacts only to the control hint window, and only while a player is seated.
        if (m_Player && windowId == "controlhint") {
            // turret shares this GameObject, so this restores the tag that Use checks.
            turret.tag = "Usable";
            GUICanvasSoul.Instance.closeWindowEvent -= Exit;
            m_Player.control.animatorSetTrigger("TurretOff");

            turret.transform.parent = defaultParent;
            m_Player.GetComponentInChildren<AnimationHealper>().transform.localPosition = Vector3.zero;
            m_Player.transform.position = lastPosition;


            turret.Deactivate();
            State = TerminalState.NonActive;
            Perform();
            WorldSync.FinalTurretSeat();
            m_Player = null;
        }
    }
}
