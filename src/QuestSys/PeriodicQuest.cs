using System.Collections;
using UnityEngine;

namespace QuestSys
{
    /// <summary>
    /// Quest that repeats every InGameDaysPeriod in-game days. In single player or on the host, a
    /// coroutine waits for DayNightControl and then subscribes to its day counter. Each counted day
    /// increments daysPassed and syncs the increment through WorldSync, but only while the quest
    /// has a state other than None. Reaching the period sends a walkie-talkie message, and reaching
    /// or passing it resets both the counter and the quest. The counter can also be read and set
    /// through the IPeriodicQuest interface.
    /// </summary>
    public class PeriodicQuest : Quest, IPeriodicQuest
    {
        public PeriodicQuest(int inGameDaysPeriod)
        {
            InGameDaysPeriod = inGameDaysPeriod;

            // Clients skip the subscription, so OnInGameDayPassed never runs on them.
            if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost)
            {
                JobMaker.jobMaker.StartCoroutine(SubscribeOnDayNightControlWhenItIsInitialized());
            }
        }

        public int InGameDaysPeriod
        {
            get; 
            protected set;
        }

        /// <summary>
        /// Lets other code read or overwrite the counter without triggering the period message.
        /// </summary>
        ushort IPeriodicQuest.CurrentDaysPassed
        {
            get { return daysPassed; }
            set { daysPassed = value; }
        }

        IEnumerator SubscribeOnDayNightControlWhenItIsInitialized()
        {
            // Polls once per frame until the day/night controller exists.
            while(DayNightControl.Instance == null) {yield return null;}

            DayNightControl.Instance.DayCounted += OnInGameDayPassed;
        }

        private string messageId;
        private string globalSpeakerId;
        private ushort daysPassed;
        void OnInGameDayPassed()
        {
            // Days are counted only once the quest has started; the count is synced to other
            // players.
            if (state != State.None)
            {
                ((IPeriodicQuest) this).IncrementDaysPassed();
                WorldSync.IncrementPeriodicQuestDayPassed(id);
            }

            // This check runs even when the quest has not started. For example, with a period of
            // 3, days 1 and 2 only count; on day 3 the message is sent and the counter is reset
            // here to 0.
            if (daysPassed >= InGameDaysPeriod)
            {
                if (daysPassed > InGameDaysPeriod)
                    Debug.LogError($"Accidentally daysPassed is greater than InGameDaysPeriod");

                daysPassed = 0;

                bool isHost = MultiplayerManager.instance == null || MultiplayerManager.instance.isHost;

                // Resets through the quest base class, passing whether this side is the host and
                // the local player's id.
                Reset(isHost, Player.localId.Value, false);
            }
        }

        string IPeriodicQuest.Id
        {
            get { return id; }
        }

        void IPeriodicQuest.IncrementDaysPassed()
        {
            daysPassed++;
            Debug.Log($"Day passed, and current day counter is {daysPassed}");

            // Uses equality, so the message is sent only on the day the period is reached, not on
            // any later day.
            if (daysPassed == InGameDaysPeriod)
            {
                OnInGameDaysPeriodPassed();
            }
        }

        private void OnInGameDaysPeriodPassed()
        {
            SendMessageByWalkieTalkie();
        }

        private void SendMessageByWalkieTalkie()
        {
            // The message is sent only when the WalkieTalkie quest item is held. The message and
            // speaker ids are built from the quest id on first use and then reused.
            if (Singleton<QuestSystem>.GetInstance().CheckQuestItem("WalkieTalkie"))
            {
                if (string.IsNullOrEmpty(messageId))
                    messageId = $"Quest:{id}:FetchReady";
                if (string.IsNullOrEmpty(globalSpeakerId))
                    globalSpeakerId = $"Quest:{id}:Speaker";

                MindSystem.Think(messageId, Player.local, false, true, globalSpeakerId);
            }
        }
    }
}
