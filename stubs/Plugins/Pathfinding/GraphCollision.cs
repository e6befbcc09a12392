// Stand-in for Pathfinding.GraphCollision: how a grid scan finds node heights and obstacles through UnityEngine.Physics.
using UnityEngine;

namespace Pathfinding
{
    public class GraphCollision
    {
        public bool collisionCheck = true;
        public float diameter = 1f;
        public float collisionOffset;
        public LayerMask mask;
        public bool heightCheck = true;
        public float fromHeight = 100f;
        public LayerMask heightMask = -1;
        // A* defaults this to true; here a node without ground below stays walkable, at the graph's height.
        public bool unwalkableWhenNoGround;

        internal bool Check(ref Vector3 position, float nodeSize)
        {
            if (heightCheck)
            {
                RaycastHit hit;
                if (Physics.Raycast(position + Vector3.up * fromHeight, Vector3.down, out hit, fromHeight + 0.005f, heightMask))
                {
                    position = hit.point;
                }
                else if (unwalkableWhenNoGround)
                {
                    return false;
                }
            }
            return !collisionCheck || !Physics.CheckSphere(position + Vector3.up * collisionOffset, diameter * nodeSize * 0.5f, mask);
        }
    }
}
