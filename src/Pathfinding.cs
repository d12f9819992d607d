using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* over the scene's GridManager with a Manhattan estimate, four ways, never entering blocked
/// cells.
/// </summary>
public class Pathfinding : MonoBehaviour
{
    private GridManager gridManager;

    /// <summary>
    /// Returns the nodes after start up to and including target, or null when either cell is off
    /// the grid, the target is blocked, or no path exists.
    /// </summary>
    public List<Node> FindPath(Vector2Int start, Vector2Int target)
    {
        if (gridManager == null)
        {
            gridManager = FindObjectOfType<GridManager>();
        }

        Node startNode = gridManager.GetNode(start);
        Node targetNode = gridManager.GetNode(target);
        if (startNode == null || targetNode == null || !targetNode.isWalkable)
        {
            return null;
        }

        List<Node> openSet = new List<Node> { startNode };
        HashSet<Node> closedSet = new HashSet<Node>();
        startNode.gCost = 0;
        startNode.hCost = Distance(startNode, targetNode);
        startNode.parent = null;

        while (openSet.Count > 0)
        {
            // Ambil node dengan fCost terkecil
            Node current = openSet[0];
            foreach (Node node in openSet)
            {
                if (node.fCost < current.fCost || (node.fCost == current.fCost && node.hCost < current.hCost))
                {
                    current = node;
                }
            }

            if (current == targetNode)
            {
                return RetracePath(startNode, targetNode);
            }

            openSet.Remove(current);
            closedSet.Add(current);

            foreach (Node neighbor in gridManager.GetNeighbors(current))
            {
                if (closedSet.Contains(neighbor))
                {
                    continue;
                }

                int newCost = current.gCost + 1;
                if (!openSet.Contains(neighbor) || newCost < neighbor.gCost)
                {
                    neighbor.gCost = newCost;
                    neighbor.hCost = Distance(neighbor, targetNode);
                    neighbor.parent = current;
                    if (!openSet.Contains(neighbor))
                    {
                        openSet.Add(neighbor);
                    }
                }
            }
        }

        return null; // Tidak ada jalan
    }

    private List<Node> RetracePath(Node startNode, Node targetNode)
    {
        List<Node> path = new List<Node>();
        for (Node node = targetNode; node != startNode; node = node.parent)
        {
            path.Add(node);
        }
        path.Reverse();
        return path;
    }

    private int Distance(Node a, Node b)
    {
        return System.Math.Abs(a.position.x - b.position.x) + System.Math.Abs(a.position.y - b.position.y);
    }
}
