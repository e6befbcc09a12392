/*
 * Plays a hit animation on each hit and reports a fifth of the damage as experience in a popup and
 * return value, while death and health changes do nothing.
 */
using UnityEngine;

public class Dummy : ObjectModel
{
    Animator animator = null;

    public Dummy()
        : base()
    {

    }

    protected override void Start()
    {
        animator = GetComponent<Animator>();
    }

    public override float GetHit(ObjectModel attacker, Vector3 point, float damage, bool isCrit, bool sync = true)
    {
        animator.ResetTrigger("Hit");
        animator.SetTrigger("Hit");

        float dmg = base.GetHit(attacker, point, damage, isCrit, sync);

        PopUpWorld.Show("Dialog:S12HomeSweetHome:HitExp".T().Replace("[exp]", (dmg * 0.2f).ToString("F2")), attacker.transform.position + Vector3.up * 2);

        // For 50 damage, the popup shows 10.00 and 10 is returned.
        return dmg * 0.2f;
    }

    public override void Die()
    {
    }

    protected override void HealtChanged(Stat health)
    {
    }

}
