/*
 * Checks the grid, path search and enemy chase in loaded stages. It covers which cells are
 * walkable, off-grid lookups, world-to-cell conversion and the order of neighbours, and which
 * obstacle mask the grid keeps in each scene. Paths must go round the wall or come back null. An
 * enemy waits while the dialog pauses time, then steps frame by frame over walkable cells, showing
 * its walk sprites, until the game-over panel appears. Each test builds its scene through the
 * GameTest helpers and Engine, then reads components and steps frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChaseTests : GameTest
{
    [Fact]
    public void GridMapsWallsNeighboursAndObstacles()
    {
        Load("Stage0");
        GridManager grid = Find<GridManager>();

        Assert.False(grid.GetNode(new Vector2Int(5, 2)).isWalkable);
        Assert.True(grid.GetNode(new Vector2Int(9, 5)).isWalkable);
        Assert.Null(grid.GetNode(new Vector2Int(10, 0)));
        // A world x of 2.6 gives column 3, not 2, so the conversion does not truncate; y 0.4 gives
        // row 0.
        Assert.Equal(new Vector2Int(3, 0), grid.WorldToGrid(new Vector3(2.6f, 0.4f, 0)));
        Node corner = grid.GetNode(new Vector2Int(4, 0));
        // Assert.Equal compares the sequences in order, so the neighbour order is checked too:
        // (4,1) comes before (3,0), and neither (5,0) nor the off-grid (4,-1) is returned.
        Assert.Equal(new[] { new Vector2Int(4, 1), new Vector2Int(3, 0) }, grid.GetNeighbors(corner).Select(n => n.position));

        // Once (4,1) is an obstacle it drops out of the neighbours, so SetObstacle takes effect on
        // the node at once.
        grid.SetObstacle(new Vector2Int(4, 1), true);

        Assert.Equal(new[] { new Vector2Int(3, 0) }, grid.GetNeighbors(corner).Select(n => n.position));
    }

    [Theory]
    [InlineData("Stage0", "Obstacle1", true)]
    [InlineData("Stage1", "Obstacle", false)]
    [InlineData("Maze", "Obstacle1", false)]
    public void Stage0AndStage1UseTheirOwnMaskAndOtherScenesKeepTheSetOne(string scene, string setMask, bool walkable)
    {
        Engine.Reset();
        // The layout is always Stage(1), and the mask is set on its GridManager before Load. Only
        // the scene name and that mask vary, so the walkability of (5,2) shows which mask the grid
        // used: under the name Stage0 the wall counts as walkable despite Obstacle1, while Maze
        // keeps Obstacle1 and the wall blocks.
        Engine.AddScene(scene, () =>
        {
            Scenes.Stage(1);
            Object.FindObjectOfType<GridManager>().obstacleMask = LayerMask.GetMask(setMask);
        });

        Load(scene);

        Assert.Equal(walkable, Find<GridManager>().GetNode(new Vector2Int(5, 2)).isWalkable);
    }

    [Fact]
    public void PathGoesAroundTheWallAndIsNullWhenItCannot()
    {
        Load("Stage1");
        GridManager grid = Find<GridManager>();
        Pathfinding pathfinding = Find<Pathfinding>();

        var path = pathfinding.FindPath(new Vector2Int(4, 1), new Vector2Int(6, 1));

        // Start and goal are two cells apart with a wall at (5,1) between them, so eight nodes
        // means a detour round the wall.
        Assert.Equal(8, path.Count);
        Assert.Equal(new Vector2Int(6, 1), path.Last().position);
        Assert.All(path, n => Assert.True(n.isWalkable));
        // A goal off the grid at (10,1) and a goal on the wall at (5,1) both give null.
        Assert.Null(pathfinding.FindPath(new Vector2Int(4, 1), new Vector2Int(10, 1)));
        Assert.Null(pathfinding.FindPath(new Vector2Int(4, 1), new Vector2Int(5, 1)));
        grid.SetObstacle(new Vector2Int(5, 4), true);
        grid.SetObstacle(new Vector2Int(5, 5), true);
        // With (5,4) and (5,5) also blocked, no route round the wall is left and the search gives
        // null.
        Assert.Null(pathfinding.FindPath(new Vector2Int(4, 1), new Vector2Int(6, 1)));
    }

    /// <summary>
    /// Stage1 has EnemyAI1 (four ways), Stage2 EnemyAI (left and right). Both stand idle while
    /// the dialog pauses time, then take the shortest way round the wall to the Player.
    /// </summary>
    [Theory]
    [InlineData("Stage1")]
    [InlineData("Stage2")]
    public void TheEnemyChasesThePlayerAroundTheWall(string stage)
    {
        Load(stage);
        GameObject enemy = GameManager.instance.enemy;
        SpriteRenderer renderer = enemy.GetComponent<SpriteRenderer>();
        EnemyAI ai = enemy.GetComponent<EnemyAI>();
        EnemyAI1 ai1 = enemy.GetComponent<EnemyAI1>();
        // The dialog keeps time paused here, so after a second the enemy has not left (8,1) and
        // still shows its idle or down sprite.
        Engine.Run(1f);
        Assert.Equal(new Vector3(8, 1, 0), enemy.transform.position);
        Assert.Same(ai != null ? ai.rightIdleSprite : ai1.downSprite, renderer.sprite);
        EndDialog();
        GridManager grid = Find<GridManager>();

        int frames = 0;
        // Up to 500 frames are stepped. frames++ runs only while the panel is hidden, because &&
        // stops early, so frames ends as the number of frames actually run.
        while (!GameOverHandler.Instance.gameOverUI.activeSelf && frames++ < 500)
        {
            Vector3 before = enemy.transform.position;
            Engine.Frame();
            Vector3 step = enemy.transform.position - before;
            Assert.True(grid.GetNode(Vector2Int.RoundToInt(enemy.transform.position)).isWalkable);
            // EnemyAI shows a left sprite on any leftward step. EnemyAI1 shows one only when the
            // horizontal move outweighs the vertical one, and its up sprite when the upward move
            // dominates.
            if (step.x < -0.01f && (ai != null || -step.x > Mathf.Abs(step.y)))
            {
                Assert.Contains(renderer.sprite, ai != null ? ai.leftWalkSprites : ai1.leftWalkSprites);
            }
            if (ai1 != null && step.y > Mathf.Abs(step.x))
            {
                Assert.Contains(renderer.sprite, ai1.upWalkSprites);
            }
        }

        // Reaching the Player takes between 6 and 7 seconds of game time.
        Assert.InRange(frames * Engine.FrameLength, 6f, 7f);
    }
}
