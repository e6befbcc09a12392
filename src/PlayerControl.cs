using System.Collections;
using UnityEngine;

/// <summary>
/// Moves and turns the player and drives its animator. Hits, throws and shots happen on animation
/// events (AnimationHealper); the locks set here are released by those events or, for attacks and
/// standing up, after the clip time.
/// </summary>
public class PlayerControl : Control
{
    [SerializeField] private float m_RotationSpeed = 720f;
    [SerializeField] private float m_SprintFactor = 1.6f;
    [SerializeField] private float m_AttackTime = 0.7f;
    [SerializeField] private float m_StandUpTime = 2f;
    [SerializeField] private float m_ShootForce = 3f;
    [SerializeField] private float m_FlareSpeed = 15f;
    [SerializeField] private FlareGunBulletScript m_FlareBulletPrefab;

    public bool canShoot;
    public bool canThrow = true;
    public bool Cutscene;
    public bool cutsceneThrow;
    public bool isSpecialWalk;

    private Player player;
    private Coroutine m_Attacking;
    private Coroutine m_Standing;
    private int m_Shots;
    private bool m_Standed = true;
    private bool m_RotationBlocked;

    public bool Initialized { get; private set; }

    /// <summary>
    /// Facing angle last requested through Rotation.
    /// </summary>
    public float Angle { get; set; }

    /// <summary>
    /// False while lying or getting up; hits and pickups wait for it.
    /// </summary>
    public bool standed
    {
        get { return m_Standed; }
        set { m_Standed = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        player = GetComponent<Player>();
    }

    protected override void Start()
    {
        base.Start();
        Initialized = true;
    }

    public void setCanMove(string key, bool value)
    {
        canMove[key] = value;
    }

    public void setCanAttack(string key, bool value)
    {
        canAttack[key] = value;
    }

    /// <summary>
    /// Blocks attacks and turning together, e.g. while inside a building or building one.
    /// </summary>
    public void SetBlockAttackAndRotation(bool block)
    {
        canAttack["Block"] = !block;
        m_RotationBlocked = block;
    }

    /// <summary>
    /// Walks along the direction at the speed stat, faster while sprinting. Returns how much of a
    /// full walk this frame was, 0 when standing still.
    /// </summary>
    public override float Move(Vector3 direction, float intensity)
    {
        float walk = CanMove && !Cutscene && isEnable && direction.sqrMagnitude > 0 ? intensity : 0f;
        float velocity = walk * speed.value * Stat.baseSpeed * (player.InSprint ? m_SprintFactor : 1f);
        isMoving = walk > 0;
        moveVector = direction.normalized * velocity;
        if (controller != null && controller.enabled)
        {
            controller.SimpleMove(moveVector);
        }
        animatorSetFloat("Speed", velocity);
        animatorSetBool("SpecialWalk", isSpecialWalk);
        return walk;
    }

    public override void Rotation(float angle, float moveAngle)
    {
        Angle = angle;
        if (m_RotationBlocked || !CanMove || Cutscene || !isEnable)
        {
            return;
        }
        float y = Mathf.MoveTowardsAngle(transform.eulerAngles.y, angle, m_RotationSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Euler(0f, y, 0f);
    }

    public void SetLegOrientation(float angle)
    {
        animatorSetFloat("LegOrientation", angle);
    }

    /// <summary>
    /// Held attack: while attacking is set, each ended attack chains into the next one.
    /// </summary>
    public void Attack(bool attacking)
    {
        isAttacking = attacking;
        if (attacking && CanAttack)
        {
            Attack();
        }
    }

    public override void Attack()
    {
        StartAttack("Attack");
    }

    /// <summary>
    /// Locks attacks for one attack animation. AttackStateAnimation ends it on the state exit; the
    /// timer ends it when no state exit comes.
    /// </summary>
    private void StartAttack(string trigger)
    {
        canAttack["Attack"] = false;
        animatorSetTrigger(trigger);
        if (m_Attacking != null)
        {
            StopCoroutine(m_Attacking);
        }
        m_Attacking = StartCoroutine(Attacking());
    }

    private IEnumerator Attacking()
    {
        yield return new WaitForSeconds(m_AttackTime);
        m_Attacking = null;
        bool value;
        if (canAttack.TryGetValue("Attack", out value) && !value)
        {
            EndOfAttackState();
        }
    }

    public void OnStartStrongAttack()
    {
        animatorSetBool("StrongAttack", true);
    }

    public void OnFailure()
    {
        animatorSetBool("StrongAttack", false);
    }

    public void OnSuccessMelee(Item weapon)
    {
        animatorSetBool("StrongAttack", false);
        StartAttack("StrongHit");
    }

    public void OnSuccessThrow(Item weapon)
    {
        animatorSetBool("StrongAttack", false);
        canThrow = false;
        StartAttack("StrongThrow");
    }

    public void SetThrowHandStone()
    {
        if (!canThrow)
        {
            return;
        }
        canThrow = false;
        StartAttack("ThrowHandStone");
    }

    /// <summary>
    /// Throws the active inventory item, unless a cutscene or building forbids it.
    /// </summary>
    public void SetThrow()
    {
        if (!canThrow || !CanAttack || player.inventory.active == null)
        {
            return;
        }
        animatorSetTrigger("Throw");
    }

    public void OnThrowItem()
    {
        canThrow = true;
    }

    public void CanShoot()
    {
        m_Shots = 1;
        canShoot = true;
    }

    public void CanShootTwice()
    {
        m_Shots = 2;
        canShoot = true;
    }

    /// <summary>
    /// Fires one piece of the equipped ammunition the weapon takes (arrows, rounds) at the point.
    /// Without such ammunition nothing is fired.
    /// </summary>
    public void Shoot(Vector3 point)
    {
        m_Shots--;
        canShoot = m_Shots > 0;

        Equipment equipment = player.equipment;
        Weapon weapon = equipment.WeaponData;
        Item ammo = equipment.GetItem(ItemType.Arrow);
        if (weapon.ammos == null || ammo == null || System.Array.IndexOf(weapon.ammos, ammo.id) < 0)
        {
            return;
        }

        Item shot;
        if (ammo.count > 1)
        {
            ammo.count--;
            shot = new Item(ammo.id, 1);
            shot.health = ammo.health;
        }
        else
        {
            shot = equipment.Pop(ItemType.Arrow);
        }

        Vector3 from = equipment.WeaponTransfrom.position;
        Vector3 direction = (point - from).normalized;
        if (direction == Vector3.zero)
        {
            direction = transform.forward;
        }
        player.sound.Play(weapon.hit == WeaponHit.Pistol ? SoundType.RevolverFire : SoundType.Throw, 10f);
        ItemModel.Throw(shot, from, direction * m_ShootForce, player, player.owner, true, true, Quaternion.LookRotation(direction).eulerAngles);
        player.NotifyObservers();
    }

    public void SetLie()
    {
        if (m_Standing != null)
        {
            StopCoroutine(m_Standing);
            m_Standing = null;
        }
        standed = false;
        canMove["Lie"] = false;
        canAttack["Lie"] = false;
        animatorSetTrigger("Lie");
    }

    /// <summary>
    /// Gets up from lying; the Standed animation event or the stand-up time ends it.
    /// </summary>
    public void SetStanding()
    {
        animatorSetTrigger("FinishLie");
        if (m_Standing != null)
        {
            StopCoroutine(m_Standing);
        }
        m_Standing = StartCoroutine(Standing());
    }

    private IEnumerator Standing()
    {
        yield return new WaitForSeconds(m_StandUpTime);
        m_Standing = null;
        standed = true;
        canMove["Lie"] = true;
        canAttack["Lie"] = true;
    }

    public void SetEating()
    {
        animatorSetTrigger("Eating");
    }

    public void OnDie()
    {
        isAttacking = false;
        canShoot = false;
        standed = false;
        animatorSetBool("StrongAttack", false);
    }

    /// <summary>
    /// Hit and run animation sets of the weapon in hand, as animator values.
    /// </summary>
    public void ItemEquiped(float hit, float run)
    {
        animatorSetFloat("HitType", hit);
        animatorSetFloat("RunType", run);
    }

    /// <summary>
    /// Raises the flare gun, fires a flare straight up and lowers it; the player stands still
    /// meanwhile.
    /// </summary>
    public IEnumerator SetFlareGunning(Item item)
    {
        setCanMove("FlareGun", false);
        setCanAttack("FlareGun", false);
        animatorSetTrigger("FlareGun");
        yield return new WaitForSeconds(1f);
        if (m_FlareBulletPrefab != null)
        {
            FlareGunBulletScript flare = Instantiate(m_FlareBulletPrefab, transform.position + 2.5f * Vector3.up, Quaternion.identity);
            flare.GetComponent<Rigidbody>().velocity = Vector3.up * m_FlareSpeed;
        }
        player.sound.Play(SoundType.RevolverFire, 30f);
        yield return new WaitForSeconds(1f);
        setCanMove("FlareGun", true);
        setCanAttack("FlareGun", true);
    }
}
