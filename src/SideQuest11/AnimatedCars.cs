/*
 * Every 5 to 10 seconds a random car is picked, and if it is not already moving its Move trigger
 * fires and it is marked busy for 18 seconds. A busy pick skips that round rather than trying
 * another car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SideQuest11
{

    public class AnimatedCars : Terminal
    {

        public Animator[] cars;
        /// <summary>
        /// Parallel to cars: true while that car's 18 s timer runs.
        /// </summary>
        private bool[] active;

        public override void Start()
        {
            active = new bool[cars.Length];
            StartCoroutine(Spawning());
        }

        IEnumerator Spawning()
        {
            while (true)
            {
                var time = UnityEngine.Random.Range(5f, 10f);
                yield return YieldContainer.Get(time);
                // The integer overload excludes the max, so index runs from 0 to cars.Length - 1.
                int index = Random.Range(0, cars.Length);
                if (!active[index])
                {
                    StartCoroutine(Wait(index));
                    active[index] = true;
                    // Clearing first drops any unconsumed Move trigger so only one is queued.
                    cars[index].ResetTrigger("Move");
                    cars[index].SetTrigger("Move");
                }
            }
        }
        IEnumerator Wait(int index)
        {
            yield return YieldContainer.Get(18);
            active[index] = false;
        }

        public override void ActivateNonActive()
        {
            // Also ends pending Wait timers, whose cars stay marked busy.
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
    }

}
