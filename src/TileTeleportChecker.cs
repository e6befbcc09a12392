/*
 * Moves the local player back to the start when they leave every loaded tile. A coroutine polls
 * every checkPeriod seconds while the world is ReadyAndLoaded and the player is alive, testing the
 * position against each active tile model's TotalBounds grown by boundSizeGap. After
 * consecutiveChecksRequired misses in a row, it turns on god mode, fades to black, moves the
 * player to the world start position, resets the camera, fades back in and turns god mode off.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(World))]
class TileTeleportChecker : MonoBehaviour
{
    [SerializeField]
    float checkPeriod = 0.5f;
    
    [SerializeField]
    int consecutiveChecksRequired = 2;

    [SerializeField]
    float boundSizeGap = 3f;
    
    
    World _world;
    int consecutiveChecks;

    World World => _world ?? (_world = GetComponent<World>());

    void Start()
    {
        StartCoroutine(TeleportCheck());
    }

    IEnumerator TeleportCheck()
    {
        while (true)
        {
            if (World.state == WorldState.ReadyAndLoaded && Player.local != null && !Player.local.isDead)
            {
                // With no active tile models, Any returns false and the check counts as a miss.
                bool playerIsInBounds =
                    (from i in World.active                    
                    select World[i] into t
                    where t != null
                    select t.model into m
                    where m != null
                    select m).Any(model =>
                    {
                        var bounds = model.TotalBounds;
                        // Expand grows the size by the amount, so each face moves out by half of
                        // it; a gap of 3 adds 1.5 units on every side.
                        bounds.Expand(boundSizeGap);
                        var inBounds = bounds.Contains(Player.local.position);

                        var extents = bounds.extents;
                        if (extents.x < 0 || extents.y < 0 || bounds.extents.z < 0)
                        {
                            Debug.LogError("Bounds of tile " + model.id + " have negative extents: " + bounds.extents);
                            inBounds = false;
                        }

                        return inBounds;
                    });

                if(playerIsInBounds)
                    consecutiveChecks = 0;
                else
                    consecutiveChecks++;
                
                if(consecutiveChecks > 0)
                    Debug.Log("Player out of any tile bounds, consecutive check " + consecutiveChecks);
                
                // With the default settings, two misses 0.5 s apart trigger the move.
                if (consecutiveChecks >= consecutiveChecksRequired)
                {                                       
                    Player.local.SetGodMode(true);
                    yield return Fading(1);

                    // global:: selects the World type, because World alone means this class's
                    // property here.
                    Player.local.position = global::World.current.GetPlayerStartPosition();
                    yield return YieldContainer.Get(1f);
                    CameraMovement.instance.ResetPosition();
                    
                    yield return Fading(0f);
                    
                    Player.local.SetGodMode(false);
                    consecutiveChecks = 0;
                }
            }

            yield return YieldContainer.Get(checkPeriod);
        }
    }

    IEnumerator Fading(float targetAlpha)
    {
        var color = GUICanvasSoul.Instance.blackScreen.color;
        // Alpha moves 2 per second, so a full fade takes about 0.5 s. MoveTowards lands exactly on
        // the target, which ends the loop.
        while (color.a != targetAlpha)
        {            
            color.a = Mathf.MoveTowards(color.a, targetAlpha, Time.deltaTime * 2f);
            GUICanvasSoul.Instance.blackScreen.color = color;
            yield return YieldContainer.FixedUpdate;
        }
    }
}
