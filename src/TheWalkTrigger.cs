/*
 * Tracks three walk checkpoints, A, Mid and B, which can be reached in any order through
 * SetTriggerPoint. Once all three are set, it sets the TheWalk achievement flag. A coroutine
 * started in Awake clears all three whenever 30 seconds pass without a new checkpoint.
 */
using System.Collections;
using UnityEngine;

public class TheWalkTrigger : MonoBehaviour
{
    private void Awake()
    {
        this.StartCoroutine(UpdateTriggers());
    }


    public void SetTriggerPoint(string name)
    {
        switch (name)
        {
            case "A":
                this._triggerA = true;
                break;
            case "Mid":
                this._triggerMid = true;
                break;
            case "B":
                this._triggerB = true;
                break;
            default:
                return;
        }

        // Only recognised points restart the 30-second window. A at 0 s, Mid at 25 s and B at 50 s
        // completes the walk, but Mid at 31 s finds A already cleared.
        this._lastTriggerTime = Time.time;
        if (this._triggerA && this._triggerMid && this._triggerB)
        {
            SteamAchievements.TheWalk = true;
        }
    }

    private IEnumerator UpdateTriggers()
    {
        while (true)
        {
            if (Time.time - this._lastTriggerTime >= 30f)
            {
                if (this._triggerA || this._triggerMid || this._triggerB)
                {
                    this._triggerA = false;
                    this._triggerB = false;
                    this._triggerMid = false;
                }
            }
            yield return null;
        }        
    }

    private bool _triggerA;
    private bool _triggerMid;
    private bool _triggerB;
    private float _lastTriggerTime;
}
