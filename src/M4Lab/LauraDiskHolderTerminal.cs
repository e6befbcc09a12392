/*
 * Terminal whose state follows the LauraDiskIntellect quest item. With the item, activation hands
 * control to the linked LauraTerminal, switches this terminal to NonActive and swaps the visible
 * command objects. Without it, the terminal stays in Error, and activating it puts the final
 * turret under manual control.
 */
using SideQuest1;
using UnityEngine;

namespace M4Lab
{
	public class LauraDiskHolderTerminal : Terminal
	{
		[Header("This")]
		public LauraTerminal laura;
		public GameObject cmd1;
		public GameObject cmd2;

		private bool haveLaura;

		protected override void CheckItem()
		{
			haveLaura = Singleton<QuestSystem>.GetInstance().CheckQuestItem("LauraDiskIntellect");
			if (haveLaura)
			{
				m_Popup = "Dialog:M3Final:InstallLaura_popup";
				// Only Sleep or Error are promoted to Active, so a terminal already NonActive
				// stays there once Laura is installed.
				if (State == TerminalState.Sleep || State == TerminalState.Error)
				{
					State = TerminalState.Active;
				}
			}
			else
			{
				m_Popup = "Dialog:M3Final:TurretConnection_popup";
				State = TerminalState.Error;
			}
		}

		protected override void ActivateActive()
		{
			laura.State = TerminalState.Active;
			laura.Perform(true);
			State = TerminalState.NonActive;
			this.Perform(true);
		}

		public override void ActivateNonActive()
		{
			base.ActivateNonActive();
			cmd1.SetActive(false);
			cmd2.SetActive(true);
			TextBubbles("Dialog:M3Final:InstallLaura_text");
		}

		public override void ActivateError()
		{
			base.ActivateActive();
			TextBubbles("Dialog:M3Final:TurretConnection_text");
			FinalTurretActivator.turret.m_Control = Turret.Control.Manual;
		}
	}
}
