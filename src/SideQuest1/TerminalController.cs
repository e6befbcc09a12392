/*
 * Power terminal for a set of linked terminals and lights. The lights start in the emergency
 * color. The first activation sets every linked terminal Active, fades the lights to the normal
 * color with a random flicker and starts the generator sound, while later activations only show
 * text. Deactivate, which Collapse calls, sends every linked terminal and this one to Error and
 * stops the megaphone and generator. It also sounds a ten-second alarm and fades the lights back
 * to the emergency color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace SideQuest1
{
	public class TerminalController : Terminal {

		[Header("THIS TERMINAL")]
		[Space(10)]
		public Terminal[] m_Terminals;
		public Light[] m_Lights;

		[Header("Audio")]
		public GameObject m_GeneratorSound;
		public AudioSource m_Megaphone;
		/// <summary>
		/// Set by Activate, so later ActivateActive calls do not switch the linked terminals to
		/// Active again.
		/// </summary>
		private bool m_Flag;

		[Header("Light")]
		public Color m_EmergencyLight = new Color(1f, 0.11764706f, 0f);
		public Color m_NormalLight = new Color(0.68235296f, 0.8862745f, 1f);

		public override void Start()
		{
			base.Start();
			foreach (var light in m_Lights)
			{
				light.color = m_EmergencyLight;
			}
		}

		protected override void ActivateActive()
		{
			base.ActivateActive();
			if (!m_Flag)
			{
				Activate();
				TextBubbles(m_Active);
			}
			else
			{
				TextBubbles(m_Active);
			}
			State = TerminalState.NonActive;
		}

		public override void ActivateError()
		{
			base.ActivateError();
			TextBubbles(m_Error);
			foreach (var light in m_Lights)
			{
				// Each light starts from its current intensity, so one that is mid-fade returns
				// only to that level.
				StartCoroutine(LightEmergency(light, light.intensity));
			}
		}

		public override void ActivateNonActive()
		{
			base.ActivateNonActive();
			ActiveteLightsAngGenerator();
			TextBubbles(m_Active);
		}

		public void Activate()
		{
			m_Flag = true;
			foreach (var terminal in m_Terminals)
			{
				terminal.State = TerminalState.Active;
			}
			ActiveteLightsAngGenerator();
		}

		void ActiveteLightsAngGenerator()
		{
			foreach (var light in m_Lights)
			{
				StartCoroutine(LightNormal(light, light.intensity));
			}
			StartCoroutine(GeneratorOn());
		}

		public void Deactivate()
		{
			StartCoroutine(Signaling());
			foreach (var terminal in m_Terminals)
			{
				// Every linked terminal goes to Error.
				terminal.State = TerminalState.Error;
				terminal.Perform(true);
			}
			State = TerminalState.Error;
			this.Perform(true);
			m_Megaphone.Stop();
			m_Sound.Stop(m_GeneratorSound);
			foreach (var light in m_Lights)
			{
				StartCoroutine(LightEmergency(light, light.intensity));
			}
			m_Sound.Play(m_GeneratorSound, "GeneratorOff", 40f);
		}

		IEnumerator LightNormal(Light p_Light, float p_Intensity)
		{
			p_Light.color = m_NormalLight;
			// Ramps from 0 up to the intensity the light had when called, in steps of 0.15, each
			// taking about 0.1 s.
			for (var f = 0f; f <= p_Intensity; f += 0.15f)
			{
				p_Light.intensity = f;
				yield return YieldContainer.Get(0.05f);
				// The int Random.Range returns 1 to 99, and 50 of those values blank the light for
				// 0.05 s on that step.
				if (UnityEngine.Random.Range(1, 100) >= 50f)
				{
					p_Light.intensity = 0f;
				}
				yield return YieldContainer.Get(0.05f);
				p_Light.intensity = f;
			}
		}

		IEnumerator LightEmergency(Light p_Light, float p_Intensity)
		{
			// Fades down to 0 in steps of 0.2, switches to the emergency color, then climbs back
			// to the starting intensity, at 0.05 s per step.
			for (var f = p_Intensity; f >= 0f; f -= 0.2f)
			{
				p_Light.intensity = f;
				yield return YieldContainer.Get(0.05f);
			}
			p_Light.color = m_EmergencyLight;
			for (var f = 0f; f <= p_Intensity; f += 0.2f)
			{
				p_Light.intensity = f;
				yield return YieldContainer.Get(0.05f);
			}
		}

		IEnumerator GeneratorOn()
		{
			m_Sound.Play(m_GeneratorSound, "GeneratorSmallOn", 25f);
			// The looping work sound begins 3.3 s after the start-up sound.
			yield return YieldContainer.Get(3.3f);
			m_Sound.Loop(m_GeneratorSound, "GeneratorSmallWork", 25f);
		}

		IEnumerator Signaling()
		{
			m_Sound.Loop("signaling", 50f);
			yield return YieldContainer.Get(10f);
			// Stops the alarm after ten seconds.
			m_Sound.Stop();
		}
	}
}
