/*
 * Looping speaker terminal. A coroutine started in Start cycles through the m_Active lines as text
 * bubbles, holding each one for m_LifeTime. While the local living player is inside the trigger,
 * it also shows them as subtitles. ActivateError stops the audio and every coroutine on this
 * component.
 */
using System.Collections;
using UnityEngine;

namespace SideQuest1
{
	public class PrisonersSpeaker : Terminal {

		private bool showSubtitles;

		public AudioSource audio;
		public override void Start()
		{
			base.Start();
			StartCoroutine(Speaking());
		}

		public override void ActivateError()
		{
			if (audio != null)
			{
				audio.loop = false;
				audio.Stop();
			}
			StopAllCoroutines();
		}

		void OnTriggerEnter(Collider other)
		{
			var Player = other.GetComponent<Player>();
			if (Player == null || Player.isDead || !Player.isLocal)
			{
				return;
			}
			showSubtitles = true;
		}

		void OnTriggerExit(Collider other)
		{
			var Player = other.GetComponent<Player>();
			if (Player == null || Player.isDead || !Player.isLocal)
			{
				return;
			}
			showSubtitles = false;
		}

		IEnumerator Speaking()
		{
			while (true)
			{
				// State is checked only between full passes. Reaching Error some other way lets
				// the current pass finish before the loop breaks and this component is destroyed.
				if (State != TerminalState.Error)
				{
					for (var i = 0; i < m_Active.Length; i++)
					{
						TextBubbles(m_Active[i]);
						// Subtitles follow the trigger flag, so a player who enters mid-pass sees
						// them from the next line on.
						if (showSubtitles)
						{
							GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles("Dialog:S1Prisoners:Speaker".T(), m_Active[i].T(), m_LifeTime);
						}
						yield return YieldContainer.Get(m_LifeTime);
					}
				}
				else
				{
					break;
				}
			}
			Destroy(GetComponent<PrisonersSpeaker>());
		}
	}
}
