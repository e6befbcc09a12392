using UnityEngine;

namespace SideQuest8
{
    public class SmokeGuyDoor : MonoBehaviour
    {
        private Animator m_Animator;
        private Sound m_Sound;

        private void Start()
        {
            m_Animator = GetComponent<Animator>();
            m_Sound = gameObject.AddComponent<Sound>();
            TerminalDoorSpecial.OnStopSpeak += TerminalDoorSpecial_OnStopSpeak;
        }

        private void OnDestroy()
        {
            TerminalDoorSpecial.OnStopSpeak -= TerminalDoorSpecial_OnStopSpeak;
        }

        /// <summary>
        /// Opens the door with its "Open" trigger and plays the door sound once the countdown's
        /// speaker stops.
        /// </summary>
        private void TerminalDoorSpecial_OnStopSpeak(float p_TimeInSec)
        {
            m_Animator.SetTrigger("Open");
            m_Sound.Play("doubledoorOpen", 20f, true);
        }
    }
}
