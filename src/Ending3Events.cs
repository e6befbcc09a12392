/*
 * Shows the odd-numbered boy-and-dad lines, 1 and 3 over Kid and 5 over Dad; Daddy also starts the
 * ending music, as Ending3's sayHelp does.
 */
using UnityEngine;

public class Ending3Events : MonoBehaviour {
    public GameObject Dad;
    public GameObject Kid;

    private void What() {
        GUICanvasSoul.Instance.InstDialog(Kid, "Dialog:M3Endings:BoyDad_1".T(), true, 5, 30, 0, false);
    }

    private void Daddy() {
        GUICanvasSoul.Instance.InstDialog(Kid, "Dialog:M3Endings:BoyDad_3".T(), true, 5, 30, 0, false);
        BackgroundMusic.Instance.PlayEndingMusic("Ending");
    }

    private void WhoAreYou() {
        GUICanvasSoul.Instance.InstDialog(Dad, "Dialog:M3Endings:BoyDad_5".T(), true, 5, 30, 0, false);
    }
}
