/*
 * Plays an ending when the living local player enters the trigger. The player's rigidbody loses
 * gravity and drifts slowly downward in a random direction, space lighting and ending music start,
 * and the equipped weapon is taken off. After 8 seconds a vignette turns on. Seven seconds later
 * the animator is disabled and the ragdoll is activated. After a further 12 seconds the weapon is
 * re-equipped, the achievement flag is set and the results window opens. OpenGame, hooked to the
 * results end event, restores physics, lighting, weather, control and animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ending1 : Terminal
{
    private LightingController lightningController;
    private Item equippedItem;

    public override void Start()
    {
        base.Start();

        lightningController = Singleton<EnvLightSystem>.GetInstance().lightingController;
    }

    void OnTriggerEnter(Collider other)
    {
        Player player = other.GetComponent<Player>();
        if (player == null || player.isDead || !player.isLocal)
        {
            return;
        }

        m_Player = other.GetComponent<Player>();
        m_Player.breath.Stop();

        Ragdoll();
        StartCoroutine(SetRagdollOn());

        // Always true at this point, because non-local players returned above.
        if (player.isLocal)
            Float();
    }

    void Ragdoll()
        {
        Rigidbody rbody = m_Player.GetComponent<Rigidbody>();

        rbody.useGravity = false;
        rbody.isKinematic = false;

        if (m_Player.isLocal)
        {
            rbody.velocity = Vector3.zero;

            Vector3 randomPoint = Random.insideUnitSphere * 10;
            // Negating the absolute y keeps the direction level or downward, and the speed is
            // between 0.5 and 1.
            Vector3 pointToGo = new Vector3(randomPoint.x, -Mathf.Abs(randomPoint.y), randomPoint.z);

            rbody.velocity = pointToGo.normalized * Random.Range(0.5f, 1f);
        }
    }

    void Float()
    {
        BackgroundMusic.Instance.PlayEndingMusic("Ending");

        // A fresh random offset up to 10 units from this trigger, never above it. The player is
        // moved there below.
        Vector3 randomPoint = Random.insideUnitSphere * 10;
        Vector3 pointToGo = new Vector3(randomPoint.x, -Mathf.Abs(randomPoint.y), randomPoint.z);

        lightningController.SpaceOn();

        m_Player.ToggleGodeMode();

        m_Player.control.animatorSetFloat("AttackAnimType", Random.Range(0f, 1f));
        m_Player.control.animatorSetTrigger("FloatInSpace", false);
        m_Player.transform.position = pointToGo + gameObject.transform.position;
        m_Player.control.standed = false;
        m_Player.control.Cutscene = true;

        WeatherController.instance.ParticleEnable(false);


        Player.local.control.enabled = false;

        // Pop takes the weapon out of equipment. A new Item built from its id is kept so End can
        // equip it again.
        Item currentItem = m_Player.equipment.Pop(ItemType.Weapon);
        if (currentItem != null)
        {
            equippedItem = new Item(currentItem.id);

            if (equippedItem != null)
            {
                m_Player.equipment.itemUnequip((int)equippedItem.type);
            }
        }
    }

    IEnumerator SetRagdollOn()
    {
        // For a non-local player both waits are skipped and the ragdoll turns on at once.
        if (m_Player.isLocal)
        {
            yield return new WaitForSeconds(8f);

            CameraMovement.instance.SetVignette(true);
            yield return new WaitForSeconds(7f);

            m_Player.GetComponentInChildren<Animator>().enabled = false;
            // End runs as its own coroutine, so the ragdoll below activates in this same frame
            // while End's 12-second wait runs alongside.
            StartCoroutine(End());

        }

        Ragdoll doll = m_Player.GetComponent<Ragdoll>();
        doll.Active(true, false);
    }

    IEnumerator End()
    {
        CameraMovement.instance.SetVignette(false);
        yield return new WaitForSeconds(12f);

        if (equippedItem != null)
        {
            m_Player.equipment.itemEquiped(equippedItem.id); 
        }

        SteamAchievements.Ending1 = true;


        // OpenGame runs when endEvent is raised, after the results window.
        GUICanvasSoul.Instance.endEvent += new GUICanvasSoul.EndDelegate(OpenGame);

        
        // In multiplayer the results window is requested through WorldSync; otherwise it is opened
        // locally.
        if (MultiplayerManager.instance)
        {
            WorldSync.CallResultsWindow();
        }
        else
        {
            GUICanvasSoul.Instance.InstResults();
        }
    }

    void OpenGame()
    {
        lightningController.SpaceOff();
        m_Player.ToggleGodeMode();

        m_Player.breath.Play();

        m_Player.control.standed = false;

        Rigidbody rbody = m_Player.GetComponent<Rigidbody>();

        rbody.useGravity = true;
        // Kinematic means physics no longer moves the body, even though gravity is switched back
        // on.
        rbody.isKinematic = true;

        WeatherController.instance.ParticleEnable(true);

        // Keeps only the yaw, so the player stands upright again after floating.
        Vector3 rotation = Player.local.transform.eulerAngles;
        rotation.z = 0;
        rotation.x = 0;

        Player.local.transform.eulerAngles = rotation;
        Player.local.control.enabled = true;

        
        CameraMovement.instance.SetVignette(false);
        m_Player.GetComponent<BoxCollider>().enabled = true;
        m_Player.GetComponentInChildren<Animator>().enabled = true;

        Ragdoll doll = m_Player.GetComponent<Ragdoll>();

        m_Player.control.Cutscene = false;
        doll.Active(false, true);
       
    }
}
