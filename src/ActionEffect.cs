/*
 * Runs a one-shot action on the actor, chosen by the "action" parameter. When a multiplayer
 * manager exists, most actions are also sent through the actor's Transport. Done reverses the
 * actions that have an off state.
 */
using System.Collections;
using System.Collections.Generic;

public class ActionEffect : EffectBehaviour
{
	private string action;

	public ActionEffect(Dictionary<string, string> param) : base(param)
	{
		action = param["action"];
	}

	protected override IEnumerator Performing()
	{
		// The action runs one frame after the coroutine starts, not at once.
		yield return null;
		switch (action)
		{
			case "Stun":
				actor.Stun(duration);
				// Stun is sent over the network only for Player actors, while Flashlight and
				// Illuminate are sent for any actor.
				if (MultiplayerManager.instance && actor is Player)
				{
					actor.GetComponent<Transport>().CallCmd_Stun(duration);
				}
				break;
			case "Flashlight":
				actor.FlashlightOn();
				if (MultiplayerManager.instance)
				{
					actor.GetComponent<Transport>().CallCmd_FlashlightOn();
				}
				break;
			case "Illuminate":
				actor.CaveDiamondOn();
				if (MultiplayerManager.instance)
				{
					actor.GetComponent<Transport>().CallCmd_CaveDiamondOn();
				}
				break;
			case "RedVignette":
				CameraMovement.instance.SetVignette(true);
				break;
			case "Teleporter":
				// A teleporter action on an actor that is not a Player does nothing.
				if (actor is Player)
				{
					(actor as Player).UseTeleporter();
					if (MultiplayerManager.instance)
					{
						actor.GetComponent<Transport>().CallCmd_UseTeleporter();
					}
				}
				break;
			case "Drunk":
				CameraMovement.instance.GetComponent<DrunkEffect>().enabled = true;
				break;
		}

	}

	/// <summary>
	/// Only Flashlight, Illuminate and RedVignette are reversed; Stun, Teleporter and Drunk stay as
	/// they are when the effect ends.
	/// </summary>
	public override void Done()
	{
		switch (action)
		{
			case "Flashlight":
				actor.FlashlightOff();
				if (MultiplayerManager.instance)
				{
					actor.GetComponent<Transport>().CallCmd_FlashlightOff();
				}
				break;
			case "Illuminate":
				actor.CaveDiamondOff();
				if (MultiplayerManager.instance)
				{
					actor.GetComponent<Transport>().CallCmd_CaveDiamondOff();
				}
				break;
			case "RedVignette":
				CameraMovement.instance.SetVignette(false);
				break;
		}
		base.Done();
	}
}
