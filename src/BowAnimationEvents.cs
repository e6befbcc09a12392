/*
 * Animation events show the arrow object for a nonzero state and hide it for 0.
 */
using UnityEngine;

public class BowAnimationEvents : MonoBehaviour {

    [SerializeField]
    private GameObject arrow;

    public void SetArrowActive(int state)
    {
        arrow.SetActive(state != 0);
    }
}
