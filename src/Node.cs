using UnityEngine;

/// <summary>
/// One grid cell; the costs and parent are working values of Pathfinding's search.
/// </summary>
public class Node
{
    public Vector2Int position;
    public bool isWalkable;

    public int gCost; // Jarak dari titik awal
    public int hCost; // Perkiraan jarak ke tujuan
    public Node parent;

    public Node(Vector2Int position, bool isWalkable)
    {
        this.position = position;
        this.isWalkable = isWalkable;
    }

    public int fCost
    {
        get { return gCost + hCost; }
    }
}
