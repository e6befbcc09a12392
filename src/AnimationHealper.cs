/*
 * Receives animation events for a player rig and passes them to that rig's Player: hit triggers
 * toggled by index, shooting, throwing, weapon visibility and standing state. Start pairs each hit
 * collider with an AttackTrigger and shares the collider list with a helper on the Animator's
 * object. Equipping puts the weapon's collider and trigger at index 0 of both lists, so event
 * indices count from there. Attacks, shots and throws run only for the local player, while visual
 * steps run on every instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationHealper : MonoBehaviour
{
	public List<Collider> HitColliders = new List<Collider>();
	public List<AttackTrigger> AttackTriggers = new List<AttackTrigger> ();
	List<string> HitableTags = new List<string> () {
		"Enemy",
		"Mining",
		"Player"
	};
    Player player;
    AttackTrigger equippedWeapon;

    private void Start()
    {
        player = GetComponentInParent<Player>();
        Animator anim = GetComponentInChildren<Animator>();
        // The Animator's object gets the same list instance, not a copy. Colliders that already
        // carry an AttackTrigger have that trigger added to AttackTriggers. Null colliders are
        // skipped, so that list can be shorter than HitColliders.
        if (HitColliders != null && HitColliders.Count > 0 && anim != null)
        {
            AnimationHealper animHealper = anim.GetComponent<AnimationHealper>();
            if (animHealper == null) animHealper = anim.gameObject.AddComponent<AnimationHealper>();
            foreach (Collider c in HitColliders)
            {
                AttackTrigger at = c != null ? c.gameObject.GetComponent<AttackTrigger>() : null;
                if (c != null)
                    AttackTriggers.Add(at ? at : c.gameObject.AddComponent<AttackTrigger>());
            }
            animHealper.HitColliders = HitColliders;
        }
    }

    /// <summary>
    /// The weapon must carry a Collider. Its collider starts disabled, and the new AttackTrigger
    /// goes to index 0, so a trigger that was at index 0 moves to 1.
    /// </summary>
    public void EquipNewWeapon(GameObject weapon)
    {
        Collider col = weapon.GetComponent<Collider>();
        HitColliders.Insert(0, col);
        col.enabled = false;
        equippedWeapon = weapon.AddComponent<AttackTrigger>();
        AttackTriggers.Insert(0, equippedWeapon);
    }

    public void UnequipWeapon()
    {
        // Removes index 0 of both lists, matching the inserts in EquipNewWeapon; with no weapon
        // tracked, both lists stay unchanged.
        if(!equippedWeapon) return;
        AttackTriggers.RemoveAt(0);
        HitColliders.RemoveAt(0);
        equippedWeapon = null;
    }

    public void EnableCollider(int index)
    {
        EnableCollider(index, false);
    }

    public void EnableColliderStrong(int index)
    {
        EnableCollider(index, true);
    }



    /// <summary>
    /// Both public event entry points call this; strong is passed on to AttackTrigger.Active. The
    /// attack sound plays even when index has no trigger, and an index at or past the list count,
    /// or a null slot, is ignored.
    /// </summary>
    void EnableCollider(int index, bool strong)
    {
        if (!player.isLocal) return;
        if (player.sound) player.sound.Play(SoundType.Attack, 10f);
        if (AttackTriggers.Count > index && AttackTriggers[index] != null)
        {
            this.AttackTriggers[index].Active(true, strong);
        }
    }

    public void DisableCollider(int index)
    {
        if (!player.isLocal) return;
        if (AttackTriggers.Count > index && AttackTriggers[index] != null)
        {
            this.AttackTriggers[index].Active(false, false);
        }
    }

    public void Shoot()
    {
        // Remote copies only play the revolver sound for pistol weapons; only the local player
        // performs the actual shot.
        if (!player.isLocal)
        {
            if (player.equipment.WeaponData != null && player.equipment.WeaponData.hit == WeaponHit.Pistol && player.sound)
            {
                player.sound.Play(SoundType.RevolverFire, 30);
            }
            return;
        }
        player.Shoot();
    }

    public void CanShoot()
    {
        if (!player.isLocal) return;
        player.control.CanShoot();
    }

    public void CanShootTwice()
    {
        if (!player.isLocal) return;
        player.control.CanShootTwice();
    }

    public void StartShoot()
    {
        // Runs on every instance, so remote players also animate the weapon; it needs an Animator
        // under the weapon transform.
        player.equipment.WeaponTransfrom.GetComponentInChildren<Animator>().SetTrigger("Shot");
    }

    public void StartAim()
    {
        player.equipment.WeaponTransfrom.GetComponentInChildren<Animator>().SetTrigger("Prepare");
    }

    public void ThrowItem()
    {
        if (!player.isLocal) return;
        player.ThrowCurrentActiveItem();
        player.control.OnThrowItem();
    }

    public void ThrowItemStrong()
    {
        // Hiding comes before the local check so every instance hides the weapon; ThrowEnd shows
        // it again.
        player.equipment.SetWeaponShown(false);
        if (!player.isLocal) return;
        player.ThrowCurrentWeapon();
    }

    public void ThrowHandStone()
    {
        player.equipment.SetWeaponShown(false);
        if (!player.isLocal) return;
        player.ThrowCurrentWeapon();
        player.control.OnThrowItem();
    }

    public void ThrowEnd()
    {
        player.equipment.SetWeaponShown(true);
    }

    public void OnLie()
    {
        player.control.standed = false;
    }

    public void Standed()
    {
        player.control.standed = true;
        // With no player object in the GUI, only the standing flag changes. The skip-tutorial
        // window opens only when saves exist and the first tutorial step is not complete.
        if (GUICanvasSoul.Instance.PlayerObject == null) return;
        if (Save.GetSaves().Count != 0 && !TutorialHintSystem.Instance.FirstStep.IsComplete)
        {
            GUICanvasSoul.Instance.ShowSkipTutorialWindow();
        }
    }
}
