/*
 * Marks a summer zone and teleports the local player out of it. Entering attaches a particle part
 * to any living player. For the local player it also records them and switches lighting, attacks,
 * ambient sound and UI to summer; leaving reverses that and sends the teleported-into-future
 * event. Teleport sets State to Error and runs Perform. ActivateError animates the parts and
 * starts Teleporting, which waits 8 seconds, fades out, moves the recorded player to tile
 * SideQuest-11-1, destroys the parts, fades in, and ends by setting Broken and running Perform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SideQuest11
{
    public class TeleportTrigger : Terminal
    {
        public GameObject partPrefab;

        Player player;

        List<GameObject> parts;

        public override void Start()
        {
            base.Start();
            parts = new List<GameObject>();
        }


        void OnTriggerEnter(Collider other)
        {           
            Player p = other.GetComponent<Player>();

            if (p == null || p.isDead)
                return;

            // Other players only get a part and stopped breath; they never become the recorded
            // player.
            if (!p.isLocal)
            {
                p.breath.Stop();

                GameObject part = Instantiate(partPrefab);
                part.transform.parent = p.gameObject.transform;

                // The part sits 1.5 units above the player's origin with an identity world
                // rotation.
                part.transform.localPosition = new Vector3(0, 1.5f, 0);
                part.transform.rotation = Quaternion.identity;

                parts.Add(part);
                return;
            }

            player = p;

            GameObject part2 = Instantiate(partPrefab);
            part2.transform.parent = player.gameObject.transform;

            part2.transform.localPosition = new Vector3(0, 1.5f, 0);
            part2.transform.rotation = Quaternion.identity;

            parts.Add(part2);

            Singleton<EnvLightSystem>.GetInstance().lightingController.SummerOn();
            // Attacks are blocked under the key summer and unblocked with the same key on exit.
            p.control.setCanAttack("summer", false);
            p.breath.Stop();
            BackgroundSound.instance.PlayAmbient("SummerAmbient", false, 1.5f, false);
            GUICanvasSoul.Instance.SetSummerUI(true);

        }

        void OnTriggerExit(Collider other)
        {
            // Non-local players only get their breath back; their parts stay until Teleporting
            // destroys them.
            Player p = other.GetComponentInParent<Player>();

            if (p == null || p.isDead)
                return;

            if (!p.isLocal)
            {
                p.breath.Play();
                return;
            }

            player = null;


            Singleton<EnvLightSystem>.GetInstance().lightingController.SummerOff();
            p.breath.Play();

            BackgroundSound.instance.StopAmbient("SummerAmbient", false, 1.5f);
            p.control.setCanAttack("summer", true);
            GUICanvasSoul.Instance.SetSummerUI(false);

            Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S11TeleportedIntoFuture");
        }



        public void Teleport()
        {

            State = TerminalState.Error;
            Perform();
        }

        public override void ActivateError()
        {
            // Without a recorded local player nothing happens, so the parts are not animated when
            // only other players are present.
            if (player == null)
                return;

            StartCoroutine(Teleporting(player));

            foreach(GameObject part in parts)
            {
                m_Sound.Play(part, "teleport_long", 10);
                Animator anim = part.GetComponent<Animator>();
                anim.SetTrigger("Activate");
            }
        }

        void Teleport(Player player)
        {
            World world = World.current;

            Index? ind = world.FindTileById("SideQuest-11-1");
            if (ind == null)
            {
                Debug.LogError("Can't find index for SideQuest tile!");
                return;
            }
            Vector3 target = Tile.GetPosition(ind.Value);
            // Lands 2.7 units above the tile, with a random offset of up to 1 unit each way in x
            // and z.
            player.position = target + new Vector3(Random.Range(-1.0f, 1.0f), 2.7f, Random.Range(-1.0f, 1.0f));

            AIGrid.Ground();
            CameraMovement.instance.ResetPosition();
            // Clears both the parameter and the field, so the ActivateBroken that follows finds no
            // player and moves nobody.
            player = null;
            this.player = null;
        }

        public override void ActivateBroken()
        {
            if(player != null)
            {
                Teleport(player);
            }
        }

        IEnumerator Teleporting(Player player)
        {
            yield return YieldContainer.Get(8);

            yield return Fading(1);

            Teleport(player);

            foreach (GameObject part in parts)
            {
                Destroy(part);
            }

            yield return Fading(0);

            MindSystem.Think("S11TheEnd", player, true);

            State = TerminalState.Broken;
            Perform();
        }

        IEnumerator Fading(float targetAlpha)
        {
            Color blackScreenColor = GUICanvasSoul.Instance.blackScreen.color;
            // Mathf.MoveTowards stops exactly on targetAlpha, so the exact inequality ends the
            // loop. The step is Time.deltaTime * 2 per fixed update.
            while (blackScreenColor.a != targetAlpha)
            {
                blackScreenColor.a = Mathf.MoveTowards(blackScreenColor.a, targetAlpha, Time.deltaTime * 2);
                GUICanvasSoul.Instance.blackScreen.color = blackScreenColor;
                yield return YieldContainer.FixedUpdate;
            }
        }

    }
}
