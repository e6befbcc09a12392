/*
 * Radio-station terminal that reveals nearby map tiles once a Generator quest item is consumed.
 * Start turns off any tower lights and hides the generator slot. A NonActive activation consumes
 * the generator, sets the state to Active, opens map tiles within m_RadiusToOpen, posts a chat
 * line and performs again. The first Active activation, tracked by m_Flag, shows the slot, starts
 * the generator sounds, flickers the lights on, performs m_Behaviours and lights the street lamps.
 * Later Active activations only play the base effect and show m_WithGeneratorStringID.
 */
using System.Collections;
using UnityEngine;
using WildMap;

public class TerminalMapOpener : Terminal
{
    private bool m_Flag;
    [Header("This Terminal")]
    private int m_RadiusToOpen = 4;
    private string[] m_WithoutGeneratorStringID = new string[]  { "Terminal:RequiresGenerator" };
    private string[] m_WithGeneratorStringID = new string[]  { "Terminal:GeneratorWorking" };
    public UsableBehaviors[] m_Behaviours;
    public Light[] m_RadiotowerLights;
	public GameObject m_GeneratorSlot;
    public StreetLamp[] m_StreetLamps;   

    public override void Start()
    {
        base.Start();
        // Starts NonActive so the first use asks for a generator, unless Loaded restored Active.
        if (this.State != TerminalState.Active)
            this.State = TerminalState.NonActive;
        if (this.m_RadiotowerLights != null)
        {
            Light[] radiotowerLights = this.m_RadiotowerLights;
            for (int i = 0; i < radiotowerLights.Length; i++)
            {
                Light light = radiotowerLights[i];
                light.enabled = false;
            }
        }
		this.m_GeneratorSlot.SetActive(false);
    }

    public override void ActivateNonActive()
    {
        m_Sound.Play("TerminalAction", 10f, true);
        // Without a generator the state stays NonActive, so the next use asks again.
        if (TerminalUtility.ConsumeGenerator())
        {
            this.State = TerminalState.Active;
            MainAnalytic.RadiostationActivated();
            this.OpenMap(this.m_RadiusToOpen);
			"Interface:RadiostationActivation".T().ToChat();
			this.m_WithItem = true;
			this.Perform(true);
        }
        else
        {
            this.TextBubbles(this.m_WithoutGeneratorStringID);
        }
    }

    protected override void ActivateActive()
    {
        // m_Flag is only ever set, never cleared, so the start-up effects run once per instance.
        if (!this.m_Flag)
        {
            this.m_WithItem = false;
            this.m_Flag = true;
			this.m_GeneratorSlot.SetActive(true);
			this.StartCoroutine(this.MiniGeneratorStart());
            m_Sound.Play("RadiostationNotify", 20f, true);
            Light[] radiotowerLights = this.m_RadiotowerLights;
            for (int i = 0; i < radiotowerLights.Length; i++)
            {
                Light light = radiotowerLights[i];
                this.StartCoroutine(this.LightOn(light, light.intensity));
            }
            UsableBehaviors[] behaviours = this.m_Behaviours;
            for (int j = 0; j < behaviours.Length; j++)
            {
                UsableBehaviors usableBehaviors = behaviours[j];
                usableBehaviors.Perform();
            }

            foreach(StreetLamp lamp in m_StreetLamps)
            {
                lamp.LightOn();
            }
        }
        else
        {
            base.ActivateActive();
            this.TextBubbles(this.m_WithGeneratorStringID);
        }            
    }    

    private void OpenMap(int p_Radius)
    {
        // Tiles open around the tile index holding this terminal. In multiplayer, the same index
        // and radius also go to WorldBridge.
        Index index = Tile.GetIndex(transform.position);
        Singleton<MapController>.GetInstance().OpenTilesByRadius(index, p_Radius);
        if (MultiplayerManager.instance)
        {
            WorldBridge.instance.AddRadiostationOpened(index, p_Radius);
        }
    }

	public IEnumerator MiniGeneratorStart()
	{
        this.m_Sound.Play("GeneratorOn", 25f, true);
        // After two seconds the start-up sound gives way to a looping work sound.
        yield return YieldContainer.Get(2f);
        this.m_Sound.Loop("GeneratorSmallWork", 25f);
	}

    private IEnumerator LightOn(Light light, float intensity)
    {        
        light.enabled = true;
        // Each 0.15 step lasts 0.1 s. For example, an intensity of 1 ends at 0.9, because the next
        // step, 1.05, passes the limit.
        for (float step = 0.0f; step <= intensity; step += 0.15f)
        {
            light.intensity = step;
            yield return YieldContainer.Get(0.05f);
            // Range(1, 100) returns 1 to 99, so 50 of the 99 values make the light dark for the
            // second half of the step.
            if (Random.Range(1, 100) >= 50)
            {
                light.intensity = 0f;
            }
            yield return YieldContainer.Get(0.05f);
            light.intensity = step;
        }
    }   
}
