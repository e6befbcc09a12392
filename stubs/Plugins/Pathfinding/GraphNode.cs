// Stand-in for Pathfinding.GraphNode: one node of a graph, with its position, walkability and connected area.
namespace Pathfinding
{
    public class GraphNode
    {
        internal readonly int index;
        public Int3 position;

        internal GraphNode(int index)
        {
            this.index = index;
        }

        public bool Walkable { get; set; }

        public uint Area { get; internal set; }
    }
}
