/*
 * Opens a combination window whose six keys are derived from the world seed. Once it is solved,
 * the gate opens and all six server events plus the gate event are sent.
 */
using UnityEngine;

namespace SideQuest11
{
    public class GatesTerminal : Terminal
    {
        public Door gate;		
		public int[] keys;

        private bool flag;


        public override void Start()
        {
            base.Start();

			string id = string.Empty;
			int seed = World.seed;
			
			// Normalises the seed before it is split: 0 becomes 10, negatives are made positive,
			// and values under 10 are multiplied by 10, so 7 gives 70.
			if (seed == 0)
			{
				seed = 10;
			}
			if (seed < 0)
			{
				seed *= -1;
			}
			if (seed < 10)
			{
				seed *= 10;
			}

			id = seed.S();
			int FirstNum = int.Parse (id[0].S());
			int Secondnum = int.Parse (id[1].S());

			// Each key adds a rising constant, FirstNum, and Secondnum weighted from 6 down to 1.
			// For example, FirstNum 7 and Secondnum 0 give 10, 15, 23, 30, 40 and 56.
			keys = new int[]{
				3+FirstNum+Secondnum*6,
				8+FirstNum+Secondnum*5,
				16+FirstNum+Secondnum*4,
				23+FirstNum+Secondnum*3,
				33+FirstNum+Secondnum*2,
				49+FirstNum+Secondnum*1
			};
        }

        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
                return false;
            // Until flag is set, Use requests the unique combination window. After that, Use only
            // runs Perform.
            if (!flag)
                WorldSync.UniqWindowAction ("combination", true,  UseTerminal);
            else
                Perform ();
            return true;
        }

        void UseTerminal(bool state)
        {
            if (!state)
                return;
            base.ActivateActive();
			GUICanvasSoul.Instance.InstTheDoorCombinationWindow (keys, this);
        }

        protected override void ActivateActive()
        {
            State = TerminalState.NonActive;
            Perform();
        }

        public override void ActivateNonActive()
        {
            // flag makes the gate opening and the quest notifications happen once; later calls
            // only show the bubble.
            if (!flag)
            {
                flag = true;
                gate.State = TerminalState.Error;
                gate.Perform();

                for (int i = 6; i >= 1; i--)
                {
                    Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S11ActivateServer-" + i.ToString());
                }

                Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S11GateUnlocked");
            }
            base.ActivateActive();
            TextBubbles("Dialog:Terminal:DoorOpened");
        }
    }
}
