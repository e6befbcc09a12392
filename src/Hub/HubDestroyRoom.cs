/*
 * Destroys one room of the hub as a three-step state chain. Active hands on to NonActive, which
 * starts the staggered explosions and hands on to Broken. Broken shows the room's ceiling and
 * fades it in. Explosions fire 0.4 s apart, one per point, and the fade waits until just after the
 * last of them.
 */
using System.Collections;
using UnityEngine;

namespace Hub
{
    public class HubDestroyRoom : Terminal
    {
        [Header("this")]
        public GameObject explosionPrefab;
        public GameObject explosionAuraPrefab;
        public Renderer ceiling;

        public Transform[] explosionPoints;
 
        protected override void ActivateActive()
        {
            State = TerminalState.NonActive;
            Perform();
        }
 
        public override void ActivateNonActive()
        {
            // Destroying runs as a coroutine, so the Broken step below starts at once and relies
            // on Unfade's delay to wait for the blasts.
            StartCoroutine(Destroying());
            State = TerminalState.Broken;
            Perform();
        }
 
        public override void ActivateBroken()
        {
            ceiling.gameObject.SetActive(true);
            StartCoroutine(Unfade(ceiling));
        }
 
        
        private IEnumerator Destroying()
        {
            foreach (var point in explosionPoints)
            {
                StartCoroutine(Explosion(point));
                yield return YieldContainer.Get(0.4f);
            }
            yield return null;
        }           
        private IEnumerator Explosion(Transform explosionPoint)
        {
            var explosion = Instantiate(explosionPrefab, explosionPoint.position, explosionPoint.rotation, explosionPoint);
            var aura = Instantiate(explosionAuraPrefab, explosionPoint.position, explosionPoint.rotation);
            m_Sound.Play(explosion, "Explosion", 50f);
            yield return YieldContainer.Get(3f);       
            Destroy(explosion);
        }
        private IEnumerator Unfade(Renderer ceil)
        {
            // Waits one 0.4 s step per explosion point plus one more. With 4 points that is 4×0.4
            // + 0.4 = 2.0 s, 0.4 s after the last explosion starts.
            yield return YieldContainer.Get(explosionPoints.Length * 0.4f + 0.4f);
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
    }
}
