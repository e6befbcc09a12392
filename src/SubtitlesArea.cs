/*
 * Tracks whether the local player is inside this trigger, so countdown timers show their subtitles
 * only then.
 */
using UnityEngine;

public class SubtitlesArea : MonoBehaviour
{
    [HideInInspector]
    public bool showSubtitles;

    void OnTriggerEnter(Collider other)
    {
        var _player = other.GetComponent<Player>();
        if (_player == null || _player.isDead || !_player.isLocal) return;
        showSubtitles = true;
    }

    void OnTriggerExit(Collider other)
    {
        // On exit, the player may be found on a parent object, and a dead player still clears the
        // flag.
        var _player = other.GetComponent<Player>();

        if (_player == null)
        {
            _player = other.GetComponentInParent<Player>();
        }

        if (_player == null || !_player.isLocal) return;
        showSubtitles = false;
    }
}
