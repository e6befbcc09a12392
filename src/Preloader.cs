using UnityEngine;

[ExecuteInEditMode]
public class Preloader : MonoBehaviour {
    public void Start()
    {
        // Destroys itself in builds or Play mode, so it survives only while editing.
        if (!Application.isEditor || Application.isPlaying)
            Destroy(gameObject);
    }
    public void Update() {
        // Each Update, including edit-mode ones, deactivates every direct child.
        foreach (Transform child in transform) {
            child.gameObject.SetActive(false);
        }
    }
}
