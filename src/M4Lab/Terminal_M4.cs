/*
 * Three lab terminals drive a teleport sequence. The generator terminal consumes a floppy disk and
 * the crystal terminal consumes a portal crystal; each then flags its part on the teleport status
 * display. The chamber terminal assembles players, and its ActivateActive moves the stored player
 * to the destination, closes both gates, starts the alarm and spawns mutants, either locally or
 * through the world sync in multiplayer. Each terminal advances itself by setting State and then
 * calling Perform, so the order of those two steps matters.
 */
using System.Collections;
using UnityEngine;

namespace M4Lab
{
    public class ChamberRoomTerminal : Terminal
    {
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            if (State == TerminalState.NonActive)
            {
                Perform();
                // Every path returns false, including this one, where an inactive chamber only
                // reports through Perform.
                return false;
            }
            // Stored for ActivateActive, which moves this player.
            m_Player = sender;
            WorldSync.AssemblePlayer(true);
            base.ActivateActive();
            GUICanvasSoul.Instance.InstAssembleWindowTeleport(this);
            return false;
        }

        protected override void ActivateActive()
        {
            if (m_Player)
            {
                // The integer Random.Range excludes its upper bound, so each offset is -2, -1, 0
                // or 1 metres around dest.
                m_Player.transform.position = dest.position + new Vector3(Random.Range(-2, 2), 0f, Random.Range(-2, 2));
            }
            GUICanvasSoul.Instance.GameInterface.TeleportState.SetInvisible(false);
            gate1.State = TerminalState.Error;
            gate1.Perform();
            gate2.State = TerminalState.Error;
            gate2.Perform();
            m_Sound.Loop(signalingSource, "signaling", 50f);

            // In multiplayer the spawn is handed to the local player as a callback and triggered
            // through WorldSync; in single player the two spawners fire here.
            if (MultiplayerManager.instance)
            {
                Player.local.zombieSpawn = ZombieSpawn;
                WorldSync.SetZombieSpawner();
            }
            else
            {
                Player.local.zombieSpawner = true;
                spawner1.Spawn();
                spawner2.Spawn();
            }

            State = TerminalState.NonActive;
            Perform();
        }
        void ZombieSpawn()
        {
            spawner1.Spawn();
            spawner2.Spawn();
        }
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            TextBubbles("Dialog:S8DarkMatter:TerminalError");
        }

        public void Beep()
        {
            StartCoroutine(Beeping());
        }

        private IEnumerator Beeping()
        {
            // Ten red-white cycles of half a second each give about ten seconds of beeping.
            for (int i = 1; i <= 10; i++)
            {
                m_Sound.Play(audioSource, "minibeep", 20f);
                lampRend.materials[0].SetColor("_EmissionColor", Color.red);
                lampLight.color = Color.red;
                yield return YieldContainer.Get(0.5f);
                lampRend.materials[0].SetColor("_EmissionColor", Color.white);
                lampLight.color = Color.white;
                yield return YieldContainer.Get(0.5f);
            }
            yield return null;
            yield break;
        }

        [Header("This")]
        public Transform dest;
        public bool isReady;
        public GameObject audioSource;
        public GameObject signalingSource;
        public Door gate1;
        public Door gate2;
        public Renderer lampRend;
        public Light lampLight;
        public MutantSpawner spawner1;
        public MutantSpawner spawner2;
    }
}
namespace M4Lab
{
    public class CrystalTerminal : Terminal
    {
        protected override void CheckItem()
        {
            // Sets the popup and state from whether the crystal is held. With it, Off or Error
            // becomes Active. Without it, any state except NonActive becomes Error, while a
            // NonActive terminal, which already has its crystal, keeps the add-crystal popup.
            haveCrystal = QuestSystem.GetInstance().CheckQuestItem("PortalCrystalSample");
            if (haveCrystal)
            {
                m_Popup = "Dialog:M3Final:AddPortalCrystal_popup";
                if (State == TerminalState.Off || State == TerminalState.Error)
                {
                    State = TerminalState.Active;
                    return;
                }
            }
            else
            {
                if (State != TerminalState.NonActive)
                {
                    m_Popup = "Dialog:M3Final:CheckPortalCrystals_popup";
                    State = TerminalState.Error;
                    return;
                }
                m_Popup = "Dialog:M3Final:AddPortalCrystal_popup";
            }
        }

        protected override void ActivateActive()
        {
            // The crystal is consumed before moving to NonActive, so the item is taken once per
            // activation.
            QuestSystem.GetInstance().RemoveQuestItem("PortalCrystalSample", true);
            State = TerminalState.NonActive;
            Perform();
        }

        public override void ActivateNonActive()
        {
            // Runs the base Active behaviour rather than the base NonActive one, then shows the
            // placed crystal and its light.
            base.ActivateActive();
            crystal.SetActive(true);
            light.enabled = true;
            TextBubbles("Dialog:M3Final:AddPortalCrystal_text");
            GUICanvasSoul.Instance.GameInterface.TeleportState.SetCrystalQuality(true);
        }

        public override void ActivateError()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3Final:CheckPortalCrystals_text");
        }

        [Header("This")]
        public GameObject crystal;
        public Light light;
        private bool haveCrystal;
    }
}
namespace M4Lab
{
    public class GeneratorTerminal : Terminal
    {
        public override bool Use(Player sender)
        {
            if (CanBeUsedBy(sender))
            {
                // With the disk, Off or Error is promoted to Active before Perform. Without it, a
                // NonActive (already calibrated) terminal just replays Perform and any other state
                // drops to Error. Use returns false on every path.
                if (QuestSystem.GetInstance().CheckQuestItem("Floppydisk"))
                {
                    if (State == TerminalState.Off || State == TerminalState.Error)
                    {
                        State = TerminalState.Active;
                    }
                    Perform();
                }
                else
                {
                    if (State == TerminalState.NonActive)
                    {
                        Perform();
                        return false;
                    }
                    State = TerminalState.Error;
                    Perform();
                }
            }
            return false;
        }

        protected override void ActivateActive()
        {
            // The disk is removed on activation, so later uses without it take the NonActive
            // branch in Use.
            QuestSystem.GetInstance().RemoveQuestItem("Floppydisk", true);
            State = TerminalState.NonActive;
            Perform();
        }

        public override void ActivateNonActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3Final:Calibration_text");
            GUICanvasSoul.Instance.GameInterface.TeleportState.SetGenerators(true);
            // The calibration text and display update repeat on each call, but the looping sound
            // and the white emission start only once.
            if (generatorStarted)
            {
                return;
            }
            generatorStarted = true;
            m_Sound.Loop(audioSource, "GeneratorSmallWork", 10f);
            genEmis.materials[0].SetColor("_EmissionColor", Color.white);
        }

        public override void ActivateError()
        {
            TextBubbles("Dialog:M3Final:CantCalibrate_text");
        }

        [Header("This")]
        public GameObject audioSource;
        public Renderer genEmis;
        private bool generatorStarted;
    }
}
