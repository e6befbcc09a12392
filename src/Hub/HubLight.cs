/*
 * Drives one light through four looks, each tied to a terminal state. Active fades up in the
 * stored normal colour, NonActive fades up in red, Broken fades out, and Error runs an endless red
 * pulse. The light's own colour and intensity are captured on first use and serve as the targets
 * for later fades. Each state's handler runs at most once per component, guarded by its own flag.
 * Broken and Error stop all running coroutines first, so either one ends a fade or pulse in
 * progress.
 */
using System.Collections;
using UnityEngine;

namespace Hub
{
    public class HubLight : Terminal
    {
        public Color normalColor;
        /// <summary>
        /// Target intensity captured by Init; LightOn climbs to it in 0.1 steps.
        /// </summary>
        private float intensity;
        private Light light;
        /// <summary>
        /// Any state may come first, so every entry point checks this before touching light.
        /// </summary>
        private bool isInit;
        private bool activeDone;
        private bool nonActiveDone;
        private bool brokenDone;
        private bool errorDone;
 
        private void Init()
        {
            light = GetComponent<Light>();
            // The light starts off and is lit only by LightOn, which re-enables it.
            light.enabled = false;
            normalColor = light.color;
            intensity = light.intensity;
            isInit = true;
        }
 
        private void OnEnable()
        {
            // Runs Perform on every enable, so the light takes on its current state. The once-only
            // flags stop it from starting again. Nothing is sent: the state is already everyone's.
            Perform(false);
        }
 
        protected override void ActivateActive()
        {
            if (activeDone)
            {
                return;
            }
            // The Done flags only ever flip from false to true, so each handler runs once. AlarmOn
            // and AlarmOff bypass them and are the only way to replay an effect.
            activeDone = !activeDone;
            if (!isInit)
            {
                Init();
            }
            StartCoroutine(LightOn(normalColor));
        }
 
        public override void ActivateNonActive()
        {
            if (nonActiveDone)
            {
                return;
            }
            nonActiveDone = !nonActiveDone;
            StartCoroutine(LightOn(Color.red));
        }
 
        public override void ActivateBroken()
        {
            if (brokenDone)
            {
                return;
            }
            brokenDone = !brokenDone;
            StopAllCoroutines();
            StartCoroutine(LightOff());
        }
 
        public override void ActivateError()
        {
            if (errorDone)
            {
                return;
            }
            errorDone = !errorDone;
            StopAllCoroutines();
            StartCoroutine(IAlarmOn());
        }
 
        private IEnumerator LightOn(Color color)
        {
            if (!isInit)
            {
                Init();
            }
            light.enabled = true;
            light.color = color;
 
            // Climbs from 0 to the stored intensity in 0.1 steps of 0.1 s each. On 91 of 100 rolls
            // the light blinks to 0 for half the step, which gives the flicker. An intensity of 1
            // takes about ten steps, roughly 1 s.
            for (float f = 0; f <= intensity; f += 0.1f)
            {
                light.intensity = f;
                yield return YieldContainer.Get(0.05f);
                if (UnityEngine.Random.Range(0, 100) <= 90)
                {
                    light.intensity = 0f;
                }
                yield return YieldContainer.Get(0.05f);
                light.intensity = f;
            }
            yield return null;
        }       
 
        private IEnumerator LightOff()
        {
            if (!isInit)
            {
                Init();
            }
            // Starts from the light's current intensity, not the stored one, so fading out
            // mid-pulse begins where the light is. Blink odds here are 86 in 100.
            var intensity = light.intensity;
            for (float f = intensity; f >= 0; f -= 0.1f)
            {
                light.intensity = f;
                yield return YieldContainer.Get(0.05f);
                if (UnityEngine.Random.Range(0, 100) <= 85)
                {
                    light.intensity = 0f;
                }
                yield return YieldContainer.Get(0.05f);
                light.intensity = f;
            }
            yield return null;
        }
        
        [ContextMenu("AlarmOn")]
        public void AlarmOn()
        {
            State = TerminalState.Error;
            StartCoroutine(IAlarmOn());
        }
 
        [ContextMenu("AlarmOff")]
        public void AlarmOff()
        {
            // Only sets the state without performing it, so the once-only handlers and their flags
            // are left untouched.
            State = TerminalState.Active;
            StopAllCoroutines();
            StartCoroutine(IAlarmOff());
        }
 
        private IEnumerator IAlarmOn()
        {
            if (!isInit)
            {
                Init();
            }
            // Chained with yield return, so the pulse starts only after a full fade out and a red
            // fade in.
            yield return LightOff();
            yield return LightOn(Color.red);
            var intensity = light.intensity;
            // Ramps down and up forever in 0.1 steps every 0.05 s. It ends only when
            // StopAllCoroutines runs, as in ActivateBroken, ActivateError and AlarmOff.
            while (true)
            {
                for (float f = intensity; f >= 0; f -= 0.1f)
                {
                    light.intensity = f;
                    yield return YieldContainer.Get(0.05f);
                }
                yield return YieldContainer.FixedUpdate;
                for (float f = 0; f <= intensity; f += 0.1f)
                {
                    light.intensity = f;
                    yield return YieldContainer.Get(0.05f);
                }
            }
        }
 
        private IEnumerator IAlarmOff()
        {
            if (!isInit)
            {
                Init();
            }
            yield return LightOff();
            yield return LightOn(normalColor);
        }
    }
}
