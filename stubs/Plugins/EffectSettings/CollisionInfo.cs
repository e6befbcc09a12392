// Stand-in for CollisionInfo (VFX pack): the event data of an effect collision.
using System;
using UnityEngine;

public class CollisionInfo : EventArgs
{
    public RaycastHit Hit;
}
