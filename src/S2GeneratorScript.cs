/*
 * Starts the water pump. Activation moves the terminal to NonActive and performs it. That handler
 * plays the pump sound, reports the quest event, animates the water, unlocks the security
 * computer, kills both spawned Smokeguy creatures if they exist and ends in Broken. Fifteen
 * seconds later a coroutine sets the footsteps of colliders held by the step toggler to concrete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S2GeneratorScript : Terminal
{
public ObjectData entity;
public ObjectData entity2;
public S2SecurityComputer securityPC;
public GameObject water;
public StepToggler stepToggler;

public override void ActivateNonActive()
{
	m_Sound.Play("WaterGenerator", 40f, true);
	StartCoroutine(ChangeFootsteps());
	QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S2Generator", false, false);
    
	water.GetComponent<Animation>().Play();
    securityPC.State = TerminalState.Active;
    stepToggler.type = StepType.Concrete;

	// The entities come from S2DarkEntitySpawner. Either may be null or still have no model, and
	// both are checked.
	if(entity != null && entity.model != null)
	{
	entity.model.GetComponent<Creature>().Die ();
	}
	
	if(entity2 != null && entity2.model != null)
	{
	entity2.model.GetComponent<Creature>().Die ();
	}
	
	TextBubbles(new string[]{"Dialog:S2MassGrave:GeneratorPump"});
    State = TerminalState.Broken;
}

IEnumerator ChangeFootsteps()
{
	// After 15 seconds, updates only the colliders listed in the toggler at that moment.
	yield return new WaitForSeconds(15f);
	List<Collider> list = stepToggler.TriggerList;

	foreach(Collider coll in list)
	{
	// Skips entries whose collider has been destroyed.
	if (!coll) {continue;}
	FootSteps step = coll.GetComponentInChildren<FootSteps>();
	if (step != null)
	{
	step.type = StepType.Concrete;
	}
	
	}
yield break;
}

protected override void ActivateActive()
{
    base.ActivateActive();
    State = TerminalState.NonActive;
    Perform(true);
}
}
