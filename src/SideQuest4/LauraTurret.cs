/*
 * Turret that reacts to LauraTerminal's ActivateTurretsEvent by looking for a player within 20
 * units, turning its body toward the first one found and playing five dry-shot sounds once its aim
 * ray hits that player. Aiming (LookToTarget) and firing (Shot) run as parallel coroutines on the
 * same target. If the target leaves 15 units, if no player is found or once firing ends, the
 * turret raises EmptyEvent and unsubscribes from LauraTerminal's events until it is enabled again.
 * If the target object is destroyed, the turret instead rescans every second through Searching.
 * DeactivateTurretsEvent stops all of its coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace SideQuest4
{
    public class LauraTurret : MonoBehaviour
    {
        public delegate void LauraTurretEventHandler();
        public static event LauraTurretEventHandler EmptyEvent;

        public Transform m_StartRayPoint;
        public Transform m_EndRayPoint;
        public LayerMask m_LayerMask;
        public GameObject m_TurretBody;
        Sound m_Sound;
        /// <summary>
        /// Rebuilt on every scan; only the first entry becomes the target.
        /// </summary>
        List<GameObject> m_Targets;
        // Use this for initialization
        void Start()
        {
            // Shot plays its sounds through this component, so activation has to happen after
            // Start.
            m_Sound = gameObject.AddComponent<Sound>();
        }

        /// <summary>
        /// Stops aiming, firing and searching without raising EmptyEvent.
        /// </summary>
        private void LauraTerminal_DeactivateTurretsEvent()
        {
            StopAllCoroutines();
        }

        public void LauraTerminal_ActivateTurretsEvent()
        {
            m_Targets = new List<GameObject>();
            // Here a collider counts as a target if it has a Player component; Searching checks
            // the "Player" tag instead.
            Collider[] l_Objects = Physics.OverlapSphere(gameObject.transform.position, 20.0f);
            foreach (Collider col in l_Objects)
            {
                if (col.GetComponent<Player>())
                {
                    m_Targets.Add(col.gameObject);
                }
            }

            if (m_Targets.Count > 0)
            {
                StartCoroutine(LookToTarget(m_Targets[0]));
                StartCoroutine(Shot(m_Targets[0]));
            }
            else
            {
                // With no player in range the turret reports empty at once and stops listening.
                EmptyEvent();
                OnDisable();
            }
        }

        void OnDisable()
        {
            LauraTerminal.ActivateTurretsEvent -= LauraTerminal_ActivateTurretsEvent;
            LauraTerminal.DeactivateTurretsEvent -= LauraTerminal_DeactivateTurretsEvent;
        }

        void OnEnable()
        {
            LauraTerminal.ActivateTurretsEvent += LauraTerminal_ActivateTurretsEvent;
            LauraTerminal.DeactivateTurretsEvent += LauraTerminal_DeactivateTurretsEvent;
        }

        void OnDestroy()
        {
            OnDisable();
        }

        /// <summary>
        /// Checks the aim ray every fixed step until it hits the target, then fires five times 0.3
        /// seconds apart, about 1.5 seconds in all, before reporting empty.
        /// </summary>
        IEnumerator Shot(GameObject p_Target)
        {
            while (true)
            {
                if (TargetView(p_Target))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        m_Sound.Play("TurretDryShot", 20f, true);
                        yield return YieldContainer.Get(0.3f);
                    }
                    break;
                }
                yield return YieldContainer.FixedUpdate;
            }
            EmptyEvent();
            OnDisable();
        }

        /// <summary>
        /// l_Time grows by the frame step up to 1 and is reset after reaching it, so the lerp
        /// factor l_Time × 0.25 ramps from near 0 to 0.25 each second. For example, after 0.5 s the
        /// body moves 12.5% of the way toward the target per step. The Euler line then keeps only
        /// yaw so the body never tilts.
        /// </summary>
        IEnumerator LookToTarget(GameObject p_Target)
        {
            float l_Time = 0.0f;
            Quaternion l_Rotate;
            while (true)
            {
                if (p_Target == null)
                {

                    StartCoroutine(Searching());
                    break;
                }

                else if (Vector3.Distance(p_Target.transform.position, m_TurretBody.transform.position) >= 15.0f)
                {
                    EmptyEvent();
                    OnDisable();
                    break;
                }

                l_Rotate = Quaternion.LookRotation(
                    ((p_Target.transform.position - m_TurretBody.transform.position) /
                    Vector3.Distance(m_TurretBody.transform.position, p_Target.transform.position))
                    );
                l_Time += Time.deltaTime;
                if (l_Time > 1.0f)
                {
                    l_Time = 1.0f;
                }
                m_TurretBody.transform.rotation = Quaternion.Lerp(m_TurretBody.transform.rotation, l_Rotate, l_Time * 0.25f);
                m_TurretBody.transform.rotation = Quaternion.Euler(new Vector3(0, m_TurretBody.transform.rotation.eulerAngles.y, 0));
                if (l_Time >= 1.0f)
                {
                    l_Time = 0.0f;
                }
                yield return YieldContainer.FixedUpdate;
            }
        }

        /// <summary>
        /// The ray runs from the start point toward the end point for 15 units against m_LayerMask.
        /// It counts only when the first collider hit belongs to the target object itself.
        /// </summary>
        bool TargetView(GameObject p_Target)
        {

            Ray ray = new Ray(m_StartRayPoint.transform.position, ((m_EndRayPoint.position - m_StartRayPoint.position) /
                 Vector3.Distance(m_EndRayPoint.position, m_StartRayPoint.position)));

            RaycastHit l_Check = new RaycastHit();

            Physics.Raycast(ray, out l_Check, 15.0f, m_LayerMask);
            if (l_Check.collider == null)
            {
                return false;
            }

            if (l_Check.collider.gameObject == p_Target)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs after the aimed target object is destroyed. It rescans the 20-unit sphere every
        /// second and restarts aiming and firing on the first tagged player it finds.
        /// </summary>
        IEnumerator Searching()
        {
            while (true)
            {
                m_Targets = new List<GameObject>();
                Collider[] l_Objects = Physics.OverlapSphere(gameObject.transform.position, 20.0f);
                foreach (Collider col in l_Objects)
                {
                    if (col.tag == "Player")
                    {
                        m_Targets.Add(col.gameObject);
                    }
                }

                if (m_Targets.Count > 0)
                {
                    StartCoroutine(LookToTarget(m_Targets[0]));
                    StartCoroutine(Shot(m_Targets[0]));
                    break;
                }
                yield return YieldContainer.Get(1.0f);
            }
        }
    }
}
