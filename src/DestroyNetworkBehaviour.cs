/*
 * Declares a component with no members of its own beyond what MonoBehaviour provides.
 */
using UnityEngine;

public class DestroyNetworkBehaviour : MonoBehaviour {
}
