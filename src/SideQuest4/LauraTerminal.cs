/*
 * Drives a talking terminal character that speaks localized lines, shows an emotion texture on one
 * of its materials and plays a matching sound, in response to static events raised by triggers,
 * energy blocks, turrets, the big gates terminal and the core terminal. Every line goes through
 * Message, which sets the emotion, shows subtitles when the subtitle area allows it, shows a text
 * bubble and raises LauraSayEvent with the emotion's sound ID. Sequences are coroutines paced by
 * m_LifeTime, and several handlers call StopAllCoroutines first so that a new sequence replaces
 * the running one. Scripted sequences usually end in an endless loop that says a random sad line
 * every 10 seconds. The first activation plays a monolog that changes the states of several doors
 * in turn and then notifies the quest system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace SideQuest4
{

    public class LauraTerminal : Terminal
    {
        /// <summary>
        /// Each value except NoEmotion has its own texture and sound in SetEmotion and its own
        /// sound ID in LauraSayEvent; NoEmotion only shows m_NoEmoji, plays nothing and raises no
        /// event.
        /// </summary>
        public enum Emotion { Sadness, /*печаль*/ Happiness,/*радость*/ Pleasure, /*наслаждение*/ Concern, /*сочувсвие*/ NoEmotion}
        #region Events
        /// <summary>
        /// Handlers receive the message string ID passed to Message and the sound ID of the emotion
        /// it was said with.
        /// </summary>
        public delegate void LauraSayEventHandler(string p_MessageStringID, string p_EmotionSoundID);
        public static event LauraSayEventHandler LauraSayEvent;

        public delegate void LauraActionEventHandler();
        /// <summary>
        /// EmeregencyStateEvent is raised by EmptyTurret and by the LauraTrigger handler,
        /// ActivateTurretsEvent after TurretActivating's line, and DeactivateTurretsEvent when the
        /// core terminal deactivates this one.
        /// </summary>
        public static event LauraActionEventHandler EmeregencyStateEvent;
        public static event LauraActionEventHandler ActivateTurretsEvent;
        public static event LauraActionEventHandler DeactivateTurretsEvent;
        #endregion

        #region Fields
        [Header("Emotions")]
        [Header("This Terminal")]
        public Texture m_NoEmoji;
        public Texture m_EmotionSadness;
        public Texture m_EmotionHappiness;
        public Texture m_EmotionPleasure;
        public Texture m_EmotionConcern;

        /// <summary>
        /// Set in Start; when no material matches, m_EmotionsMaterial stays null and every
        /// SetEmotion call logs an error instead of changing the face.
        /// </summary>
        Renderer m_LauraRenderer;
        Material m_EmotionsMaterial;
        public Emotion m_Emotion = Emotion.NoEmotion;

        /// <summary>
        /// Latches on the first ActivateActive so the wake-up sequence can start only once.
        /// </summary>
        bool m_Flag = false;

        /// <summary>
        /// These IDs are both played in SetEmotion and sent to LauraSayEvent listeners, so they
        /// have to match the sound entries those listeners use.
        /// </summary>
        private string m_SoundIDLauraConcern = "LauraConcern";
        private string m_SoundIDLauraHappiness = "LauraHappiness";
        private string m_SoundIDLauraSadness = "LauraSadness";
        private string m_SoundIDLauraPleasure = "LauraPleasure";

        [Header("Doors")]
        public Terminal m_BunkerDoorTerminal;
        public Door m_Bunker;
        public Door m_Bedroom;
        public Door m_Warehouse;
        public Door m_Hallway;
        public Door m_Recreation;
        public SubtitlesArea subArea;
        #endregion
        #region Start\Destroy
        public override void Start()
        {
            base.Start();
            // These static events outlive this object, so every subscription here needs its
            // matching removal in OnDestroy; otherwise a destroyed terminal would still be called.
            LauraSayTrigger.OnTriggerEnterEvent += LauraSayTrigger_OnTriggerEnterEvent;
            EnergyBlock.EnergyBlockEvent += EnergyBlock_EnergyBlockEvent;
            LauraTurret.EmptyEvent += LauraTurret_EmptyEvent;
            BigGatesTerminal.BigGatesOpenEvent += BigGatesTerminal_BigGatesOpenEvent;
            LauraCoreTerminal.DeactivateLaura += LauraCoreTerminal_DeactivateLaura;
            TurretTrigger.OnTriggetEnterEvent += TurretTrigger_OnTriggetEnterEvent;

            m_LauraRenderer = GetComponent<Renderer>();
            // Renderer.materials returns per-renderer instances whose names end in " (Instance)",
            // which is why the suffix is part of the match; if several match, the last one wins.
            foreach (Material material in m_LauraRenderer.materials)
            {
                if (material.name == "emoji;) (Instance)")
                {
                    m_EmotionsMaterial = material;
                }
            }
            // Must come after the material lookup so the Inspector's starting emotion shows on the
            // face.
            SetEmotion(m_Emotion);
            LauraTrigger.TriggerEvent += TriggerEmeregencyState_EnterEvent;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            LauraSayTrigger.OnTriggerEnterEvent -= LauraSayTrigger_OnTriggerEnterEvent;
            EnergyBlock.EnergyBlockEvent -= EnergyBlock_EnergyBlockEvent;
            LauraTurret.EmptyEvent -= LauraTurret_EmptyEvent;
            BigGatesTerminal.BigGatesOpenEvent -= BigGatesTerminal_BigGatesOpenEvent;
            LauraCoreTerminal.DeactivateLaura -= LauraCoreTerminal_DeactivateLaura;
            TurretTrigger.OnTriggetEnterEvent -= TurretTrigger_OnTriggetEnterEvent;
            LauraTrigger.TriggerEvent -= TriggerEmeregencyState_EnterEvent;
        }
        #endregion

        #region Events
        /// <summary>
        /// Stopping everything first cancels any monolog or random loop, so the trigger's lines
        /// play alone. p_Emotions must be at least as long as p_IDs, because both are read with the
        /// same index.
        /// </summary>
        private void LauraSayTrigger_OnTriggerEnterEvent(string[] p_IDs, Emotion[] p_Emotions)
        {
            StopAllCoroutines();
            StartCoroutine(OnTriggerEnterEvent(p_IDs, p_Emotions));
        }

        /// <summary>
        /// Never ends on its own; the running one is kept in m_SayRandom so it can be stopped.
        /// </summary>
        IEnumerator m_SayRandom;
        /// <summary>
        /// Range with int arguments excludes the upper bound, so the index is 0 to 6 for these
        /// seven IDs.
        /// </summary>
        IEnumerator SayRandom()
        {
            string[] l_Messages = {"Dialog:S4Laura:LauraMessage11", "Dialog:S4Laura:LauraMessage12",
            "Dialog:S4Laura:LauraMessage13", "Dialog:S4Laura:LauraMessage14", "Dialog:S4Laura:LauraMessage15",
            "Dialog:S4Laura:LauraMessage16", "Dialog:S4Laura:LauraMessage17"};
            while (true)
            {
                Message(l_Messages[UnityEngine.Random.Range(0, l_Messages.Length)], Emotion.Sadness);
                yield return YieldContainer.Get(10f);
            }
        }


        /// <summary>
        /// Each line stays for m_LifeTime before the next one. With three IDs the random loop
        /// starts after 3 × m_LifeTime; with an empty array it starts at once.
        /// </summary>
        IEnumerator OnTriggerEnterEvent(string[] p_IDs, Emotion[] p_Emotions)
        {
            for (int i = 0; i < p_IDs.Length; i++)
            {
                Message(p_IDs[i], p_Emotions[i]);
                yield return YieldContainer.Get(m_LifeTime);
            }
            StartCoroutine(m_SayRandom = SayRandom());
        }


        /// <summary>
        /// Speaks at once without stopping running sequences, so a running sequence's next line can
        /// replace this one early.
        /// </summary>
        private void EnergyBlock_EnergyBlockEvent(string p_ID, Emotion p_Emotion)
        {
            Message(p_ID, p_Emotion);
        }

        /// <summary>
        /// Turrets may raise EmptyEvent several times. The latch turns false into true on the first
        /// call, so EmptyTurret starts only once.
        /// </summary>
        private void LauraTurret_EmptyEvent()
        {
            if (!m_EEFlag)
            {
                m_EEFlag = !m_EEFlag;
                StartCoroutine(EmptyTurret());
            }
        }

        /// <summary>
        /// Sets the bunker door terminal, the bunker door and this terminal to Error and performs
        /// each, then tells all subscribed turrets to stop their coroutines.
        /// </summary>
        private void LauraCoreTerminal_DeactivateLaura()
        {
            m_BunkerDoorTerminal.State = TerminalState.Error;
            m_BunkerDoorTerminal.Perform(true);
            m_Bunker.State = TerminalState.Error;
            m_Bunker.Perform(true);
            State = TerminalState.Error;
            Perform(true);
            if (DeactivateTurretsEvent != null)
            {
                DeactivateTurretsEvent();
            }
        }

        /// <summary>
        /// Silences every sequence, including the endless loops, and clears the face to m_NoEmoji
        /// without starting a new emotion sound.
        /// </summary>
        public override void ActivateError()
        {
            StopAllCoroutines();
            SetEmotion(Emotion.NoEmotion);
        }


        /// <summary>
        /// BigGatesOpen ends after its single line, so after this no random loop runs until another
        /// sequence starts one.
        /// </summary>
        private void BigGatesTerminal_BigGatesOpenEvent()
        {
            StopAllCoroutines();
            StartCoroutine(BigGatesOpen());
        }

        IEnumerator BigGatesOpen()
        {
            Message("Dialog:S4Laura:LauraMessage24", Emotion.Concern);
            yield return YieldContainer.Get(m_LifeTime);
        }

        bool m_EEFlag = false;
        /// <summary>
        /// Stops only the coroutine stored in m_SayRandom, which stays null until a random loop has
        /// started. It then says one line, waits 2 × m_LifeTime and loops over four lines every 10
        /// seconds; this loop is not stored, so only StopAllCoroutines ends it.
        /// </summary>
        IEnumerator EmptyTurret()
        {
            EmeregencyStateEvent();
            if (m_SayRandom != null) StopCoroutine(m_SayRandom);
            string[] l_Messages = {"Dialog:S4Laura:LauraMessage27", "Dialog:S4Laura:LauraMessage28",
            "Dialog:S4Laura:LauraMessage29", "Dialog:S4Laura:LauraMessage30"};
            Message("Dialog:S4Laura:LauraMessage26", Emotion.Concern);

            yield return YieldContainer.Get(m_LifeTime * 2f);

            while (true)
            {
                Message(l_Messages[UnityEngine.Random.Range(0, l_Messages.Length)], Emotion.Sadness);
                yield return YieldContainer.Get(10f);
            }
        }

        /// <summary>
        /// Does not stop other sequences. The turrets are told to activate one m_LifeTime after the
        /// warning line, so the player hears it first.
        /// </summary>
        private void TurretTrigger_OnTriggetEnterEvent()
        {
            StartCoroutine(TurretActivating());
        }

        IEnumerator TurretActivating()
        {
            Message("Dialog:S4Laura:LauraMessage25", Emotion.Concern);
            yield return YieldContainer.Get(m_LifeTime);
            ActivateTurretsEvent();
        }

        /// <summary>
        /// Raised by LauraTrigger on the player's entry. State is set to Broken without Perform,
        /// and then the second monolog plays.
        /// </summary>
        void TriggerEmeregencyState_EnterEvent()
        {
            EmeregencyStateEvent();
            State = TerminalState.Broken;
            StartCoroutine(SecondMonolog());
        }


        #endregion
        #region Monologs
        #region Terminal
        /// <summary>
        /// m_Flag makes the base activation, the wake-up and the popup change happen only the first
        /// time.
        /// </summary>
        protected override void ActivateActive()
        {
            if (!m_Flag)
            {
                base.ActivateActive();
                m_Flag = true;
                StartCoroutine(LauraWakeUp());
                m_ShowPopup = false;
            }
        }

        public override void ActivateNonActive()
        {
            TextBubbles(new string[] { "Simple:3Dots" });
        }
        #endregion
        #region Monologs
        /// <summary>
        /// The half-second delay comes before both the monolog and the player's spoken reaction.
        /// </summary>
        IEnumerator LauraWakeUp()
        {
            yield return YieldContainer.Get(0.5f);
            StartCoroutine(FirstMonolog());
            MindSystem.Speech("S4LauraActivation", m_Player, true);
        }

        #region FirstMonolog
        /// <summary>
        /// Eight lines, each shown for m_LifeTime, so the whole sequence takes 8 × m_LifeTime. The
        /// bunker door and its terminal break as the third line appears. The bedroom, warehouse,
        /// recreation and hallway doors go to Error in that order, each after the line before it
        /// finishes.
        /// </summary>
        IEnumerator FirstMonolog()
        {
            Message("Dialog:S4Laura:LauraMessage1", Emotion.Happiness);
            yield return YieldContainer.Get(m_LifeTime);

            Message("Dialog:S4Laura:LauraMessage2", Emotion.Concern);
            yield return YieldContainer.Get(m_LifeTime);

            Message("Dialog:S4Laura:LauraMessage3", Emotion.Concern);
            m_BunkerDoorTerminal.State = TerminalState.Broken;
            m_BunkerDoorTerminal.Perform(true);
            m_Bunker.State = TerminalState.Broken;
            m_Bunker.Perform(true);
            yield return YieldContainer.Get(m_LifeTime);

            Message("Dialog:S4Laura:LauraMessage4", Emotion.Pleasure);
            yield return YieldContainer.Get(m_LifeTime);

            Message("Dialog:S4Laura:LauraMessage5", Emotion.Pleasure);
            yield return YieldContainer.Get(m_LifeTime);
            m_Bedroom.State = TerminalState.Error;
            m_Bedroom.Perform(true);

            Message("Dialog:S4Laura:LauraMessage6", Emotion.Happiness);
            yield return YieldContainer.Get(m_LifeTime);
            m_Warehouse.State = TerminalState.Error;
            m_Warehouse.Perform(true);

            Message("Dialog:S4Laura:LauraMessage7", Emotion.Concern);
            yield return YieldContainer.Get(m_LifeTime);
            m_Recreation.State = TerminalState.Error;
            m_Recreation.Perform(true);

            Message("Dialog:S4Laura:LauraMessage8", Emotion.Concern);
            yield return YieldContainer.Get(m_LifeTime);
            m_Hallway.State = TerminalState.Error;
            m_Hallway.Perform(true);

            // Reports the terminal click to the quest system only after the whole monolog, then
            // leaves this terminal NonActive.
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.MouseAction, "S4LauraTerminalClick");
            State = TerminalState.NonActive;
        }
        #endregion

        #region SecondMonolog
        /// <summary>
        /// Two sad lines of m_LifeTime each, then a random loop stored in m_SayRandom so
        /// EmptyTurret can stop it.
        /// </summary>
        IEnumerator SecondMonolog()
        {
            Message("Dialog:S4Laura:LauraMessage9", Emotion.Sadness);
            yield return YieldContainer.Get(m_LifeTime);

            Message("Dialog:S4Laura:LauraMessage10", Emotion.Sadness);
            yield return YieldContainer.Get(m_LifeTime);
            StartCoroutine(m_SayRandom = SayRandom());
        }
        #endregion
        #endregion
        #endregion

        #region EmotionsTexture
        /// <summary>
        /// The emotion is stored even when the material is missing, so m_Emotion can differ from
        /// what is on screen.
        /// </summary>
        private void SetEmotion(Emotion p_Emotion)
        {
            m_Emotion = p_Emotion;
            if (m_EmotionsMaterial != null)
            {
                switch (p_Emotion)
                {
                    case Emotion.Concern:
                        m_EmotionsMaterial.mainTexture = m_EmotionConcern;
                        m_Sound.Play(m_SoundIDLauraConcern, 10.0f, true);
                        break;

                    case Emotion.Happiness:
                        m_EmotionsMaterial.mainTexture = m_EmotionHappiness;
                        m_Sound.Play(m_SoundIDLauraHappiness, 10.0f, true);
                        break;

                    case Emotion.Sadness:
                        m_EmotionsMaterial.mainTexture = m_EmotionSadness;
                        m_Sound.Play(m_SoundIDLauraSadness, 10.0f, true);
                        break;

                    case Emotion.Pleasure:
                        m_EmotionsMaterial.mainTexture = m_EmotionPleasure;
                        m_Sound.Play(m_SoundIDLauraPleasure, 10.0f, true);
                        break;

                    case Emotion.NoEmotion:
                        m_EmotionsMaterial.mainTexture = m_NoEmoji;
                        break;
                }
            }
            else
            {
                Debug.LogError("CANNOT FIND EMOJI-MATERIAL IN LAURA");
            }
        }
        #endregion

        #region Message
        /// <summary>
        /// Subtitles last m_LifeTime, the same time every sequence waits between lines, so each
        /// subtitle ends as the next one appears.
        /// </summary>
        void Message(string p_ID, Emotion p_Emotion)
        {
            SetEmotion(p_Emotion);
            if (subArea.showSubtitles)
            {
                GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles("Dialog:S4Laura:Laura".T(), p_ID.T(), m_LifeTime);
            }
            TextBubbles(new string[] { p_ID });
            // NoEmotion falls through every case, so lines said with it raise no LauraSayEvent.
            switch (p_Emotion)
            {
                case Emotion.Concern:
                    if (LauraSayEvent != null)
                    {
                        LauraSayEvent(p_ID, m_SoundIDLauraConcern);
                    }
                    break;

                case Emotion.Happiness:
                    if (LauraSayEvent != null)
                    {
                        LauraSayEvent(p_ID, m_SoundIDLauraHappiness);
                    }
                    break;
                case Emotion.Sadness:
                    if (LauraSayEvent != null)
                    {
                        LauraSayEvent(p_ID, m_SoundIDLauraSadness);
                    }
                    break;
                case Emotion.Pleasure:
                    if (LauraSayEvent != null)
                    {
                        LauraSayEvent(p_ID, m_SoundIDLauraPleasure);
                    }
                    break;
            }
        }
        #endregion
    }
}
