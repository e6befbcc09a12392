/*
 * Terminal that opens the Laura chat window when used while Active. In multiplayer, the window is
 * first requested through WorldSync under the key laurachat, and it opens only if the callback is
 * granted.
 */
using UnityEngine;

namespace M4Lab
{
	public class LauraTerminal : Terminal
	{
		[Header("This")]
		public GameObject cmd1;
		public GameObject cmd2;
		public override bool Use(Player sender)
		{
			if (CanBeUsedBy(sender) && State == TerminalState.Active)
			{
				if (!MultiplayerManager.instance)
				{
					GUICanvasSoul.Instance.InstLauraChat();
				}
				else
				{
					WorldSync.UniqWindowAction("laurachat", true, UniqWindowCallback);
				}
			}
			// Use reports false in every case, even when the chat opens.
			return false;
		}

		private void UniqWindowCallback(bool granted)
		{
			if (granted)
				GUICanvasSoul.Instance.InstLauraChat();
		}

		protected override void ActivateActive()
		{
			m_ShowPopup = true;
			m_Popup = "Dialog:M3Final:ConvinceLaura_popup";
			cmd1.SetActive(false);
			cmd2.SetActive(true);
		}
	}
}
