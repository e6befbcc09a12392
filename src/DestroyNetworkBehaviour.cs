using UnityEngine;
using UnityEngine.Networking;

public class DestroyNetworkBehaviour : MonoBehaviour {
}
