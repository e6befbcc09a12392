/*
 * Each frame, while enabled, places this object at the target's position plus a fixed offset.
 */
using UnityEngine;

public partial class FollowObject : MonoBehaviour {

    public Transform target;
    public Vector3 deltaPos;
    Transform thisTransform;
    public bool isEnebled = true;

    void Start()
    {
        thisTransform = transform;
    }

    void Update () 
    {
        if (isEnebled)
        {
            thisTransform.position = target.position + deltaPos;
        }
    }

}
