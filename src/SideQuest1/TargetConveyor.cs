/*
 * Terminal that creates a Target object at m_TargetPosition when the local player activates it,
 * then clears the recorded player. The Error and NonActive states show their text bubbles.
 */
using UnityEngine;

namespace SideQuest1
{
	public class TargetConveyor : Terminal
	{
		public Transform m_TargetPosition;

		protected override void ActivateActive()
		{
			base.ActivateActive();
			if (m_Player == Player.local)
			{
				TargetCreate();
				m_Player = null;
			}
		}

		public override void ActivateError()
		{
			base.ActivateError();
			TextBubbles(m_Error);
		}

		public override void ActivateNonActive()
		{
			base.ActivateNonActive();
			TextBubbles(m_NonActive);
		}

		void TargetCreate()
		{
			var data = new ObjectData("Target", m_TargetPosition.position, m_TargetPosition.rotation.eulerAngles);
		}
	}
}
