/*
 * Shows a creature only at night. After an initial half-second wait, a loop compares the day phase
 * every half second and toggles the active property to match. Setting active shows or hides the
 * model object and enables or disables the Creature component. When hiding, it also stops the
 * creature's sound and finishes each aura before deactivating it. OnEnable starts the phantom
 * hidden and subscribes the creature's Die to the terminal light event; OnDisable unsubscribes and
 * stops the loop.
 */
using UnityEngine;
using System.Collections;

public class AIPhantom : MonoBehaviour {
    public GameObject model;


    private Creature creature;

    private WaitForSeconds waitUpdate = new WaitForSeconds(0.5f);

    public bool active
    {
        // Reads the model object's own flag, not the Creature component's state.
        get { return model.activeSelf; }
        set
        {
            model.SetActive(value);

            creature.enabled = value;

            if (creature.sound != null && !value)
            {
                creature.sound.Stop();
            }

            foreach(var aura in creature.auras)
            {
                if (!value)
                {
                    aura.Finish();
                }
                aura.gameObject.SetActive(value);
            }

        }
    }

    void OnEnable()
    {
        creature = GetComponent<Creature>();

        // Kill the enemy when the terminal light turns on
        SideQuest7.GeneratorTerminal.LightOn += creature.Die;

        active = false;

        StartCoroutine(Updating());
    }

    void OnDisable()
    {
        SideQuest7.GeneratorTerminal.LightOn -= creature.Die;

        StopAllCoroutines();
    }

    IEnumerator Updating()
    {
        yield return waitUpdate;

        while (enabled)
        {
            //update phantom visible state
            if (!active && DayNightControl.Instance.currentPhase == DayNightControl.DayPhase.Night)
            {
                active = true;
            }

            if(active && DayNightControl.Instance.currentPhase != DayNightControl.DayPhase.Night)
            {
                active = false;
            }
            yield return waitUpdate;
        }
    }
}
