/*
 * Builds a dictionary of walkable or blocked Nodes for the integer cells from (0, 0) to gridSize
 * minus one, testing each cell against colliders on the obstacle layers, and answers node lookups
 * and four-way neighbor queries. The grid is built in Awake and again on each scene load, where
 * the obstacle layer is chosen from the scene name. SetObstacle can change a cell's walkability
 * later without a rebuild.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GridManager : MonoBehaviour
{
    public Vector2Int gridSize;
    public float cellSize = 1f;
    /// <summary>
    /// Keyed by grid coordinates; positions outside the built range have no entry, and GetNode
    /// returns null for them.
    /// </summary>
    private Dictionary<Vector2Int, Node> grid = new Dictionary<Vector2Int, Node>();
    public LayerMask obstacleMask;

    void Awake()
    {
        // Built here with the mask set in the inspector; the sceneLoaded handler may rebuild it
        // with another mask.
        GenerateGrid();
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Tentukan obstacleMask berdasarkan nama scene
        if (scene.name == "Stage0")
        {
            // Scenes with other names keep whatever mask was set before and only log a warning.
            obstacleMask = LayerMask.GetMask("Obstacle");
        }
        else if (scene.name == "Stage1")
        {
            obstacleMask = LayerMask.GetMask("Obstacle1");
        }
        else
        {
            Debug.LogWarning("No obstacleMask set for scene " + scene.name);
        }

        GenerateGrid();
        Debug.Log("Grid generated for scene " + scene.name + " with mask " + obstacleMask);
    }

    public void GenerateGrid()
    {
        // Cleared first so cells from a larger earlier grid do not remain.
        grid.Clear();

        for (int x = 0; x < gridSize.x; x++)
        {
            for (int y = 0; y < gridSize.y; y++)
            {
                // The probe box is 90% of a cell wide, so a collider that only touches a cell's
                // edge from a neighbor does not block it; with cellSize 1 the box is 0.9 units
                // wide.
                Vector2Int nodePosition = new Vector2Int(x, y);

                // Each cell is probed at its world position, cellSize units apart from the origin.
                bool isWalkable = !Physics2D.OverlapBox(
                    (Vector2)nodePosition * cellSize,
                    Vector2.one * (cellSize * 0.9f),
                    0,
                    obstacleMask
                );

                grid[nodePosition] = new Node(nodePosition, isWalkable);
                if (isWalkable == false)
                {
                    Debug.Log($"Obstacle di {nodePosition}");
                }
            }
        }
    }

    public void SetObstacle(Vector2Int position, bool isObstacle)
    {
        if (grid.ContainsKey(position))
        {
            // Changes the stored Node in place, so callers already holding it see the new value;
            // positions outside the grid are ignored.
            grid[position].isWalkable = !isObstacle;
            Debug.Log($"Obstacle ditambahkan di {position} 🚧");
        }
    }

    public Vector2Int WorldToGrid(Vector3 worldPosition)
    {
        // Divides by cellSize before rounding, e.g. x 1.3 with cellSize 0.5 gives 2.6 and then
        // cell 3.
        int x = Mathf.RoundToInt(worldPosition.x / cellSize);
        int y = Mathf.RoundToInt(worldPosition.y / cellSize);
        return new Vector2Int(x, y);
    }

    public Node GetNode(Vector2Int position)
    {
        return grid.ContainsKey(position) ? grid[position] : null;
    }

    public List<Node> GetNeighbors(Node node)
    {
        List<Node> neighbors = new List<Node>();
        // Only the four straight directions are checked, and only walkable neighbors inside the
        // grid are returned, so the list may be empty.
        Vector2Int[] directions = {
            Vector2Int.up,
            Vector2Int.down,
            Vector2Int.left,
            Vector2Int.right
        };

        foreach (Vector2Int dir in directions)
        {
            Vector2Int neighborPos = node.position + dir;
            if (grid.ContainsKey(neighborPos) && grid[neighborPos].isWalkable)
            {
                neighbors.Add(grid[neighborPos]);
            }
        }
        return neighbors;
    }
}
