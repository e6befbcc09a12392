using UnityEngine;

namespace QuestSys
{
    public interface IPeriodicQuest
    {
        string Id { get; }
        /// <summary>
        /// In-game days counted in the current period; saved as a ushort.
        /// </summary>
        ushort CurrentDaysPassed { get; set; }
        void IncrementDaysPassed();
    }
    public interface ITimeLimitedTask
    {
        string Id { get; }
        int InGameDaysLimit { get; }
        uint TaskStartTimeStamp { get; set; }
        ushort DaysPassed { get; set; }
        void SetTimeStamp(uint timestamp);
        void IncrementDaysPassed();
        void ResetTimeLimitData();
    }

    public class TimeLimitedTask : Task, ITimeLimitedTask
    {
        public int InGameDaysLimit { get; protected set; }

        string ITimeLimitedTask.Id => Id;

        uint ITimeLimitedTask.TaskStartTimeStamp { get { return StartCycleTime; } set { StartCycleTime = value; } }

        ushort ITimeLimitedTask.DaysPassed { get { return daysPassed; } set { daysPassed = value; } }


        /// <summary>
        /// uint.MaxValue marks that no start time has been recorded yet.
        /// </summary>
        uint StartCycleTime = uint.MaxValue;

        ushort daysPassed = 0;
        float previousInGameDayTime = 0; // for fast comparison

        public TimeLimitedTask (int inGameDaysForExecution)
        {
            InGameDaysLimit = inGameDaysForExecution;
        }

        public override void Activate(bool quiet = false)
        {
            // The timestamp is recorded only on the first activation from the None state.
            if (state == State.None)
                Init();
            base.Activate(quiet);
        }

        //daily quests only records time stamp and notifies DayNight control at all clients
        //regualar behavior when state goes active
        private void Init()
        {
            // Only the host, or offline play, owns the day timer and pushes the timestamp to
            // clients.
            if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost)
            {
                // The previous StartCycleTime is passed along; the returned value becomes the
                // daytime the callback watches.
                StartCycleTime = DayNightControl.Instance.RegisterCallbackToCallAtTheSameDaytime(OnInGameDayTimeUpdate, StartCycleTime);
                WorldSync.SetTimeLimitedTaskTimeStamp(Id, StartCycleTime);

                previousInGameDayTime = StartCycleTime;
            }

            Debug.Log("TimeLimitedTask StartCycleTime " + StartCycleTime);
        }

        private void OnInGameDayTimeUpdate(float currentInGameDayTime)
        {
            // A loading world sets the clock from its save; until then its time is not the game's.
            if (World.current == null || World.current.state != WorldState.ReadyAndLoaded)
                return;
            // A new day is counted when the current time passes the start daytime after being
            // below it, or after a wrap of the day cycle skipped over it.
            if (currentInGameDayTime > StartCycleTime)
            {
                if (previousInGameDayTime < StartCycleTime)
                {
                    OnInGameDayPassed();
                }
                else if (previousInGameDayTime > currentInGameDayTime)
                {
                    //тоже новый день, но busyTime мы уже проскочили(хак в долгим обновлением quest manager после ралли)
                    OnInGameDayPassed();
                }
            }
            previousInGameDayTime = currentInGameDayTime;
        }

        private void OnInGameDayPassed()
        {
            IncrementDaysPassed();
            // Example: a limit of 2 completes the task on the second passed day; earlier days only
            // sync the count.
            if (daysPassed >= InGameDaysLimit)
            {
                OnTimeLimitPassed();
            }
            else
            {
                WorldSync.IncrementTimeLimitedTaskDayPassed(Id);
            }
            
        }

        public void IncrementDaysPassed()
        {
            daysPassed++;
        }

        public override void Reset()
        {
            base.Reset();
            // A reset before the limit stops the count, so the next activation starts it anew.
            if (DayNightControl.Instance != null)
                DayNightControl.Instance.RemoveCallback(OnInGameDayTimeUpdate);
            ((ITimeLimitedTask)this).ResetTimeLimitData();
        }

        private void OnTimeLimitPassed()
        {
            // The callback is removed first so a later tick cannot count the same limit again.
            DayNightControl.Instance.RemoveCallback(OnInGameDayTimeUpdate);

            if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) 
                CompleteWithoutCheckin();
            else
                Debug.LogError("TimeLimitedTask: somehow a _client_ is subscribed on daynight timer");

            ((ITimeLimitedTask)this).ResetTimeLimitData();
            // Clients clear their copy of the time data too, matching the local reset above.
            WorldSync.ResetTimeLimitedTaskTimeData(Id);
        }

        void ITimeLimitedTask.ResetTimeLimitData()
        {
            daysPassed = 0;
            StartCycleTime = uint.MaxValue;
        }

        void ITimeLimitedTask.SetTimeStamp(uint timestamp)
        {
            StartCycleTime = timestamp;
        }
    }

}
