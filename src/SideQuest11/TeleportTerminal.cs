/*
 * Teleports the player standing in its collider. Activation plays a light and particle show, and
 * after 2 seconds it fades to black, moves the player to tile SideQuest-11-2 and fades back. The
 * move also sets State to Error and runs Perform. The first ActivateError call stops the generator
 * loop started in Start and plays the power-off sound; later calls show an error bubble.
 */
using UnityEngine;
using System.Collections;


namespace SideQuest11
{
    public class TeleportTerminal : Terminal
	{
		[Header("this")]
		public ParticleSystem parts;
		public ParticleSystem boom;
		public Animator lightAnim;
		public TeleportCollider collider;
		public GameObject audioSource;

		bool teleporting = false;

		private bool flag;

		public override void Start ()
		{
			base.Start ();
			m_Sound.Loop (audioSource, "GeneratorSmallWork", 25f);
		}

		public override void ActivateNonActive ()
		{
			base.ActivateNonActive ();
			TextBubbles ("Dialog:S11TheDoor:RadWarning");
		}

		protected override void ActivateActive ()
		{
			base.ActivateActive ();
			// teleporting stops repeated activations from starting more teleports. It is reset only
			// when nobody was standing in the collider.
			if (!teleporting)
			{
				teleporting = true;
				StartCoroutine (Teleporting());
				StartCoroutine (PartsPlaying());
			}
		}

        public override void ActivateBroken()
        {
            base.ActivateBroken();
        }

		public override void ActivateError ()
		{
			if (!flag)
			{
				flag = !flag;
				m_Sound.Stop(audioSource);
				m_Sound.Play(audioSource, "generator_power_off", 25);
			}
			else
			{
				base.ActivateError ();
				TextBubbles ("Dialog:Terminal:Error");
			}
		}

		IEnumerator PartsPlaying ()
		{
			parts.Play();

			m_Sound.Play(lightAnim.gameObject, "Teleport", 25);
			// ResetTrigger first clears any pending LightOn, so the trigger fires once per show.
			lightAnim.ResetTrigger ("LightOn");
			lightAnim.SetTrigger ("LightOn");

			yield return YieldContainer.Get (3);

			boom.Play();
			parts.Stop ();
		}

		IEnumerator Teleporting()
		{
			yield return YieldContainer.Get (2f);

			if (collider.player != null)
			{
				// p is captured here, so the fade callback moves this player even if the
				// collider's value changes during the fade.
				Player p = collider.player;

                MindSystem.Think("S11TeleportStart", collider.player, true);
                Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S11TeleportedIntoPast");
				GUICanvasSoul.Instance.Fade (1, 1, Time.deltaTime * 2, () =>
                {
                    State = TerminalState.Error;
                    Perform();

                    Index? tile = World.current.FindTileById("SideQuest-11-2");
                    Debug.Log("Found tile at " + tile);


                    // Places the player at a fixed offset of (-10, 9, 40) from the tile position.
                    p.transform.position = Tile.GetPosition(tile.Value) + new Vector3(-10, 9, 40);
                    CameraMovement.instance.ResetPosition();

					GUICanvasSoul.Instance.Fade (0, 1, Time.deltaTime * 2);

					
				});
            }
            else
            {
                teleporting = false;
            }

            yield return null;
        }
	}
}
