/*
 * Drives a rotating twin-barrel turret in one of three modes, chosen by m_Control when Activate
 * runs. Automatic mode collects Enemy-tagged colliders within 15 units and turns to each in turn.
 * It fires six alternating bullets at each, plus a missile when Weapon is MachinegunWithMissile,
 * and ends by setting the Deactivating animator trigger. Manual mode turns with the player's
 * camera and fires on the left action, while AI mode keeps choosing the nearest live target and
 * fires when roughly facing it. Manual and AI firing share the allowShot cooldown, and every
 * firing path flips m_ShotFlag to alternate barrels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;





namespace SideQuest1
{
    public partial class Turret : MonoBehaviour
    {
        /// <summary>
        /// Player who started the turret. Automatic mode only throws projectiles when this equals
        /// Player.local, and its owner is passed with each thrown item.
        /// </summary>
        public Player m_Sender;
        private Sound m_Sound;
        /// <summary>
        /// Created in Start, replaced by SearchTargets, appended to by RefreshTargets and set to
        /// null by Deactivate in Automatic mode, so AddTarget and the AI loops need Start to have
        /// run.
        /// </summary>
        private List<GameObject> m_Targets;
        public Control m_Control;
        public Animator m_Animator;

        /// <summary>
        /// Set by the terminal that found this turret; Deactivate clears its m_Flag so that
        /// terminal can start the turret again.
        /// </summary>
        public TurretControllerTerminal m_Terminal;

        /// <summary>
        /// In LookToTarget this multiplies the accumulated time to form the lerp factor, so at 5
        /// the turn completes after 0.2 s.
        /// </summary>
        public float m_RotationSpeed = 5;
        [Header("Guns properties")]
        public float m_BulletSpeed = 7;
        public float m_MissileSpeed = 4;

        public Transform m_LeftBulletPoint;
        public Transform m_RightBulletPoint;
        public ParticleSystem m_LeftParts;
        public ParticleSystem m_RightParts;
        public Light m_LeftLight;
        public Light m_RightLight;

        /// <summary>
        /// Barrel selector: true fires from the left point, false from the right. It is flipped
        /// before each shot.
        /// </summary>
        bool m_ShotFlag = false;

        [SerializeField] private WeaponType m_Weapon;
        public WeaponType Weapon
        {
            set { m_Weapon = value; }
            get { return m_Weapon; }
        }
        public Transform m_MissileSpawn;

        [Header("Raycast properties")]
        public LayerMask m_LayerMask;
        public Transform m_StartRayPoint;
        public Transform m_EndRayPoint;
        [HideInInspector]
        public Vector3 stayPosition;
        ObjectModel m_model;
        /// <summary>
        /// Lazily caches the ObjectModel on this object or a parent, used as the thrower in Shot
        /// and RocketLaunch.
        /// </summary>
        private ObjectModel Model { get { return m_model ?? (m_model = GetComponentInParent<ObjectModel>()); } }


        void Start()
        {
            m_Sound = gameObject.AddComponent<Sound>();
            m_Targets = new List<GameObject>();
        }
        public void AddTarget(GameObject target)
        { m_Targets.Add(target); }
        public void RemoveTarget(GameObject target)
        { m_Targets.Remove(target); }

        public void Activate()
        {
            switch (m_Control)
            {
                case Control.Automatic:
                    SearchTargets();
                    StartCoroutine(Running());
                    break;
                case Control.Manual:
                    m_Sound.Play("TurretSeat", 10, true);
                    // Manual and AI both retag the object referenced by
                    // FinalTurretActivator.turret as ZombieTarget.
                    FinalTurretActivator.turret.tag = "ZombieTarget";
                    StartCoroutine(Turning());
                    // Needs m_Sender set with a PlayerKeyboardInput; Deactivate only unsubscribes
                    // while m_Control is still Manual.
                    m_Sender.GetComponent<PlayerKeyboardInput>().OnLeftAction += AttackEvent;
                    break;
                case Control.AI:
                    FinalTurretActivator.turret.tag = "ZombieTarget";
                    m_Sound.Play("access", 25, true);
                    StartCoroutine(AISearchTargets());
                    StartCoroutine(AIDestroyTargets());
                    break;
            }
        }
        /// <summary>
        /// Lights and particles stop in every mode, the per-mode cleanup differs, and the AI branch
        /// changes nothing further.
        /// </summary>
        public void Deactivate()
        {
            m_LeftLight.enabled = false;
            m_RightLight.enabled = false;
            m_LeftParts.Stop();
            m_RightParts.Stop();
            switch (m_Control)
            {
                case Control.Automatic:
                    m_Terminal.m_Flag = false;
                    // SearchTargets recreates the list when Automatic mode is activated again.
                    m_Targets = null;
                    m_Sender = null;
                    break;
                case Control.Manual:
                    allowShot = false;
                    m_Control = Control.Off;
                    m_Sender.GetComponent<PlayerKeyboardInput>().OnLeftAction -= AttackEvent;
                    m_Sender = null;
                    break;
                case Control.AI:
                    break;
            }
        }
        /// <summary>
        /// Replaces m_Targets with Enemy-tagged objects within 15 units, then bubble-sorts them
        /// nearest first, repeating passes until one makes no swap; the sort only runs when there
        /// are at least three targets.
        /// </summary>
        private void SearchTargets()
        {
            Collider[] SearchColliders = Physics.OverlapSphere(gameObject.transform.position, 15);
            m_Targets = new List<GameObject>();
            foreach (Collider current in SearchColliders)
            {
                if (current.tag == "Enemy")
                    m_Targets.Add(current.gameObject);
            }
            for (bool flag = true; m_Targets.Count - 1 > 1 && flag != false;)
            {
                flag = false;
                for (int i = 0; i < m_Targets.Count - 1; i++)
                {
                    if (Vector3.Distance(gameObject.transform.position, m_Targets[i + 1].transform.position) <
                        Vector3.Distance(gameObject.transform.position, m_Targets[i].transform.position))
                    {
                        GameObject gameObject = m_Targets[i];
                        m_Targets[i] = m_Targets[i + 1];
                        m_Targets[i + 1] = gameObject;
                        flag = true;
                    }
                }
            }
        }
        /// <summary>
        /// Adds Enemy-tagged objects within 15 units that are not already listed, without
        /// re-sorting, so newcomers go to the end.
        /// </summary>
        private void RefreshTargets()
        {
            Collider[] SearchColliders = Physics.OverlapSphere(gameObject.transform.position, 15);

            foreach (Collider current in SearchColliders)
            {
                if (current.tag == "Enemy" && (!m_Targets.Contains(current.gameObject)))
                {
                    m_Targets.Add(current.gameObject);
                }
            }
        }
        /// <summary>
        /// With no targets at start it first scans three times (a beep and refresh each second) and
        /// then attacks. Otherwise it attacks first, waits 1 s and scans three times, and targets
        /// found by those final scans are not attacked. Both paths end by triggering Deactivating.
        /// </summary>
        IEnumerator Running()
        {
            yield return YieldContainer.Get(1);

            if (m_Targets.Count == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    m_Sound.Play("minibeep", 25, true);
                    RefreshTargets();
                    yield return YieldContainer.Get(1);
                }

                // Count is reread on each pass and Attacking calls RefreshTargets, so enemies
                // entering range mid-pass are appended and attacked in the same loop. A destroyed
                // entry makes LookToTarget return at once, yet Attacking still fires its volley.
                for (int i = 0; i != m_Targets.Count; i++)
                {
                    yield return StartCoroutine(LookToTarget(m_Targets[i]));
                    yield return StartCoroutine(Attacking(m_Targets[i]));
                }

                m_Animator.SetTrigger("Deactivating");
            }
            else
            {
                for (int i = 0; i != m_Targets.Count; i++)
                {
                    yield return StartCoroutine(LookToTarget(m_Targets[i]));
                    yield return StartCoroutine(Attacking(m_Targets[i]));
                }
                yield return YieldContainer.Get(1);

                for (int i = 0; i < 3; i++)
                {
                    m_Sound.Play("minibeep", 25, true);
                    RefreshTargets();
                    yield return YieldContainer.Get(1);
                }
                m_Animator.SetTrigger("Deactivating");
            }
        }
        /// <summary>
        /// Computes the goal rotation once from the unit direction to the target, so later target
        /// movement is ignored. Each fixed step lerps toward it by progress times m_RotationSpeed;
        /// with speed 5, 0.1 s gives factor 0.5 and 0.2 s gives 1. The coroutine ends when progress
        /// reaches 1, the target is destroyed or the target is 15 units or more away.
        /// </summary>
        IEnumerator LookToTarget(GameObject p_Target)
        {
            if (p_Target == null)
                yield break;
            Quaternion l_Rotation =
                Quaternion.LookRotation((p_Target.transform.position - gameObject.transform.position) /
                                        Vector3.Distance(gameObject.transform.position, p_Target.transform.position));
            float l_Progress = 0;

            while (p_Target != null && Vector3.Distance(p_Target.transform.position, gameObject.transform.position) < 15)
            {
                l_Progress += Time.deltaTime;

                if (l_Progress > 1)
                    l_Progress = 1;

                gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, l_Rotation, l_Progress * m_RotationSpeed);

                // Keeps only the yaw so the turret spins about the vertical axis even for targets
                // above or below it.
                gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, gameObject.transform.rotation.eulerAngles.y, 0));

                if (l_Progress >= 1)
                    yield break;

                yield return YieldContainer.FixedUpdate;
            }
        }
        /// <summary>
        /// Fires six shots 1/6 s apart (five waits, about 0.83 s). With the missile weapon it then
        /// waits 0.3 s, launches one missile and waits 1/6 s more. Shots follow the turret's
        /// current forward, not p_Target, and the closing RefreshTargets feeds Running's loop.
        /// </summary>
        IEnumerator Attacking(GameObject p_Target)
        {
            int l_Count = 0;

            while (true)
            {
                // When m_Sender is not the local player, the volley timing still runs but no
                // bullets are thrown.
                if (m_Sender == Player.local)
                {
                   Shot();
                }
                l_Count += 1;

                if (l_Count == 6)
                    break;

                yield return YieldContainer.Get(1f / 6f);
            }
            if (Weapon == WeaponType.MachinegunWithMissile)
            {
                yield return YieldContainer.Get(1f / 10 * 3);

                if (m_Sender == Player.local)
                {
                    RocketLaunch();
                }

                yield return YieldContainer.Get(1f / 6);
            }
            RefreshTargets();
        }
        IEnumerator Blink(Light p_Light)
        {
            p_Light.enabled = true;

            yield return YieldContainer.Get(0.1f);

            p_Light.enabled = false;
        }
        /// <summary>
        /// Casts up to 15 units from m_StartRayPoint toward m_EndRayPoint through m_LayerMask and
        /// returns true only if the first collider hit belongs to the target, so anything in
        /// between gives false.
        /// </summary>
        private bool TargetView(GameObject p_Target)
        {
            Ray l_Ray = new Ray(m_StartRayPoint.transform.position,
                (m_EndRayPoint.position - m_StartRayPoint.position) /
                Vector3.Distance(m_EndRayPoint.position, m_StartRayPoint.position));
            RaycastHit l_Raycast;
            Physics.Raycast(l_Ray, out l_Raycast, 15, m_LayerMask);

            if (l_Raycast.collider != null)
            {
                if (l_Raycast.collider.gameObject == p_Target)
                    return true;
            }
            return false;
        }






        /// <summary>
        /// Maximum degrees turned per step in Turning and AIDestroyTargets.
        /// </summary>
        public float rotateDelta = 2;
        /// <summary>
        /// Cooldown in seconds before allowShot is set again in Manual and AI modes.
        /// </summary>
        public float attackRatio = 0.5f;
        bool allowShot = false;
        RaycastHit hit;

        /// <summary>
        /// Chosen by AISearchTargets and consumed by AIDestroyTargets.
        /// </summary>
        GameObject activeTarget;
        /// <summary>
        /// Manual loop on fixed steps. When this object's ObjectModel is dead it closes the last
        /// GUI window, sets Off and stops. Otherwise it refills allowShot after attackRatio (0.5 s
        /// by default), adds the camera rotation to the sender's control angle and turns toward
        /// that yaw by at most rotateDelta degrees.
        /// </summary>
        IEnumerator Turning()
        {
            float progress = 0;
            var obj = GetComponent<ObjectModel>();

            while (true)
            {
                if (obj.isDead)
                {
                    GUICanvasSoul.Instance.CloseLastOpenedWindow();
                    m_Control = Control.Off;
                    yield break;
                }
                if (!allowShot)
                {
                    progress += Time.deltaTime;
                    if (progress >= attackRatio)
                    {
                        progress = 0;
                        allowShot = true;
                    }
                }

                m_Sender.control.Angle += CameraMovement.instance.rotation;

                gameObject.transform.rotation = Quaternion.RotateTowards(gameObject.transform.rotation, Quaternion.Euler(Vector3.up * m_Sender.control.Angle), rotateDelta);

                yield return YieldContainer.FixedUpdate;

            }
        }

        /// <summary>
        /// Rewrites the turret's position after each render to where it stood at start, until
        /// stayPosition becomes Vector3.zero; a turret standing at the origin would stop at once.
        /// </summary>
        public IEnumerator StayStill()
        {
            stayPosition = transform.position;
            while (true)
            {
                if (stayPosition == Vector3.zero)
                    yield break;
                transform.position = stayPosition;
                yield return YieldContainer.Render;
            }
        }

        /// <summary>
        /// Ignored while cooling down. Otherwise it fires locally at the player's aim point and
        /// sends the chosen barrel through WorldSync.FinalTurretShot.
        /// </summary>
        void AttackEvent()
        {
            if (allowShot)
            {
                allowShot = false;

                m_ShotFlag = !m_ShotFlag;

                ManualShot(m_Sender.Input.AimPoint, m_ShotFlag);
                WorldSync.FinalTurretShot(m_ShotFlag);
            }
        }


        /// <summary>
        /// Plays the sound, flash and particles of the barrel picked by l_ShotFlag (true left,
        /// false right); a TurretBullet is thrown only when l_Sync is true. The bullet direction
        /// keeps the turret's forward x and z and takes y from the unit vector toward hitPoint, so
        /// the aim sets the pitch and the heading sets the yaw.
        /// </summary>
        public void ManualShot(Vector3 hitPoint, bool l_ShotFlag, bool l_Sync = true)
        {
            m_Sound.Play("TurretShot", 20, true);
            if (l_ShotFlag)
            {
                if (l_Sync)
                {
                    Vector3 direction = new Vector3(transform.forward.x,
                                    (hitPoint - m_LeftBulletPoint.position).normalized.y, transform.forward.z);
                    ItemModel.Throw(new Item("TurretBullet"), m_LeftBulletPoint.position - transform.position, direction * m_BulletSpeed, GetComponentInParent<ObjectModel>(), true);
                }
                StartCoroutine(Blink(m_LeftLight));
                m_LeftParts.Play();
            }
            else
            {
                if (l_Sync)
                {
                    Vector3 direction = new Vector3(transform.forward.x,
                                    (hitPoint - m_RightBulletPoint.position).normalized.y, transform.forward.z);
                    ItemModel.Throw(new Item("TurretBullet"), m_RightBulletPoint.position - transform.position, direction * m_BulletSpeed, GetComponentInParent<ObjectModel>(), true);
                }
                StartCoroutine(Blink(m_RightLight));
                m_RightParts.Play();
            }
        }


        /// <summary>
        /// Starts the AI loops without the retagging and sound done by Activate's AI branch.
        /// </summary>
        public void ActivateAI()
        {
            StartCoroutine(AISearchTargets());
            StartCoroutine(AIDestroyTargets());
        }
        /// <summary>
        /// Every 0.5 s it drops destroyed entries and picks the nearest non-dead target. Entry 0 is
        /// the starting choice and stays chosen if nothing alive is nearer, even when it is dead.
        /// With no entries it clears activeTarget and rechecks every frame, and it sets Off and
        /// stops once this object's ObjectModel is dead.
        /// </summary>
        IEnumerator AISearchTargets()
        {
            var obj = GetComponent<ObjectModel>();

            while (true)
            {
                if (obj.isDead)
                {
                    m_Control = Control.Off;
                    yield break;
                }
                m_Targets.RemoveAll(t => t == null);
                if (m_Targets.Count == 0)
                {
                    activeTarget = null;
                    yield return null;
                    continue;
                }
                else
                {
                    GameObject target = m_Targets[0];
                    activeTarget = target;
                    float distance = Vector3.Distance(transform.position, m_Targets[0].transform.position);
                    int TargetsCount = m_Targets.Count;

                    foreach (GameObject i in m_Targets)
                    {
                        if (i.GetComponent<ObjectModel>().isDead)
                            continue;
                        float object_distance = Vector3.Distance(transform.position, i.transform.position);
                        if (distance > object_distance)
                        {
                            distance = object_distance;
                            target = i;
                            activeTarget = i;
                        }
                    }
                    yield return YieldContainer.Get(0.5f);
                    continue;
                }
            }
        }
        /// <summary>
        /// Per-frame loop that runs until m_Control is Off. It waits for a target, removes dead
        /// ones from the list, refills the cooldown and turns toward the target's yaw. Only when
        /// m_Sender is set does it fire alternating barrels at a point 0.5 units above the target.
        /// </summary>
        IEnumerator AIDestroyTargets()
        {
            float progress = 0;
            yield return null;
            while (m_Control != Control.Off)
            {
                if (!activeTarget)
                {
                    activeTarget = null;
                    yield return null;
                    continue;
                }

                if (activeTarget.GetComponent<ObjectModel>().isDead)
                {
                    m_Targets.Remove(activeTarget);
                    activeTarget = null;
                    yield return null;
                    continue;
                }

                if (!allowShot)
                {
                    progress += Time.deltaTime;
                    if (progress >= attackRatio)
                    {
                        progress = 0;
                        allowShot = true;
                    }
                }

                // Yaw from atan(dx/dz) in degrees, plus 180 when the target has lower z; for
                // example dx 1 and dz -1 give -45, then 135.
                float rotationAngle = Mathf.Atan
                    ((activeTarget.transform.position.x - transform.position.x) /
                    (activeTarget.transform.position.z - transform.position.z)) * Mathf.Rad2Deg;

                if (activeTarget.transform.position.z < gameObject.transform.position.z)
                    rotationAngle += 180;

                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(Vector3.up * rotationAngle), rotateDelta);




                if (!m_Sender)
                {
                    yield return null;
                    continue;
                }

                // The dot product of two unit vectors is the cosine of their angle. Times Rad2Deg
                // above 50 means a cosine above about 0.873, so the turret fires only within about
                // 29 degrees of forward.
                if (Vector3.Dot((activeTarget.transform.position - transform.position).normalized, transform.forward) * Mathf.Rad2Deg > 50)
                    if (allowShot)
                    {
                        m_ShotFlag = !m_ShotFlag;
                        allowShot = false;
                        ManualShot(activeTarget.transform.position + Vector3.up * 0.5f, m_ShotFlag);
                        WorldSync.FinalTurretShot(m_ShotFlag);
                    }
                yield return null;
            }
        }



        /// <summary>
        /// Automatic shot: flips barrels, throws a Bullet straight along forward from the barrel's
        /// offset to the parent, credited to Model and the sender's owner, then flashes that side.
        /// </summary>
        void Shot()
        {
            m_ShotFlag = !m_ShotFlag;
            m_Sound.Play("TurretShot", 20, true);
            var where = (m_ShotFlag == false) ? m_RightBulletPoint.position : m_LeftBulletPoint.position;
            var from = where - transform.parent.position;

            ItemModel.Throw(new Item("Bullet"), from, transform.forward * m_BulletSpeed, Model, m_Sender.owner, true);

            var light = (!m_ShotFlag) ? m_RightLight : m_LeftLight;
            StartCoroutine(Blink(light));
            var parts = (!m_ShotFlag) ? m_RightParts : m_LeftParts;
            parts.Play();
        }

        /// <summary>
        /// Launch offset is taken relative to the parent transform, as in Shot.
        /// </summary>
        void RocketLaunch()
        {
            var from = m_MissileSpawn.position - transform.parent.position;
            ItemModel.Throw(new Item("Missile"), from, transform.forward * m_MissileSpeed, Model, m_Sender.owner, true);

            m_Sound.Play("TurretRocketLaunch", 20, true);
        }







        /// <summary>
        /// Off is set by Deactivate in Manual mode and by Turning or AISearchTargets on death, and
        /// it ends AIDestroyTargets.
        /// </summary>
        public enum Control
        {
            Automatic,
            Manual,
            AI,
            Off
        }
        /// <summary>
        /// Only MachinegunWithMissile adds a missile to Automatic mode's volley.
        /// </summary>
        public enum WeaponType
        {
            Machinegun,
            MachinegunWithMissile,

        }
    }
}
