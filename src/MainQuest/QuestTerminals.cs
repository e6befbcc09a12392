/*
 * Quest terminals around the radio stations and the bridge gate. The Harrington terminal hands out
 * a key card and reveals a map radius of 4. The Hydra terminal needs a generator item to power up
 * and then, with that key card, reveals radius 5. The gate terminal opens its door only after the
 * Hydra radio station task is completed. All of them report progress through NotifyEvent and
 * change state by assigning State and calling Perform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WildMap;

namespace MainQuest
{
    public class HarringtonRadiostationTerminal : Terminal
    {
        public override void Start()
        {
            base.Start();
            // Both mind triggers stay hidden until Action enables them on activation.
            m_MindTrigger.SetActive(false);
            m_MindTriggerExitFromRoom.SetActive(false);
        }

        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            m_Player = sender;
            // The message window shows on every use; the key card is added only while the terminal
            // is still Active, before Perform advances it.
            TextQuestItemWindow("Dialog:M5Harrington:Msg3", m_KeyCardPic);
            if (State == TerminalState.Active)
            {
                QuestSystem.GetInstance().AddQuestItem(new Item("KeyCardVapor3C", 1));
            }
            return Perform();
        }
        
        protected override void ActivateActive()
        {
            base.ActivateActive();
            Action();
            TextBubbles("Dialog:M5Harrington:Msg3");
            "Interface:RadiostationActivation".T().ToChat();
            State = TerminalState.NonActive;
            Perform();
            OpenMap(4);
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "RadioStationIsActivated", false, false);
        }
        public override void ActivateNonActive()
        {
            // The first call only sets the flag and returns silently; every later call runs the
            // base behaviour and shows m_NonActive.
            if (!ANAflag)
            {
                ANAflag = true;
                return;
            }
            base.ActivateNonActive();
            TextBubbles(m_NonActive);
        }

        private void Action()
        {
            // Besides setting the popup text, switches on both mind triggers that Start turned
            // off.
            m_Flag = true;
            m_Popup = "Terminal:ActivateRadiostation";
            m_MindTrigger.SetActive(true);
            m_MindTriggerExitFromRoom.SetActive(true);
        }

        private void OpenMap(int p_Radius)
        {
            // Converts the world position to a tile index and opens tiles around it; when a
            // multiplayer manager is present, the same index and radius also go to WorldBridge.
            Index index = Tile.GetIndex(base.transform.position);
            MapController.GetInstance().OpenTilesByRadius(index, p_Radius);
            if (MultiplayerManager.instance)
            {
                WorldBridge.instance.AddRadiostationOpened(index, p_Radius);
            }
        }

        [Header("This terminal")] private bool m_Flag;
        public Sprite m_KeyCardPic;
        public GameObject m_MindTrigger;
        public GameObject m_MindTriggerExitFromRoom;
        private bool ANAflag;
    }
}
namespace MainQuest
{
    public class TerminalGate : Terminal
    {
        protected override void ActivateActive()
        {
            // Fires the bridge event, then sets both the door and this terminal to Error. Only the
            // door is performed here, and ActivateError reuses m_Active for repeated uses.
            base.ActivateActive();
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "BridgeGatesOpened", false, false);
            m_Door.State = TerminalState.Error;
            State = TerminalState.Error;
            m_Door.Perform();
            TextBubbles(m_Active);
        }
        public override void ActivateError()
        {
            m_Sound.Play("TerminalAction", 10f);
            TextBubbles(m_Active);
        }
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            // While the Hydra radio station task is incomplete, the terminal stays NonActive and
            // shows its message. Once the task is done, the state flips to Active and
            // ActivateActive is called directly instead of through Perform.
            if (!QuestSystem.GetInstance().IsTaskCompleted("IRIS816Flight", "ActivateTheHydraRadioStation"))
            {
                TextBubbles(m_NonActive);
                return;
            }
            State = TerminalState.Active;
            ActivateActive();
        }
        [Header("This terminal")]
        public Door m_Door;
    }
}
namespace MainQuest
{
    public class TerminalHydra : Terminal
    {
        public override void Start()
        {
            // Starts dark, with the slot hidden, lights and generator audio disabled and particles
            // paused, until a generator is inserted.
            base.Start();
            m_GeneratorSlot.SetActive(false);
            foreach (Light light in m_Lights)
            {
                light.enabled = false;
            }
            foreach (AudioSource audioSource in m_AudioSourceGenerators)
            {
                audioSource.enabled = false;
            }
            foreach (ParticleSystem particleSystem in m_Particles)
            {
                particleSystem.Pause();
            }
        }
        protected override void ActivateActive()
        {
            base.ActivateActive();
            // With the key card, the first activation sends the quest event, reveals radius 5 and
            // triggers the thought; later ones only repeat Msg1_2. Without the card, Msg1_1 is
            // shown and nothing is recorded.
            if (QuestSystem.GetInstance().CheckQuestItem("KeyCardVapor3C"))
            {
                if (!m_Activated)
                {
                    m_Activated = true;
                    QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "HydraRadioStationIsActivated", false, false);
                    TextBubbles("Dialog:M7Hydra:Msg1_2");
                    OpenMap(5);
                    "Interface:RadiostationActivation".T().ToChat();
                    MindSystem.Think("M2HydraActivated", m_Player);
                    return;
                }
                TextBubbles("Dialog:M7Hydra:Msg1_2");
                return;
            }
            else
            {
                TextBubbles("Dialog:M7Hydra:Msg1_1");
            }
        }
        public override void ActivateNonActive()
        {
            // A consumed generator clears m_WithItem and powers the station through SetGenerator,
            // which sets Active, and then the terminal performs.
            if (TerminalUtility.ConsumeGenerator())
            {
                m_WithItem = false;
                SetGenerator();
                Perform();
                return;
            }
            base.ActivateNonActive();
            TextBubbles("Terminal:RequiresGenerator");
        }
        public override bool Use(Player sender)
        {
            // Unlike the other terminals, Use has no CanBeUsedBy check and always returns true.
            m_Player = sender;
            Perform();
            return true;
        }
        private IEnumerator HydraOn()
        {
            foreach (Light light in m_Lights)
            {
                // Passes the light's configured intensity as the target before LightOn zeroes it.
                StartCoroutine(LightOn(light, light.intensity, 0.1f, 0.1f));
            }
            foreach (StreetLamp streetLamp in m_StreetLamps)
            {
                streetLamp.LightOn();
            }
            StartCoroutine(MiniGeneratorStart());
            foreach (ParticleSystem particleSystem in m_Particles)
            {
                particleSystem.Play();
                // Each particle system gets a child object named after it, so the electric sound
                // plays at its position.
                GameObject gameObject = new GameObject("Audio " + particleSystem.name);
                gameObject.transform.SetParent(particleSystem.transform);
                gameObject.transform.position = particleSystem.transform.position;
                m_Sound.Play(gameObject, "electric1.5");
            }
            // Generator audio sources start two seconds after the lights and particles.
            yield return YieldContainer.Get(2f);
            foreach (AudioSource audioSource in m_AudioSourceGenerators)
            {
                audioSource.enabled = true;
                audioSource.Play();
            }
            yield break;
        }

        private void SetGenerator()
        {
            m_GeneratorSlot.SetActive(true);
            State = TerminalState.Active;
            m_Flag = true;
            StartCoroutine(HydraOn());
        }

        private void OpenMap(int p_Radius)
        {
            Index index = Tile.GetIndex(base.transform.position);
            MapController.GetInstance().OpenTilesByRadius(index, p_Radius);
            if (MultiplayerManager.instance)
            {
                WorldBridge.instance.AddRadiostationOpened(index, p_Radius);
            }
        }
        public IEnumerator MiniGeneratorStart()
        {
            m_Sound.Play("GeneratorOn", 25f);
            yield return YieldContainer.Get(2f);
            m_Sound.Loop("GeneratorSmallWork", 25f);
            yield break;
        }

        private IEnumerator LightOn(Light p_Light, float p_Intensity, float p_Delta, float p_Time = 0.1f)
        {
            // Steps up from 0 by p_Delta every p_Time and stops at the last step not above the
            // target. For a target of 0.25 and a delta of 0.1, the light ends at 0.2, not 0.25.
            p_Light.intensity = 0f;
            p_Light.enabled = true;
            float num;
            for (float i = 0f; i <= p_Intensity; i = num)
            {
                p_Light.intensity = i;
                yield return YieldContainer.Get(p_Time);
                num = i + p_Delta;
            }
            yield break;
        }
        [Header("This Terminal")]
        public Light[] m_Lights;
        public StreetLamp[] m_StreetLamps;
        public AudioSource[] m_AudioSourceGenerators;
        public ParticleSystem[] m_Particles;
        public GameObject m_GeneratorSlot;
        private bool m_Activated;
        private bool m_Flag;
        private bool m_Generator;
        private bool m_KeyCard;
    }
}
