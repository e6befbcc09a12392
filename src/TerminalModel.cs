/*
 * Replaces the base death with a broken-electronics effect. It turns off the teleport electronics
 * in the GUI, hides objects, plays sparks and makes the monitor emission materials flicker until
 * the component is disabled.
 */
using System.Collections;
using UnityEngine;

public class TerminalModel : ObjectModel {
    public ParticleSystem badElectornic;
    public Renderer roomElectronic1;
    public Renderer roomElectronic2;
    public GameObject objects;

    public override void Die() {
        GUICanvasSoul.Instance.GameInterface.TeleportState.SetElectronics(false);
        badElectornic.Play();
        objects.SetActive(false);
        // Renderer.materials returns per-renderer instances named with an " (Instance)" suffix, so
        // this matches the monitor material on each renderer.
        for (var i = 0; i < roomElectronic1.materials.Length; i++) {
            if (roomElectronic1.materials[i].name == "Monitor3Emission (Instance)") {
                StartCoroutine(ElectronicBroken(roomElectronic1.materials[i]));
            }
        }
        for (var i = 0; i < roomElectronic2.materials.Length; i++) {
            if (roomElectronic2.materials[i].name == "Monitor3Emission (Instance)") {
                StartCoroutine(ElectronicBroken(roomElectronic2.materials[i]));
            }
        }
        var sounds = gameObject.AddComponent<Sound>();
        sounds.Play("mini_spark", 25f);
        // base.Die is not called, so isDead is set here.
        isDead = true;
    }

    private IEnumerator ElectronicBroken(Material material) {
        var count = false;
        while (true) {
            if (count) {
                material.SetColor("_EmissionColor", Color.red);
            }
            else {
                material.SetColor("_EmissionColor", Color.black);
            }
            count = !count;
            // Alternates red and black, waiting a random 0 to 0.3 seconds between switches.
            yield return YieldContainer.Get(Random.Range(0f, 0.3f));
        }
    }

    private void OnDisable() {
        StopAllCoroutines();
    }
}
