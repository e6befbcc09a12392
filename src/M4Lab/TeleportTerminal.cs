/*
 * Runs the final teleport sequence. Using the Active terminal records the sender and performs it,
 * which starts a 16-second countdown next to a timed chain of arch animation, particles and
 * sounds. The teleport UI state's crystal and generator flags choose good or bad particle effects,
 * and GetTeleportState chooses which of four ending positions the selected player is moved to. The
 * sequence ends by marking the save as completed, creating a save file first if none exists, and
 * then calling WorldSync.CallResultData.
 */
using System;
using System.Collections;
using UnityEngine;

namespace M4Lab
{
	public class TeleportTerminal : Terminal
	{
		public PlayerSelector selectedPlayer;
		public Animator portalArch;
		public ParticleSystem archParts;
		public ParticleSystem coreParts;
		public ParticleSystem badCoreParts;
		public ParticleSystem generatorParts;
		public ParticleSystem badGeneratorParts;
		public ParticleSystem teleportParts;
		public Vector3 endging1;
		public Vector3 endging2;
		public Vector3 endging3;
		public Vector3 endging4;

		public override bool Use(Player sender)
		{
			if (CanBeUsedBy(sender) && State == TerminalState.Active)
			{
				// The sender is recorded for the thoughts the sequence shows.
				m_Player = sender;
				return Perform();
			}
			return false;
		}

		protected override void ActivateActive()
		{
			base.ActivateActive();
			if (MultiplayerManager.instance)
			{
				"Interface:Chat:SomeoneWillEscape".T().ToChat();
			}
			StartCoroutine(Teleporting());
			// Use only acts while Active, so switching to NonActive keeps the sequence from being
			// started a second time.
			State = TerminalState.NonActive;
			this.Perform(true);
		}

		IEnumerator Teleporting()
		{
			StartCoroutine(Timer());
			// The arch starts six seconds into the countdown. The boom comes ten seconds later, at
			// about 16 s, when the Timer loop reaches its end.
			yield return YieldContainer.Get(6f);
			MindSystem.Think("M4ComeOn", m_Player, true, false);
			portalArch.SetTrigger("Start");
			m_Sound.Play(portalArch.gameObject, "teleport_rotator", 20f);
			m_Sound.Play(archParts.gameObject, "teleport_electrocity", 20f);
			archParts.Play();
			if (GUICanvasSoul.Instance.GameInterface.TeleportState.crystalQualityState)
			{
				coreParts.Play();
			}
			else
			{
				badCoreParts.Play();
			}
			m_Sound.Loop(coreParts.gameObject, "teleport_pulse", 40f);
			if (GUICanvasSoul.Instance.GameInterface.TeleportState.generatorsState)
			{
				generatorParts.Play();
			}
			else
			{
				badGeneratorParts.Play();
			}
			if (selectedPlayer.player)
			{
				// The player is flagged before the boom, ten seconds ahead of the actual teleport.
				selectedPlayer.player.gameEndReached = true;
			}
			yield return YieldContainer.Get(10f);
			teleportParts.Play();
			m_Sound.Play(teleportParts.gameObject, "teleport_boom", 40f);
			yield return YieldContainer.Get(0.2f);
			GUICanvasSoul.Instance.GameInterface.TeleportState.SetInvisible(true);
			m_Sound.Stop(coreParts.gameObject);
			coreParts.Stop();
			generatorParts.Stop();
			archParts.Stop();
			// A value outside 0 to 3 matches no case, so nobody is moved, but the save is still
			// marked completed.
			switch (GUICanvasSoul.Instance.GameInterface.TeleportState.GetTeleportState())
			{
				case 0:
					selectedPlayer.Teleport(endging1);
					break;
				case 1:
					selectedPlayer.Teleport(endging2);
					break;
				case 2:
					selectedPlayer.Teleport(endging3);
					break;
				case 3:
					selectedPlayer.Teleport(endging4);
					break;
			}
			if (Save.current == null) {
				Save.CreateSaveFile();
			}
			Save.current.gameCompleted = true;
			WorldSync.CallResultData();
		}

		IEnumerator Timer()
		{
			// Counts down 16, 15, … 1, showing an upper-cased dialog and a beep once per second.
			for (int i = 16; i >= 1; i--)
			{
				GUICanvasSoul.Instance.InstDialog(gameObject, "Dialog:M3Final:StartTeleportation_text".T().Replace("[N]", i.ToString()).ToUpper());
				m_Sound.Play("minibeep", 20f);
				yield return YieldContainer.Get(1f);
			}
		}
	}
}
