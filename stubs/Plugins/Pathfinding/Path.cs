// Stand-in for Pathfinding.Path and PathCompleteState: a path request, its state and the points found.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public enum PathCompleteState
    {
        NotCalculated = 0,
        Error = 1,
        Complete = 2
    }

    public class Path
    {
        private readonly List<object> claimed = new List<object>();

        public PathCompleteState CompleteState { get; internal set; }

        public bool error => CompleteState == PathCompleteState.Error;

        public List<Vector3> vectorPath = new List<Vector3>();

        public void Claim(object o)
        {
            if (!claimed.Contains(o))
            {
                claimed.Add(o);
            }
        }

        public void Release(object o)
        {
            claimed.Remove(o);
        }
    }
}
