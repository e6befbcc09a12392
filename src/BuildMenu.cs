/*
 * Fills the build window: each direct child transform is a slot whose name is used as the building
 * id for a new BuildButton placed at its centre. Opening registers the window with GUICanvasSoul
 * and marks the build menu open. CloseWindow clears that flag and destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildMenu : MonoBehaviour {

    public BuildButton buttonPrefab;
    private List<RectTransform> places;
    private GUICanvasSoul canvassoul;

    private void Start() {
        places = new List<RectTransform>();
        foreach (RectTransform place in transform) {
            places.Add(place);
        }
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.GUICanvasBuildWindow = this;
        canvassoul.buildOpen = true;
        foreach (RectTransform place in places) {
            BuildButton button = Instantiate(buttonPrefab);
            button.transform.SetParent(place, false);
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = Vector3.zero;
            button.Init(place.name, this);
        }
        TutorialHintSystem.Instance.OpenBuildMenuStep.Complete();
    }

    public void CloseWindow() {
        TutorialHintSystem.Instance.ClickShelterStep.Complete();
        canvassoul.buildOpen = false;
        Destroy(gameObject);
    }
}
