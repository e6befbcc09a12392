/*
 * Ceiling collapse set off by the local player's missile. A hit reveals the hidden debris
 * renderers and performs the terminal. Its action then destroys the solid blocker, deactivates the
 * linked TerminalController, plays the Destroy animation and disables the box collider. It also
 * sinks the object and swaps the opaque ceiling for a copy that fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SideQuest1
{
	public class Collapse : Terminal {
		private Animator m_Animator;

		[Header("This terminal")]
		public Renderer m_CeilingFade;
		public GameObject m_CeilingOpaque;
		public TerminalController m_TerminalController;
		public Renderer m_CollapseSolid;


		private List<Renderer> m_CollapseParts;


		private void Start()
		{
			// Only direct children that have a Renderer are collected, and they stay hidden until
			// a missile hits.
			m_CollapseParts = new List<Renderer>();
			for (var i = 0; i < transform.childCount; i++)
				if (transform.GetChild(i).GetComponent<Renderer>())
					m_CollapseParts.Add(transform.GetChild(i).GetComponent<Renderer>());
			foreach (var Renderer in m_CollapseParts)
            {
				Renderer.enabled = false;
			}
			m_Animator = GetComponent<Animator>();
			m_CeilingFade.gameObject.SetActive(false);
			m_CeilingOpaque.SetActive(true);
		}

		void OnCollisionEnter(Collision collision)
		{
			// Missile derives from ItemModel, so the second lookup finds the same object's model.
			// The isLocal check limits the collapse to the client that owns the missile.
			if (collision.gameObject.GetComponent<Missile>() && collision.gameObject.GetComponent<ItemModel>().isLocal)
			{
                foreach (var Renderer in m_CollapseParts)
                {
					Renderer.enabled = true;
				}
				this.Perform(true);
			}
		}

		protected override void ActivateActive()
		{
			Action();
			// Left NonActive so that a later perform runs the same Action through
			// ActivateNonActive.
			State = TerminalState.NonActive;		
		}

		public override void ActivateNonActive()
		{
			Action();
		}

		void Action()
		{
			// Guarded because the blocker is destroyed on the first Action, and Action can run
			// again.
			if (m_CollapseSolid != null)
			{
				Destroy(m_CollapseSolid.gameObject);
			}
			m_TerminalController.Deactivate();
			m_Animator.SetTrigger("Destroy");
			GetComponent<BoxCollider>().enabled = false;
			StartCoroutine(Dying());
			m_CeilingOpaque.SetActive(false);
			m_CeilingFade.gameObject.SetActive(true);
			StartCoroutine(Fade(m_CeilingFade));
		}

		IEnumerator Dying()
		{
			// After a 3 s wait, the object moves down one unit per second for 2 s, about 2 units
			// in all.
			yield return YieldContainer.Get(3f);
			var delay = 2f;
			var endTime = Time.time + delay;
			while (Time.time < endTime)
			{
				transform.Translate(Vector3.down * Time.deltaTime);
				yield return null;
			}
		}

		IEnumerator Fade(Renderer l_Renderer)
		{
			// MoveTowards stops exactly at 0 rather than overshooting, so this exact comparison
			// does end. All materials fade at the same rate, but only the first one is tested.
			while (l_Renderer.materials[0].color.a != 0f)
			{
				foreach (var material in l_Renderer.materials)
				{
					var tempColor = material.color;
					tempColor.a = Mathf.MoveTowards(tempColor.a, 0f, Time.deltaTime * 2f);
					material.color = tempColor;
				}
				yield return YieldContainer.FixedUpdate;
			}
		}
	}
}
