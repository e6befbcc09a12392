/*
 * Plays the station's destruction sequence when the day counter's TimeUp event fires or the state
 * is set to Active. It closes transit to the Hub, posts a chat line and stops the alarm. It then
 * drives the linked camera shake, entrance, reactor, power supply, lights and rooms into their
 * final states. The two explosions, the ceiling fade-in and the staggered room destruction run as
 * coroutines, so ActivateActive returns before the visuals finish. The camera shake started here
 * is stopped only after the last room has been triggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hub
{
    public class HubDestroy : Terminal
    {
        [Header("this")]
        public HubCamShake camShake;
        public GameObject windows;
        public HubEntraceExplTerminal entrance;
        public Animator windowGlassAnim;
        public Renderer ceiling;
        public GameObject explosionPrefab;
        public GameObject explosionAuraPrefab;

        public Transform explosionReactor;
        public Transform explosionEntrance;

        public HubLight[] lights;
        public HubDestroyRoom[] destroyRoom;

        public HubPowerSuplyTerminal powerTerminal;
        public HubMainGeneratorTerminal reactorTerminal;
        [SerializeField] private string[] QuestsToCompleteOnDestroy;
 
        public override void Start()
        {
            base.Start();
            // Paired with the unsubscribe in OnDestroy, so the counter holds no handler for this
            // object once it is gone.
            HubDayCounter.Instance.TimeUp += Destroy;
        }
 
        [ContextMenu("bombaleilo")]
        protected override void ActivateActive()
        {          
            TransitSystem.instance.SetActive(Destinations.Hub, false);
            "Interface:Chat:HUBDestroyed".T().ToChat();
            HubAlarm.instance.StopSignaling();
            camShake.State = TerminalState.Active;
            camShake.Perform();

            StartCoroutine(Explosion(explosionReactor));

            windows.SetActive(false);
            windowGlassAnim.gameObject.SetActive(true);
            windowGlassAnim.SetTrigger("Destroy");

            StartCoroutine(Explosion(explosionEntrance));

            entrance.State = TerminalState.Active;
            entrance.Perform();

            // Reactor and power supply are put into Error. In that state
            // HubMainGeneratorTerminal.Use answers with its error step and bubble instead of
            // opening the reactor window.
            reactorTerminal.State = TerminalState.Error;
            reactorTerminal.Perform();
            
            powerTerminal.State = TerminalState.Error;
            powerTerminal.Perform();
 
            // Broken makes each HubLight stop its running coroutines, including an endless alarm
            // pulse, and fade out.
            foreach (var l in lights)
            {
                l.State = TerminalState.Broken;
                l.Perform();
            }
 
            StartCoroutine(Unfade(ceiling));
            StartCoroutine(DestroyingRooms());
            // Runs last, after all the effects have been started.
            CompleteQuests();
        }
 
        /// <summary>
        /// TimeUp handler: sets Active and performs it, which reaches the same sequence as a manual
        /// activation.
        /// </summary>
        public void Destroy()
        {
            State = TerminalState.Active;
            Perform();
        }
 
        private IEnumerator DestroyingRooms()
        {
            // The first room starts 0.4 s after the blasts, and each later room 0.8 s after the
            // one before. With 3 rooms the last fires at 0.4 + 3×0.8 = 2.8 s, and only then is the
            // shake turned off.
            yield return YieldContainer.Get(0.4f);
            
            foreach (var r in destroyRoom)
            {
                yield return YieldContainer.Get(0.8f);
                r.State = TerminalState.Active;
                r.Perform();
            }

            camShake.State = TerminalState.NonActive;
            camShake.Perform();
        }       
 
        private IEnumerator Explosion(Transform explosionPoint)
        {
            // The blast is parented to its point and removed after 3 s.
            var explosion = Instantiate(explosionPrefab, explosionPoint.position, explosionPoint.rotation, explosionPoint);
            var aura = Instantiate(explosionAuraPrefab, explosionPoint.position, explosionPoint.rotation);

            m_Sound.Play(explosion, "Explosion", 50f);
            yield return YieldContainer.Get(3f);
            Destroy(explosion);
        }
        private IEnumerator Unfade(Renderer ceil)
        {
            yield return YieldContainer.Get(2f);
            // After a 2 s delay, every ceiling material moves toward full alpha at 2 per second,
            // so a fully clear one takes 0.5 s. The loop ends once the last material reaches 1,
            // which MoveTowards lands on exactly.
            while (ceil.materials[ceil.materials.Length-1].color.a != 1)
            {              
                foreach (var material in ceil.materials)
                {
                    var color = material.color;
                    color.a = Mathf.MoveTowards(color.a, 1f, Time.deltaTime * 2f);
                    material.color = color;
                }
                yield return YieldContainer.FixedUpdate;
            }
        }
 
        protected override void OnDestroy()
        {
            base.OnDestroy();
            HubDayCounter.Instance.TimeUp -= Destroy;
        }
        private void CompleteQuests()
        {
            // Quests are completed only when there is no multiplayer manager or this peer is the
            // host. An id that resolves to no quest is skipped.
            if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost)
            {
                if(QuestsToCompleteOnDestroy != null)
                {
                    foreach(var questid in QuestsToCompleteOnDestroy)
                    {
                        var quest = QuestSystem.GetInstance().GetQuestById(questid);
                        if(quest!=null)
                        {
                            quest.CompleteAllTasks();
                        }
                    }
                }
            }

        }
    }
}
