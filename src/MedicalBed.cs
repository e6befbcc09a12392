/*
 * Medical bed that holds a player in place until the control hint window closes. Use checks in the
 * static BedsEngaged table, keyed by placeId, that the bed is free. It then moves the player onto
 * the bed, blocks movement, disables the controller and mirrors this through Transport. leaveBed
 * undoes these steps and restores the saved position. The close handler is subscribed on each use
 * and removed on leave, so the two must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;

class MedicalBed : Terminal
{
    public Transform place;
    public int placeId;
    private Player player;
    private ParticleSystem particle;

    /// <summary>
    /// Static, so every bed instance reads and writes the same table; beds with the same placeId
    /// share one entry.
    /// </summary>
    public static Dictionary<int, bool> BedsEngaged = new Dictionary<int, bool>();

    public override void Start()
    {
        base.Start();
        particle = GetComponentInChildren<ParticleSystem>();
        if (!BedsEngaged.ContainsKey(placeId))
        {
            BedsEngaged.Add(placeId, false);
        }
    }

    public override bool Use(Player sender)
    {
        if (CanBeUsedBy(sender) && !CheckWalls(sender))
        {
            if (BedsEngaged[placeId])
                return false;
            m_Player = sender;
            player = sender;
            particle.Play();
            m_Sound.Loop("MedicalBed", 10f);
            lastPosition = sender.transform.position;
            GUICanvasSoul.Instance.closeWindowEvent += leaveBed;
            GUICanvasSoul.Instance.InstControlHintWindow(true);
            sender.control.animatorSetTrigger("MedicalBed");
            sender.AddEffect("MedicalBed");
            GUICanvasSoul.Instance.moveBlocker = true;
            sender.control.controller.enabled = false;
            player.transform.position = place.position;
            player.transform.rotation = place.rotation;
            BedsEngaged[placeId] = true;
            var transport = sender.GetComponent<Transport>();
            if (transport)
            {
                transport.CallCmd_MedicalBed(place.position, place.eulerAngles, placeId, true);
            }
        }
        // Returns true even when the bed is taken or the sender can't use it.
        return true;
    }

    private void leaveBed(string windowId)
    {
        // Any other closed window is ignored, as is a call with no player recorded.
        if (!player || windowId != "controlhint")
            return;
        particle.Stop();
        m_Sound.StopLoop();
        m_Sound.Stop();
        GUICanvasSoul.Instance.closeWindowEvent -= leaveBed;    
        player.transform.position = lastPosition; 
        player.control.controller.enabled = true;
        player.control.animatorSetTrigger("MedicalBedOver");
        player.FinishEffect("MedicalBed");
        GUICanvasSoul.Instance.moveBlocker = false;
        BedsEngaged[placeId] = false;
        var transport = player.GetComponent<Transport>();
        if (transport)
        {
            transport.CallCmd_MedicalBed(player.transform.position, player.transform.eulerAngles, placeId, false);
        }
    }
}
