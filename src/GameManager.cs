/*
 * Keeps one GameManager instance holding crystal and key counts, play time, and the start
 * positions of the player and enemy. Awake keeps the first instance and loads the crystal total
 * from PlayerPrefs, and any later instance destroys its own GameObject. AddCrystals saves to
 * PlayerPrefs after each change, while AddCrystal only changes the field. RestartGame moves player
 * and enemy back to the positions recorded in Start and hides the game over screen without
 * reloading the scene, and each scene load makes the scene's GridManager rebuild its grid.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public GameObject player;
    public GameObject enemy;
    private Vector3 playerStartPos;
    private Vector3 enemyStartPos;

    public int totalCrystals;
    public int currentKeys;
    public float totalPlayTime;
    private float pauseStartTime;
    private float totalPausedTime;
    private bool isPaused = false;
    private GridManager gridManager;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // The crystal total is read only by the instance that is kept.
            LoadTotalCrystals();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (!isPaused)
        {
            // Unscaled time keeps counting while timeScale is 0, such as on the game over screen,
            // as long as isPaused is false.
            totalPlayTime += Time.unscaledDeltaTime;
        }
    }

    void Start()
    {
        if (player != null)
        {
            // Captured in Start, after every Awake has run; these are the positions RestartGame
            // returns to.
            playerStartPos = player.transform.position;
        }
        if (enemy != null)
        {
            enemyStartPos = enemy.transform.position;
        }
    }

    // =========================================================================
    // KRISTAL
    // =========================================================================
    public void AddCrystals(int amount)
    {
        totalCrystals += amount;
        SaveTotalCrystals();
    }

    private void SaveTotalCrystals()
    {
        // Saved under the key TotalCrystals; LoadTotalCrystals falls back to 0 when that key is
        // absent.
        PlayerPrefs.SetInt("TotalCrystals", totalCrystals);
        PlayerPrefs.Save();
    }

    private void LoadTotalCrystals()
    {
        totalCrystals = PlayerPrefs.GetInt("TotalCrystals", 0);
    }

    // =========================================================================
    // RESTART GAME
    // =========================================================================
    public void RestartGame()
    {
        Debug.Log("RestartGame() dipanggil!");
        // The game over screen sets timeScale to 0, so it is put back to 1 before play resumes.
        Time.timeScale = 1f;

        // 🔴 RESET KRISTAL STAGE SAAT INI
        CrystalManager.Instance.ResetCurrentStageCrystals();

        // Reset posisi player & enemy
        if (player != null)
        {
            player.transform.position = playerStartPos;
        }
        if (enemy != null)
        {
            enemy.transform.position = enemyStartPos;
        }

        // HideGameOverUI also clears the handler's shown flag, so game over can be shown again.
        GameOverHandler.Instance.HideGameOverUI();
    }

    // =========================================================================
    // RESET GAME
    // =========================================================================
    public void ResetGame()
    {
        // Removes every PlayerPrefs key, including the saved crystal total.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        totalPlayTime = 0;
        totalPausedTime = 0;
        isPaused = false;
    }

    // =========================================================================
    // KELUAR GAME
    // =========================================================================
    public void ExitGame()
    {
        Application.Quit();
    }

    // =========================================================================
    // MENGATUR KUNCI
    // =========================================================================
    public void ResetKeys()
    {
        currentKeys = 0;
    }

    public void AddKey()
    {
        currentKeys++;
    }

    public void AddCrystal()
    {
        // Unlike AddCrystals this does not write PlayerPrefs, so the increment is stored only when
        // a later save runs.
        totalCrystals++;
    }

    public void NextStage()
    {
        ResetKeys();
        Time.timeScale = 1f;
    }

    // =========================================================================
    // DIPANGGIL SAAT SCENE DIMUAT
    // =========================================================================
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
        // Cari GridManager di scene yang baru dimuat
        gridManager = FindObjectOfType<GridManager>();
        if (gridManager != null)
        {
            // GridManager has its own sceneLoaded handler that also rebuilds the grid, and the
            // order of the two handlers follows their subscription order.
            gridManager.GenerateGrid();
            Debug.Log("Grid generated for scene " + scene.name);
        }
        else
        {
            Debug.LogWarning("GridManager not found in scene");
        }
    }

    public void TriggerGameOver()
    {
        GameOverHandler.Instance.ShowGameOverUI();
    }
}
