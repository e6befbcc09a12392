/*
 * Target buildable for shooting. Upgrading replays the current animator from the start of layer 0.
 * Dying disables its area, fires the Destroy trigger, waits the length of the animator's current
 * state at that moment, then disappears over two seconds.
 */
using System.Collections;
using UnityEngine;

namespace SideQuest1
{
	public class Target : Buildable {

		private float disappearTime = 2f;
		
		protected override void Awake()
		{
			base.Awake();
		}

		public override void Upgrade(int newLevel, bool sync = true)
		{
			base.Upgrade(newLevel, sync);
			current.Play(0, 0, 0f);
		}

		public override void Die()
		{
			base.Die();
			area.enabled = false;
			StartCoroutine(Dying());
		}

		public override void OnPush()
		{
			current.SetTrigger("Reset");
			base.OnPop();
		}

		private IEnumerator Dying()
		{
			current.SetTrigger("Destroy");
			yield return new WaitForSeconds(current.GetCurrentAnimatorStateInfo(0).length);
			yield return Disappearing(disappearTime);
		}
	}
}
