/*
 * Raises the hub alarm on the day before the last. While enabled it listens to HubDayCounter, and
 * when the count reaches MaxDay - 1 it starts a looping sound, switches the lights to alarm and
 * posts a reminder thought and chat line.
 */
using System.Linq;
using UnityEngine;

namespace Hub {
    public class HubAlarm : MonoBehaviour {
        public HubLight[] lights;
        public GameObject audioSource;
        public static HubAlarm instance;
        
        private Sound sound;
        private bool _alarmIsActivated;

        private void Awake() {
            instance = this;
        }

        void OnEnable() {
            sound = gameObject.GetComponent<Sound>();
            if (sound == null) {
                sound = gameObject.AddComponent<Sound>();
            }
            HubDayCounter.Instance.DayChanged += OnHubDayCountChanged;
            // Checks the current day at once, so enabling the component on the alarm day still
            // triggers it; with MaxDay 10 it fires on day 9.
            OnHubDayCountChanged(HubDayCounter.Instance.DayCount);
        }

        void OnDisable() {
            HubDayCounter.Instance.DayChanged -= OnHubDayCountChanged;
            StopSignaling();
            sound = null;
        }

        private void OnHubDayCountChanged(int hubDayCount) {
            // _alarmIsActivated keeps repeated day events from restarting the alarm until
            // StopAlarm clears it.
            if (hubDayCount == HubDayCounter.Instance.MaxDay - 1 && !_alarmIsActivated) {
                StartAlarm();
            }
        }

     

        [ContextMenu("AlarmOn")]
        public void StartAlarm() {
            MindSystem.Think("S12ReactorStabilizeReminder", Player.local, false);
            "Interface:Chat:HUBReminder".T().ToChat();
            
            sound.Loop(audioSource, "signaling", 50f);
            // Null entries in lights are skipped, both here and in StopAlarm.
            foreach (var lamp in lights.Where(i => i != null)) {
                lamp.AlarmOn();
            }
            _alarmIsActivated = true;
        }

        [ContextMenu("AlarmOff")]
        public void StopAlarm() {
            sound.Stop(audioSource);
            foreach (var lamp in lights.Where(i => i != null)) {
                lamp.AlarmOff();
            }

            _alarmIsActivated = false;
        }

        public void StopSignaling() {
            if (sound != null) {
                sound.Stop(audioSource);
            }
        }
    }
}
