/*
 * Plays the third ending. Start locks the local player into cutscene mode. The trigger turns the
 * entering player toward this object and activates the terminal, and ActivateActive gives the
 * camera to cameraHolder and starts sayHelp. sayHelp times the dialog, music, blur and camera
 * rise, then shows the results and subscribes OpenGame to the GUI end event. OpenGame undoes the
 * earlier player, camera and blur changes, so the steps run in the order Start, trigger,
 * ActivateActive, sayHelp, OpenGame.
 */
using System.Collections;
using Colorful;
using UnityEngine;

public class Ending3 : Terminal {
    
    public Animator sonAndFather;
    public Transform cameraHolder;
    /// <summary>
    /// Set on the first activation, so entering the trigger again restarts only the turn and not
    /// the cutscene.
    /// </summary>
    private bool cutScenePlayed;

    public override void Start() {
        GUICanvasSoul.Instance.SetEndingUI(true);
        Player.local.control.setCanAttack("Ending", false);
        Player.local.control.cutsceneThrow = true;
        // Paired with the second ToggleGodeMode call in OpenGame, which flips it back.
        Player.local.ToggleGodeMode(); 
    }
    
    private void OnTriggerEnter(Collider coll) {
        if (coll != null && coll.GetComponent<Player>() != null) {
            // Kept in the inherited m_Player so sayHelp starts its search for a dialog target from
            // this player.
            m_Player = coll.GetComponent<Player>();
            if (m_Player != null) {
                StartCoroutine(Rotate(m_Player));
                State = TerminalState.Active;
                Perform();
            }
        }
    }

    protected override void ActivateActive() {
        if (cameraHolder != null && !cutScenePlayed) {
            cutScenePlayed = true;
            Player.local.control.SetBlockAttackAndRotation(false);
            Player.local.control.setCanMove("Ending", false);
            Player.local.control.Cutscene = true;
            CameraMovement.instance.targetNotPlayer = true;
            CameraMovement.instance.targetTransform = cameraHolder;
            BackgroundMusic.Instance.StopMusic(false);
            sonAndFather.SetTrigger("Start");
            Player.local.control.enabled = false;
            StartCoroutine(sayHelp());
        }
    }

    /// <summary>
    /// count goes from 0 to 1 in steps of deltaTime/3, so the turn toward this object's rotation
    /// takes about three seconds; at 60 frames per second that is about 180 steps of 0.0056.
    /// </summary>
    private IEnumerator Rotate(Player p) {
        var count = 0f;
        var old = p.transform.rotation;
        while (count < 1f) {
            p.transform.rotation = Quaternion.Lerp(old, transform.rotation, count);
            count += Time.deltaTime / 3f;
            yield return new WaitForEndOfFrame();
        }
    }
    
    private IEnumerator sayHelp() {
        var targets = Physics.OverlapSphere(transform.position, 50f);
        // Starts from m_Player, or from Player.local when none is set, then switches to any Player
        // collider within 50 units that is closer to this object than the current target.
        var target = !m_Player ? Player.local : m_Player;
        foreach (var collider in targets) {
            if (collider != null) {
                var player = collider.GetComponent<Player>();
                if (player != null && Vector3.Distance(transform.position, collider.transform.position) < Vector3.Distance(transform.position, target.transform.position)) {
                    target = player;
                }
            }
        }
        
        // Adds a DialogCreator to the chosen target before the dialog lines below are shown on it.
        target.gameObject.AddComponent<DialogCreator>();
        yield return new WaitForSeconds(5f);
        // Keys BoyDad_2, 4 and 6 here alternate with 1, 3 and 5 shown by Ending3Events, with waits
        // of 5, 5 and 10 seconds before them.
        GUICanvasSoul.Instance.InstDialog(target.gameObject, "Dialog:M3Endings:BoyDad_2".T(), true, 5f, 30f, 2f, false);
        yield return new WaitForSeconds(5f);
        GUICanvasSoul.Instance.InstDialog(target.gameObject, "Dialog:M3Endings:BoyDad_4".T(), true, 5f, 30f, 2f, false);
        BackgroundMusic.Instance.PlayEndingMusic("Ending");
        yield return new WaitForSeconds(10f);
        GUICanvasSoul.Instance.InstDialog(target.gameObject, "Dialog:M3Endings:BoyDad_6".T(), true, 5f, 30f, 2f, false);
        yield return new WaitForSeconds(4f);
        var count = 0f;
        var blur = CameraMovement.instance.GetComponent<GaussianBlur>();
        var oldCamPosition = cameraHolder.position;
        // count rises by deltaTime/20, so over about 20 seconds the blur Amount ramps from 0 to 1
        // while the camera holder rises 10 units; at count 0.5 the Amount is 0.5 and the holder
        // sits 5 units up.
        while (count < 1f) {
            blur.Amount = Mathf.Lerp(0f, 1f, count);
            cameraHolder.position = new Vector3(oldCamPosition.x, Mathf.Lerp(oldCamPosition.y, oldCamPosition.y + 10f, count), oldCamPosition.z);
            count += Time.deltaTime / 20f;
            yield return new WaitForEndOfFrame();
        }
        count = 0f;
        // Second phase: Downscaling ramps from 1 to 6 over about 4.5 seconds; at count 0.5 it is
        // 3.5.
        while (count < 1f) {
            blur.Downscaling = Mathf.Lerp(1f, 6f, Mathf.Clamp01(count));
            count += Time.deltaTime / 4.5f;
            yield return new WaitForEndOfFrame();
        }
        SteamAchievements.Ending3 = true;
        m_Player.control.Cutscene = false;
        // Control goes back to the player only in OpenGame, which runs when the GUI raises
        // endEvent.
        GUICanvasSoul.Instance.endEvent += OpenGame;
        // In a multiplayer session the results window is opened through WorldSync; otherwise it
        // opens locally.
        if (MultiplayerManager.instance) {
            WorldSync.CallResultsWindow();
        }
        else {
            GUICanvasSoul.Instance.InstResults();
        }
    }
    /// <summary>
    /// Reverses the player and camera settings made in Start and ActivateActive and resets the blur
    /// Amount to zero.
    /// </summary>
    private void OpenGame() {
        GUICanvasSoul.Instance.toBlack();
        Player.local.ToggleGodeMode(); 
        Player.local.control.SetBlockAttackAndRotation(false);
        Player.local.control.setCanMove("Ending", true);
        Player.local.control.setCanAttack("Ending", true);
        Player.local.control.cutsceneThrow = false; 
        Player.local.control.Cutscene = false; 
        CameraMovement.instance.targetNotPlayer = false;
        Player.local.control.enabled = true;
        CameraMovement.instance.GetComponent<GaussianBlur>().Amount = 0f;
        
    }
}
