/*
 * Plays its particle system after the base death handling.
 */
using UnityEngine;

public class FinalTurretModel : ObjectModel {
    [Header("This turret")]
    public ParticleSystem particles;

    public override void Die() {
        base.Die();
        particles.Play();
    }
}
