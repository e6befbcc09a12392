using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Frostguy creature.
/// </summary>
public class FrostguyCreature : Creature {

	//
	// Protected: TARGETING
	//

	protected override IEnumerable<BaseStateFactory> GenerateStateFactories() {
		// Order of the factories is the order the creature considers its states: hunt first, then
		// patrol, then idle.
		var ret = new List<BaseStateFactory>();
		ret.Add(new FrostguyHuntStateFactory(this));
		ret.Add(new PatrolStateFactory(this));
		ret.Add(new IdleStateFactory(this));
		return ret;
	}

	public override TargetType MyTargetType(ObjectModel target) {
		var type = base.MyTargetType(target);
		// A non-burning Burner that would be an easy enemy is ignored entirely; a burning one
		// stays an easy enemy so the hunt state can put it out.
		return target is Burner && type == TargetType.EasyEnemy ? (target as Burner).IsBurning ? TargetType.EasyEnemy : TargetType.None : type;
	}

	//
	// Protected: Construction
	//

	/// <summary>
	/// Hunt state specialization.
	/// </summary>
	protected class FrostguyHuntStateFactory : HuntStateFactory {
		private readonly FrostguyCreature creature;

		public FrostguyHuntStateFactory(FrostguyCreature creature) : base(creature) {
			this.creature = creature;
		}

		protected override BaseState CreateState() {
			return new FrostguyHuntState(creature);
		}
	}

	/// <summary>
	/// Hunt state specialization.
	/// </summary>
	protected class FrostguyHuntState : HuntState {
		private readonly FrostguyCreature creature;

		public FrostguyHuntState(FrostguyCreature creature) : base(creature) {
			if (creature == null) {
				throw new System.ArgumentNullException("creature");
			}

			this.creature = creature;
		}

		public override IEnumerator Updating() {
			creature.sound.Ambient(SoundType.Hunt, 10f);
			creature.SetTarget(creature.ClosestEasyEnemy);
			// Stops this pass when no target was found or it died; the next update picks a new
			// one.
			if (creature.target == null || creature.target.isDead) { yield break; }
			var dist = Vector3.Distance(creature.position, creature.target.position);
			var isNear = dist < creature.attackRange.value;

			// 攻击, 如果足够靠近的话
			if(isNear && creature.canAttack) {
				// Burners are extinguished instead of attacked, so a burning target takes no
				// damage from this creature.
				if(creature.target is Burner) {
					(creature.target as Burner).Extinguish(true);
				}
				else {
					creature.AttackTarget();
				}
			}
			// 不够靠近的话
			else if (creature.canFind) {
				// 继续寻路, 最好是追猎目标
				yield return creature.Finding(creature.target, 0f);
			}
		}
	}
}
