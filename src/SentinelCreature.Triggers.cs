/*
 * Disables its aura along with the attack trigger, and switches itself off entirely (flag,
 * collider and aura) as soon as one living target that is not the attacker and not already a
 * receiver enters it, so each activation is spent on one contact.
 */
using UnityEngine;

public class AuraTrigger : AttackTrigger 
{
    private EffectAura aura;

    protected override void Start()
    {
        aura = GetComponent<EffectAura>();
        base.Start();
    }

    public override void Active(bool active, bool strong = false) 
    {
        aura.enabled = active;
        base.Active(active, strong);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isActive) return;
        var target = other.GetComponentInParent<ObjectModel>();
        if (target == null || recievers.Contains(target) || target == attacker || target.isDead) return;

        isActive = false;
        coll.enabled = false;
        aura.enabled = false;
    }
}
