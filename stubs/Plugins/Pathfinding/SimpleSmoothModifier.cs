// Stand-in for SimpleSmoothModifier (A* Pathfinding Project): the path smoother on a Seeker; paths are left as found.
using UnityEngine;

public class SimpleSmoothModifier : MonoBehaviour
{
}
