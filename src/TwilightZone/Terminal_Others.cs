/*
 * Terminals for a lab entrance, a military town and its power stations, plus the electro
 * generators and sentinel trigger of the Hydra 3 area. Hydra 3 terminals switch their generators
 * on and enable a sentinel trigger. A sentinel creature entering a sentinel trigger is hurt, and
 * each listed generator is put in NonActive, which winds its electricity down, plays an explosion
 * and leaves it Broken. Power station terminals advance through three quest tasks, and the vapor
 * gate polls until the last one is complete before it can open its two gates.
 */
using System.Collections;
using UnityEngine;

namespace TwilightZone
{
    public class DoorLabTerminal : Terminal
    {
        /// <summary>
        /// Every path returns false. The lab is closed when the saved game is completed or the
        /// TwilightZone quest is done; otherwise the player is stored and the entrance window
        /// receives this terminal.
        /// </summary>
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            base.ActivateActive();
            if (Save.current != null && Save.current.gameCompleted)
            {
                TextBubbles("Dialog:M3ComplexEntrance:LabIsClosed_popup");
                return false;
            }
            if (QuestSystem.GetInstance().IsQuestCompleted("TwilightZone"))
            {
                TextBubbles("Dialog:M3ComplexEntrance:LabIsClosed_popup");
                return false;
            }
            m_Player = sender;
            GUICanvasSoul.Instance.InstComplexEntrance(this);
            return false;
        }

        public void Teleport()
        {
            // Uses the player stored by Use, so Use must have run first.
            StartCoroutine(Teleporting(m_Player));
        }

        private IEnumerator Teleporting(Player player)
        {
            // Fades to black, moves the player to a fixed world point, resets the camera, then
            // asks the interface to fade back.
            yield return Fading(1f);
            player.transform.position = new Vector3(2320f, 5.5f, 2062f);
            CameraMovement.instance.ResetPosition();
            GUICanvasSoul.Instance.Fade(0f);
            yield break;
        }

        private IEnumerator Fading(float targetAlpha)
        {
            Color c = GUICanvasSoul.Instance.blackScreen.color;
            while (c.a != targetAlpha)
            {
                // Alpha moves by 2 per second, so a full fade from 0 to 1 takes about half a
                // second; MoveTowards lands exactly on the target, which lets the equality test
                // end the loop.
                c.a = Mathf.MoveTowards(c.a, targetAlpha, Time.deltaTime * 2f);
                GUICanvasSoul.Instance.blackScreen.color = c;
                yield return YieldContainer.FixedUpdate;
            }
            yield break;
        }
    }
}
public class ElectroGeneratorTerminal : Terminal
{
    public override void ActivateBroken()
    {
        // Swaps in the broken mesh and resets rotation and scale to fixed values.
        GetComponent<MeshFilter>().mesh = brokenmesh;
        transform.rotation = Quaternion.Euler(-90f, 0f, -180f);
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    protected override void ActivateActive()
    {
        electricity.gameObject.SetActive(true);
        m_Sound.Loop("GeneratorSmallWork", 25f);
    }

    public override void ActivateNonActive()
    {
        StartCoroutine(TurnOffElectricity());
    }

    private IEnumerator TurnOffElectricity()
    {
        m_Sound.Stop();
        m_Sound.Loop("molniya", 10f);
        // t climbs by deltaTime/4, so the noise strength falls linearly from 20 to 0 over roughly
        // four seconds; after about two seconds it is near 10.
        for (float t = 0f; t < 1f; t += Time.deltaTime / 4f)
        {
            ParticleSystem.NoiseModule noise = electricity.noise;
            noise.strength = (20f - t * 20f);
            yield return new WaitForEndOfFrame();
        }
        // After the noise fades, emission stops and the particles are hidden; a second later the
        // sound and explosion play before the state becomes Broken.
        ParticleSystem.EmissionModule emission = electricity.emission;
        emission.rateOverTime = (0f);
        yield return new WaitForEndOfFrame();
        electricity.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        m_Sound.Stop();
        m_Sound.Play("TowerFallOnSentinel", 25f);
        explosion.Play();
        State = TerminalState.Broken;
        Perform();
        yield break;
    }
    public Mesh brokenmesh;
    public ParticleSystem electricity;
    public ParticleSystem explosion;
}

namespace TwilightZone
{
    public class Hydra3Terminal : Terminal
    {
        protected override void ActivateActive()
        {
            // Reveals a map radius of 3 around the terminal, then hands Error to Perform.
            OpenMap(3);
            State = TerminalState.Error;
            Perform();
        }

        public override void ActivateNonActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3ComplexEntrance:Hydra3Online");
        }

        public override void ActivateError()
        {
            // Sets each linked generator Active and performs it, enables the sentinel trigger,
            // then settles this terminal in NonActive.
            foreach (ElectroGeneratorTerminal terminal in generators)
            {
                terminal.State = TerminalState.Active;
                terminal.Perform();
            }
            sentinelTrigger.gameObject.SetActive(true);
            State = TerminalState.NonActive;
            Perform();
        }

        /// <summary>
        /// Opens tiles the same way as elsewhere: the tile index comes from this position, the
        /// radius is opened locally and, in multiplayer, recorded on WorldBridge.
        /// </summary>
        private void OpenMap(int p_Radius)
        {
            Index index = Tile.GetIndex(transform.position);
            WildMap.MapController.GetInstance().OpenTilesByRadius(index, p_Radius);
            if (MultiplayerManager.instance)
            {
                WorldBridge.instance.AddRadiostationOpened(index, p_Radius);
            }
        }

        [Header("This")]
        public BoxCollider sentinelTrigger;
        public ElectroGeneratorTerminal[] generators;
    }
}
namespace TwilightZone
{
    public class Hydra3Terminal2 : Terminal
    {
        protected override void ActivateActive()
        {
            // Works like Hydra3Terminal but reveals no map tiles.
            State = TerminalState.Error;
            Perform();
        }
        public override void ActivateNonActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3MilitaryTown:Powerstation_text");
        }
        public override void ActivateError()
        {
            foreach (ElectroGeneratorTerminal terminal in electricity)
            {
                terminal.State = TerminalState.Active;
                terminal.Perform();
            }
            sentinelTrigger.gameObject.SetActive(true);
            State = TerminalState.NonActive;
            Perform();
        }

        [Header("This")]
        public BoxCollider sentinelTrigger;
        public ElectroGeneratorTerminal[] electricity;
    }
}
namespace TwilightZone
{
    public class MilitaryTownGates : Terminal
    {
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            // The base Active behaviour runs on every use. The gate opens only when key card B is
            // held; otherwise a bubble asks for the card. Use returns true either way.
            base.ActivateActive();
            if (QuestSystem.GetInstance().CheckQuestItem("KeyCardVapor3B"))
            {
                Perform();
            }
            else
            {
                TextBubbles("Dialog:M3MilitaryTown:GateTerminal_InsertCart");
            }
            return true;
        }

        protected override void ActivateActive()
        {
            // Reports the quest event, opens the gate by putting the door in Error, then settles
            // in NonActive.
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "M3MilitaryTown", false, false);
            gate.State = TerminalState.Error;
            gate.Perform();
            State = TerminalState.NonActive;
            Perform();
        }

        public override void ActivateNonActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3MilitaryTown:GateTerminal_GateOpened");
        }

        [Header("This terminal")]
        public Door gate;
    }
}
namespace TwilightZone
{
    public class MilitaryTownPC : Terminal
    {
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            // The quest item window is shown on every use, before Perform decides what happens.
            m_Player = sender;
            base.ActivateActive();
            TextQuestItemWindow("Dialog:M3MilitaryTown:PC1_text", itemPic);
            return Perform();
        }
        protected override void ActivateActive()
        {
            base.ActivateActive();
            // keyCardGiven limits this terminal to handing out key card B once per instance.
            if (keyCardGiven)
            {
                return;
            }
            keyCardGiven = true;
            QuestSystem.GetInstance().AddQuestItem(new Item("KeyCardVapor3B", 1));
        }
        [Header("this terminal")]
        public Sprite itemPic;
        private bool keyCardGiven;
    }
}
namespace TwilightZone
{
    public class PowerStationTerminal : Terminal
    {
        protected override void ActivateActive()
        {
            // Finds the first of tasks M3Purpose4 to M3Purpose6 not yet completed and reports the
            // matching power station event. For example, with 4 done and 5 open, i is 5, so
            // M3FindPowerstation2 fires and the M3OneMorePS thought plays. The break limits each
            // activation to one task; with all three done nothing happens and the state is left as
            // it is.
            for (int i = 4; i <= 6; i++)
            {
                if (!QuestSystem.GetInstance().IsTaskCompleted("TwilightZone", "M3Purpose" + i))
                {
                    QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "M3FindPowerstation" + (i-3), false, false);
                    State = TerminalState.NonActive;
                    Perform();
                    switch (i)
                    {
                        case 4:
                            MindSystem.Think("M3FirstPS", m_Player);
                            break;
                        case 5:
                            MindSystem.Think("M3OneMorePS", m_Player);
                            break;
                        case 6:
                            MindSystem.Think("M3AllPS", m_Player);
                            break;
                    }
                    break;
                }
            }
        }
        public override void ActivateNonActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3MilitaryTown:Powerstation_text");
            // The text shows on every call, but the steam, sparks, generator loop and light
            // flicker start only once.
            if (powerStarted)
            {
                return;
            }
            powerStarted = true;
            foreach (ParticleSystem particle in steam)
            {
                particle.Play();
            }
            foreach (ParticleSystem particle in sparks)
            {
                particle.Play();
                m_Sound.Play(particle.gameObject, "electric1.5");
            }
            m_Sound.Loop(soundSource, "GeneratorSmallWork", 25f);
            foreach (var light in lights)
            {
                StartCoroutine(Light(light));
            }
        }
        IEnumerator Light(Light light)
        {
            light.enabled = true;
            var maxIntensity = light.intensity;
            // Raises the light by 0.15 every 0.1 seconds up to its configured intensity. Midway
            // through each step it goes dark when Random.Range(1, 100), which returns 1 to 99,
            // gives 50 or more, which is 50 of the 99 values.
            for (float i = 0; i <= maxIntensity; i += 0.15f)
            {
                light.intensity = i;
                yield return YieldContainer.Get(0.05f);
                if (Random.Range(1, 100) >= 50) light.intensity = 0;
                yield return YieldContainer.Get(0.05f);
                light.intensity = i;
            }
        }
        [Header("This")]
        public ParticleSystem[] steam;
        public ParticleSystem[] sparks;
        public GameObject soundSource;
        public Light[] lights;
        private bool powerStarted;
    }
}
public class SentinelTrigger : Terminal
{
    private void OnTriggerEnter(Collider collider)
    {
        // Only colliders carrying a SentinelCreature react.
        if ((bool)collider && collider.GetComponent<SentinelCreature>() != null)
        {
            var sentinel = collider.GetComponent<SentinelCreature>();
            sentinel.SentinelPain();
            foreach (ElectroGeneratorTerminal terminal in generators)
            {
                // Each generator goes NonActive, which starts its wind-down and explosion.
                terminal.State = TerminalState.NonActive;
                terminal.Perform();
            }
            State = TerminalState.Active;
            Perform();
        }
    }

    protected override void ActivateActive()
    {
        // Disabling the object stops further triggers until it is enabled again.
        gameObject.SetActive(false);
    }

    public ElectroGeneratorTerminal[] generators;
}
namespace TwilightZone
{
    public class VaporGateTerminal : Terminal
    {
        private void OnEnable()
        {
            // Polling restarts on each enable; OnDisable stops it along with any running light
            // coroutines.
            StartCoroutine(CheckState());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private IEnumerator CheckState()
        {
            // Checks once a second while the terminal is Off. When M3Purpose6 is completed, the
            // terminal becomes Active and its lights come on, guarded by the same flag
            // ActivateNonActive uses so they start only once.
            while (State == TerminalState.Off)
            {
                if (QuestSystem.GetInstance().IsTaskCompleted("TwilightZone", "M3Purpose6"))
                {
                    State = TerminalState.Active;
                    if (!anaflag)
                    {
                        anaflag = true;
                        foreach (var light in lights)
                        {
                            StartCoroutine(LightOn(light));
                        }
                    }
                    break;
                }
                yield return YieldContainer.Get(1f);
            }
            yield return null;

        }
        protected override void ActivateActive()
        {
            // Opens both gates by putting them in Error, then settles in NonActive.
            gate1.State = TerminalState.Error;
            gate1.Perform();
            gate2.State = TerminalState.Error;
            gate2.Perform();
            State = TerminalState.NonActive;
            Perform();
        }
        public override void ActivateNonActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:M3MilitaryTown:GateTerminal_GateOpened");
            if (anaflag)
            {
                return;
            }
            anaflag = true;
            foreach (var light in lights)
            {
                StartCoroutine(LightOn(light));
            }
        }
        private IEnumerator LightOn(Light light)
        {
            light.enabled = true;
            var maxIntensity = light.intensity;
            light.intensity = 0;
            // Rises by 0.15 every 0.1 seconds and is blanked for the second half of a step on 90
            // of 99 rolls, so the lights mostly flicker off; once past the maximum, it is set back
            // exactly to it.
            while (light.intensity <= maxIntensity)
            {
                light.intensity += 0.15f;
                var lastIntensity = light.intensity;
                yield return YieldContainer.Get(0.05f);
                if (Random.Range(1, 100) <= 90) light.intensity = 0;
                yield return YieldContainer.Get(0.05f);
                light.intensity = lastIntensity;
            }
            light.intensity = maxIntensity;
        }
        [Header("This")]
        public Door gate1;
        public Door gate2;
        public Light[] lights;
        private bool anaflag;
    }
}
