// Stand-in for the A* pathfinding asset (AstarPath, Pathfinding): the scene's pathfinder component
// holding its heuristic setting.
using UnityEngine;

namespace Pathfinding
{
    public enum Heuristic { Euclidean, None }
}

public class AstarPath : MonoBehaviour
{
    public Pathfinding.Heuristic heuristic = Pathfinding.Heuristic.Euclidean;
}
