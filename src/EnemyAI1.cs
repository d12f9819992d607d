/*
 * Moves the enemy toward the player along a grid path that is recomputed every updateRate seconds,
 * and picks walking or idle sprites for four facing directions. Start and every scene load run a
 * coroutine that polls once per frame until a GridManager and a Pathfinding object are found,
 * waits 0.1 seconds, then starts the repath loop. The repath loop replaces the path list and
 * resets pathIndex, while Update walks that list one node at a time and advances the index as each
 * node is reached. Touching an object tagged Player opens the game over screen through
 * GameOverHandler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class EnemyAI1 : MonoBehaviour
{
    public Transform player;
    public float speed = 2f;
    public float updateRate = 0.5f;
    public GameManager gameManager;  // Reference ke GameManager

    private GridManager gridManager;
    private Pathfinding pathfinding;
    private List<Node> path = new List<Node>();
    private int pathIndex;

    // Sprite untuk arah jalan
    public Sprite upSprite;
    public Sprite downSprite;
    public Sprite leftSprite;
    public Sprite rightSprite;

    // Sprite untuk animasi jalan
    public Sprite[] upWalkSprites;
    public Sprite[] downWalkSprites;
    public Sprite[] leftWalkSprites;
    public Sprite[] rightWalkSprites;

    // Animasi
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Last movement direction, kept after the enemy stops so SetIdleSprite can face the way it
    /// last moved; it starts as zero, which falls to the vertical branch and shows downSprite.
    /// </summary>
    private Vector2 lastDirection;
    private bool isMoving = false;
    private float animationTimer = 0f;
    private float animationInterval = 0.2f; // Interval pergantian animasi
    /// <summary>
    /// Alternates between 0 and 1, so every walk sprite array needs at least two entries.
    /// </summary>
    private int animationFrame = 0;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(InitAndStartPath());
    }

    private System.Collections.IEnumerator InitAndStartPath()
    {
        // Tunggu hingga gridManager dan pathfinding tersedia
        while (gridManager == null || pathfinding == null)
        {
            gridManager = FindObjectOfType<GridManager>();
            pathfinding = FindObjectOfType<Pathfinding>();
            yield return null;
        }
        // Tunggu 0.1 detik agar grid terload
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(UpdatePath());
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Saat scene dimuat, pastikan referensi diperbarui dan mulai update path kembali
        StartCoroutine(InitAndStartPath());
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))  // Mengecek apakah objek yang bertabrakan adalah player
        {
            Debug.LogWarning("GAMEOVERRRRRRRRRRRRRR!"); // Pesan disederhanakan, Anda bisa sesuaikan sesuai kebutuhan
            GameOverHandler.Instance.ShowGameOverUI();
        }
    }

    private System.Collections.IEnumerator UpdatePath()
    {
        while (true)
        {
            // World positions are rounded straight to integer cells without dividing by cellSize,
            // e.g. (3.6, 2.4) becomes (4, 2).
            Vector2Int start = Vector2Int.RoundToInt(transform.position);
            Vector2Int target = Vector2Int.RoundToInt(player.position);
            // The new path replaces the old one and pathIndex restarts at 0, so Update follows the
            // fresh list from its first node.
            path = pathfinding.FindPath(start, target);
            pathIndex = 0;
            yield return new WaitForSeconds(updateRate);
        }
    }

    void Update()
    {
        // A null path or an index past the end leaves no node to move to, so the enemy stands
        // still showing its idle sprite.
        if (path == null || pathIndex >= path.Count)
        {
            SetIdleSprite();
            return;
        }

        Vector2 targetPos = path[pathIndex].position;
        Vector3 worldTarget = new Vector3(targetPos.x, targetPos.y, transform.position.z);
        Vector3 direction = (worldTarget - transform.position).normalized;

        // Within 0.01 units the node counts as reached: the index moves on and the idle sprite is
        // set for that frame, so movement pauses for one frame per node.
        if (Vector2.Distance(transform.position, worldTarget) > 0.01f)
        {
            isMoving = true;
            // Taken before the move, so it points from the current position to the node; z is zero
            // because worldTarget reuses the enemy's own z.
            lastDirection = direction;

            AnimateWalk(direction);
            // MoveTowards caps the step and never overshoots; with speed 2 at 60 frames per second
            // the enemy moves about 0.033 units per frame.
            transform.position = Vector3.MoveTowards(transform.position, worldTarget, speed * Time.deltaTime);
        }
        else
        {
            pathIndex++;
            isMoving = false;
            SetIdleSprite();
        }
    }

    void AnimateWalk(Vector2 direction)
    {
        // Time.deltaTime is scaled, so while timeScale is 0 neither the frame timer nor the
        // movement advances.
        animationTimer += Time.deltaTime;
        if (animationTimer >= animationInterval)
        {
            animationFrame = (animationFrame + 1) % 2; // Dua frame animasi
            animationTimer = 0f;
        }

        // The larger axis chooses the sprite set and a tie goes to the vertical sprites; e.g.
        // (0.6, -0.8) shows downWalkSprites.
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
        {
            if (direction.x > 0)
                spriteRenderer.sprite = rightWalkSprites[animationFrame];
            else
                spriteRenderer.sprite = leftWalkSprites[animationFrame];
        }
        else
        {
            if (direction.y > 0)
                spriteRenderer.sprite = upWalkSprites[animationFrame];
            else
                spriteRenderer.sprite = downWalkSprites[animationFrame];
        }
    }

    void SetIdleSprite()
    {
        // Same dominant-axis rule as AnimateWalk, applied to the last stored direction.
        if (Mathf.Abs(lastDirection.x) > Mathf.Abs(lastDirection.y))
        {
            if (lastDirection.x > 0)
                spriteRenderer.sprite = rightSprite;
            else
                spriteRenderer.sprite = leftSprite;
        }
        else
        {
            if (lastDirection.y > 0)
                spriteRenderer.sprite = upSprite;
            else
                spriteRenderer.sprite = downSprite;
        }
    }

    void OnDrawGizmos()
    {
        if (path != null)
        {
            Gizmos.color = Color.red;
            // Draws a red half-size cube at every node of the current path, placed at z 0.
            foreach (Node node in path)
            {
                Gizmos.DrawCube(new Vector3(node.position.x, node.position.y, 0), Vector3.one * 0.5f);
            }
        }
    }
}
