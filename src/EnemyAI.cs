using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Moves toward the player along grid paths from Pathfinding, refreshed every updateRate seconds,
/// and flips between left and right sprites by horizontal movement.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    public Transform player;
    public float speed = 2f;
    public float updateRate = 0.5f;
    public GameManager gameManager;  // Reference ke GameManager

    private GridManager gridManager;
    private Pathfinding pathfinding;
    private List<Node> path = new List<Node>();
    private int pathIndex;

    // Sprite untuk arah menghadap
    public Sprite[] leftWalkSprites;   // Sprite untuk berjalan ke kiri
    public Sprite[] rightWalkSprites;  // Sprite untuk berjalan ke kanan
    public Sprite leftIdleSprite;      // Sprite diam (menghadap kiri)
    public Sprite rightIdleSprite;     // Sprite diam (menghadap kanan)

    // Animasi
    private SpriteRenderer spriteRenderer;
    private bool isMoving = false;
    private float animationTimer = 0f;
    private float animationInterval = 0.2f; // Interval pergantian animasi
    private int animationFrame = 0;
    private bool facingRight = true;  // Mengecek apakah musuh menghadap kanan

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(InitAndStartPath());
    }

    /// <summary>
    /// Polls once per frame until both GridManager and Pathfinding exist, then waits 0.1 seconds
    /// before path updates begin.
    /// </summary>
    private System.Collections.IEnumerator InitAndStartPath()
    {
        // Tunggu hingga gridManager dan pathfinding tersedia
        while (gridManager == null || pathfinding == null)
        {
            gridManager = FindObjectOfType<GridManager>();
            pathfinding = FindObjectOfType<Pathfinding>();
            yield return null;
        }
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

    /// <summary>
    /// Each scene load starts another InitAndStartPath, which starts another UpdatePath loop
    /// alongside any that already run.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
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

    /// <summary>
    /// Rounds both positions to whole units, so world units are treated as grid cells; a player at
    /// (3.6, 1.2) targets cell (4, 1).
    /// </summary>
    private System.Collections.IEnumerator UpdatePath()
    {
        while (true)
        {
            Vector2Int start = Vector2Int.RoundToInt(transform.position);
            Vector2Int target = Vector2Int.RoundToInt(player.position);
            // Replacing the path resets pathIndex to 0, so the enemy heads for the first node of
            // the new path even if it already passed it.
            path = pathfinding.FindPath(start, target);
            pathIndex = 0;
            yield return new WaitForSeconds(updateRate);
        }
    }

    void Update()
    {
        // A null path or a consumed path leaves the enemy idle until the next refresh.
        if (path == null || pathIndex >= path.Count)
        {
            SetIdleSprite();
            return;
        }

        Vector2 targetPos = path[pathIndex].position;
        Vector3 worldTarget = new Vector3(targetPos.x, targetPos.y, transform.position.z);
        Vector3 direction = (worldTarget - transform.position).normalized;

        // Within 0.01 units the node counts as reached and the next frame moves on to the next
        // node.
        if (Vector2.Distance(transform.position, worldTarget) > 0.01f)
        {
            isMoving = true;

            // Tentukan arah hadap berdasarkan arah pergerakan
            if (Mathf.Abs(direction.x) > 0.01f)
            {
                facingRight = direction.x > 0;
            }

            AnimateWalk();
            transform.position = Vector3.MoveTowards(transform.position, worldTarget, speed * Time.deltaTime);
        }
        else
        {
            pathIndex++;
            isMoving = false;
            SetIdleSprite();
        }
    }

    void AnimateWalk()
    {
        animationTimer += Time.deltaTime;
        if (animationTimer >= animationInterval)
        {
            // Cycles 0,1,0,1, so each walk sprite array needs at least two entries.
            animationFrame = (animationFrame + 1) % 2; // Dua frame animasi (kiri-kanan)
            animationTimer = 0f;
        }

        // Set sprite sesuai dengan arah hadap
        if (facingRight)
        {
            spriteRenderer.sprite = rightWalkSprites[animationFrame];  // Sprite saat menghadap kanan
        }
        else
        {
            spriteRenderer.sprite = leftWalkSprites[animationFrame];   // Sprite saat menghadap kiri
        }
    }

    // Fungsi untuk mengatur sprite diam berdasarkan arah terakhir
    void SetIdleSprite()
    {
        // Set sprite diam berdasarkan arah terakhir menghadap
        if (facingRight)
        {
            spriteRenderer.sprite = rightIdleSprite;  // Diam, menghadap kanan
        }
        else
        {
            spriteRenderer.sprite = leftIdleSprite;   // Diam, menghadap kiri
        }
    }

    void OnDrawGizmos()
    {
        if (path != null)
        {
            Gizmos.color = Color.red;
            foreach (Node node in path)
            {
                Gizmos.DrawCube(new Vector3(node.position.x, node.position.y, 0), Vector3.one * 0.5f);
            }
        }
    }
}
