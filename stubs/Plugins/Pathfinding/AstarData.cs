// Stand-in for Pathfinding.AstarData: the graphs of an AstarPath.
namespace Pathfinding
{
    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];
    }
}
