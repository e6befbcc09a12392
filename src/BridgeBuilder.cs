/*
 * Terminal that repairs a bridge for 100 wood and 50 stone by moving through terminal states. Use
 * takes the resources and sets Broken. ActivateBroken starts the bridge animation and sound, sets
 * Error, and starts a two-second coroutine that then sets NonActive. ActivateNonActive drives the
 * bridge animation to its end and disables the active collider and the cutscene wall. Awake hides
 * the content and collider until ActivateActive shows them.
 */
using System.Collections;
using UnityEngine;

public class BridgeBuilder : Terminal 
{
    public GameObject TranBridge;
    public Animator trueBridge;
    public Collider activeCollider;
    public CutScene cutscene;
    public GameObject content;

    void Awake()
    {
        m_Sound = gameObject.AddComponent<Sound>();
        activeCollider.enabled = false;
        content.SetActive(false);
    }

    public override bool Use(Player sender)
    {
		// The resource check runs before the usability check, so a player without resources gets
		// the popup in any state. With enough resources the method returns true even when nothing
		// was done.
		if (sender.inventory.Count("Wood") < 100 || sender.inventory.Count("Stone") < 50)
		{
			PopUpWorld.Show("Interface:Building:Sleep:NoRes".T(), transform.position + Vector3.up);
			return false;
		}
        if (CanBeUsedBy(sender) && State != TerminalState.Broken)
        {
			// The quest event is raised before the items are taken.
			QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "M3BridgeRepaired", false, false);
            sender.inventory.Pop("Wood", 100);
            sender.inventory.Pop("Stone", 50);
            Player.local.control.animatorSetTrigger("BuildAction", false);
            State = TerminalState.Broken;
            Perform(true);
        }
        return true;
    }

    protected override void ActivateActive()
    {
        activeCollider.enabled = true;
        content.SetActive(true);
    }

    IEnumerator AnimationWait()
    {
        yield return YieldContainer.Get(2);
        State = TerminalState.NonActive;
        Perform(true);
    }

    public override void ActivateBroken()
    {
        trueBridge.SetTrigger("Building");
        m_Sound.Play("BuildBridge", 10f, true);
        StartCoroutine(AnimationWait());
        State = TerminalState.Error;
        Perform(true);
    }

    public override void ActivateNonActive()
    {
        // When the bridge is already in an End-tagged state, the ToEnd trigger is not set again.
        if (!trueBridge.GetCurrentAnimatorStateInfo(0).IsTag("End"))
        {
            trueBridge.SetTrigger("ToEnd");
        }
        activeCollider.enabled = false;
        cutscene.wall.enabled = false;
    }

    public override void ActivateError()
    {
    }

}
