using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that keeps the global crystal count and per-stage collected IDs in
/// PlayerPrefs.
/// </summary>
public class CrystalManager : MonoBehaviour
{
    public static CrystalManager Instance;
    /// <summary>
    /// Only cleared by ResetCrystalCount; the per-stage dictionary is what is saved and checked.
    /// </summary>
    private HashSet<string> collectedCrystalIDs = new HashSet<string>();
    private Dictionary<string, HashSet<string>> collectedCrystalIDsByStage = new Dictionary<string, HashSet<string>>();

    [Header("Konfigurasi Kristal")]
    public int totalCrystalsInLevel; // Jumlah kristal yang harus dikumpulkan

    private int collectedCrystals = 0; // Jumlah kristal yang sudah dikumpulkan

    [Header("Tampilan UI")]
    public TMP_Text crystalTMP; // UI TMP untuk menampilkan jumlah kristal

    [Header("Aksi Ketika Semua Kristal Terkumpul")]
    public MonoBehaviour targetOnAllCollected; // Objek yang akan diaktifkan jika semua kristal terkumpul
    
    public int CollectedCrystals
    {
        get { return collectedCrystals; }
    }
    /// <summary>
    /// Only cleared, never read back; the stage key below holds the live data.
    /// </summary>
    private const string PlayerPrefKeyCollectedIDs = "CollectedCrystalIDs";
    private const string PlayerPrefKey_StageCrystalIDs = "StageCrystalIDs";
    private const string PlayerPrefKey_StageCrystalValue = "StageCrystalValue_";

    void Awake()
    {
        // The first instance survives scene loads; later copies in other scenes destroy
        // themselves.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            collectedCrystals = PlayerPrefs.GetInt("CollectedCrystals", 0);
            LoadCollectedCrystalIDs();
        }
        else
        {
            // Hands this stage's door and target to the kept manager.
            Instance.targetOnAllCollected = targetOnAllCollected;
            Instance.totalCrystalsInLevel = totalCrystalsInLevel;
            Destroy(gameObject);
        }
    }

    void Start()
    {
        FindCrystalUI();
        UpdateCrystalUI();
    }

    void Update()
    {
        
        // Debug: Paksa update UI setiap ada klik
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("📲 Input detected. Updating crystal UI...");
            UpdateCrystalUI();
        }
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
    /// Reloads the count and IDs from PlayerPrefs on every scene load, so values set in memory but
    /// not saved are discarded.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        collectedCrystals = PlayerPrefs.GetInt("CollectedCrystals", 0);

        // Clears and rebuilds the dictionary so stage data matches what is saved.
        LoadCollectedCrystalIDs();   // ← pastikan data stage juga di-load

        // The text reference from the previous scene is gone after a load, so the tagged UI is
        // looked up again.
        FindCrystalUI();
        UpdateCrystalUI();
    }

    /// <summary>
    /// Mengumpulkan kristal dan menyimpan datanya.
    /// </summary>
    public void CollectCrystal(GameObject crystalObject, int amount)
    {
        CrystalData data = crystalObject.GetComponent<CrystalData>();
        if (data == null) return;

        // Collection is keyed by the active scene name, so the same crystal ID in two scenes
        // counts twice.
        string currentStage = SceneManager.GetActiveScene().name;

        if (!collectedCrystalIDsByStage.ContainsKey(currentStage))
            collectedCrystalIDsByStage[currentStage] = new HashSet<string>();

        // Cek apakah sudah dikumpulkan di stage ini
        if (collectedCrystalIDsByStage[currentStage].Contains(data.crystalID))
        {
            return; // Sudah dikumpulkan, jangan tambah
        }

        // Tambahkan ke total global
        collectedCrystals += amount;

        // Tambahkan ke HashSet stage
        collectedCrystalIDsByStage[currentStage].Add(data.crystalID);
        // The stage's collected value, for ResetCurrentStageCrystals to take off.
        PlayerPrefs.SetInt(PlayerPrefKey_StageCrystalValue + currentStage, PlayerPrefs.GetInt(PlayerPrefKey_StageCrystalValue + currentStage, 0) + amount);

        // Count and IDs are saved before the door check, so progress is kept even if the door
        // logic fails.
        SaveCrystalCount();
        SaveCollectedCrystalIDs();
        UpdateCrystalUI();

        // GameManager keeps its own running total, which Door5 reads for the ending.
        if (GameManager.instance != null)
        {
            GameManager.instance.AddCrystals(amount);
        }

        // Compares the global count across all stages against this level's target, so crystals
        // from earlier stages count.
        if (collectedCrystals >= totalCrystalsInLevel)
        {
            TryTriggerOnAllCollected();
        }

        // The crystal has already deactivated itself; this removes it for good.
        Destroy(crystalObject);
    }

    /// <summary>
    /// Menghapus jumlah kristal yang terkumpul (reset).
    /// </summary>
    public void ResetCrystalCount()
    {
        // Clears the per-stage IDs and values too, so every crystal can be collected again.
        collectedCrystals = 0;
        collectedCrystalIDs.Clear();
        foreach (string stage in collectedCrystalIDsByStage.Keys)
            PlayerPrefs.SetInt(PlayerPrefKey_StageCrystalValue + stage, 0);
        collectedCrystalIDsByStage.Clear();
        PlayerPrefs.SetInt("CollectedCrystals", 0);
        PlayerPrefs.SetString(PlayerPrefKeyCollectedIDs, "");
        PlayerPrefs.SetString(PlayerPrefKey_StageCrystalIDs, "");
        PlayerPrefs.Save();
        UpdateCrystalUI();
    }

    /// <summary>
    /// Mereset kristal yang terkumpul di stage saat ini
    /// </summary>
    public void ResetCurrentStageCrystals()
    {
        // Takes the stage's collected value off the count and GameManager's total; a save without
        // it takes one crystal per stored ID.
        string currentStage = SceneManager.GetActiveScene().name;

        if (collectedCrystalIDsByStage.TryGetValue(currentStage, out HashSet<string> stageCrystals))
        {
            int stageValue = PlayerPrefs.GetInt(PlayerPrefKey_StageCrystalValue + currentStage, stageCrystals.Count);
            PlayerPrefs.SetInt(PlayerPrefKey_StageCrystalValue + currentStage, 0);
            collectedCrystals -= stageValue;
            // Keeps the count from going negative.
            collectedCrystals = Mathf.Max(collectedCrystals, 0);
            if (GameManager.instance != null)
            {
                GameManager.instance.AddCrystals(-stageValue);
            }

            collectedCrystalIDsByStage.Remove(currentStage);
        }

        PlayerPrefs.SetInt("CollectedCrystals", collectedCrystals);
        SaveCollectedCrystalIDs();
        UpdateCrystalUI();
        // Finds only active objects, so crystals deactivated on pickup stay hidden.
        foreach (var crystal in FindObjectsOfType<CollectibleCrystal>())
        {
            crystal.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Saved format is stage:id,id|stage:id. Example: Stage1 with a and b, plus Stage2 with c,
    /// gives Stage1:a,b|Stage2:c.
    /// </summary>
    void SaveCollectedCrystalIDs()
    {
        List<string> data = new List<string>();
        foreach (var stagePair in collectedCrystalIDsByStage)
        {
            data.Add(stagePair.Key + ":" + string.Join(",", stagePair.Value));
        }

        PlayerPrefs.SetString(PlayerPrefKey_StageCrystalIDs, string.Join("|", data));
        PlayerPrefs.Save();
    }
    public void StartNewGame()
    {
        // Hapus data kristal
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        // Load Stage1 (atau stage awal kamu)
        SceneManager.LoadScene("Stage1");
    }

    /// <summary>
    /// Cek apakah kristal dengan ID tertentu sudah diambil
    /// </summary>
    public bool IsCrystalCollected(string crystalID)
    {
        string currentStage = SceneManager.GetActiveScene().name;
        return collectedCrystalIDsByStage.TryGetValue(currentStage, out var collected) && collected.Contains(crystalID);
    }
    
    public int GetTotalCrystals()
    {
        return collectedCrystals;
    }


    /// <summary>
    /// Only targets that implement IDoor are unlocked; any other component only logs a warning.
    /// </summary>
    private void TryTriggerOnAllCollected()
    {
        if (targetOnAllCollected == null)
        {
            return;
        }

        if (targetOnAllCollected is IDoor door)
        {
            door.UnlockDoor();
        }
        else
        {
            Debug.LogWarning("🎯 targetOnAllCollected tidak mengimplementasi IDoor");
        }
    }
    
    /// <summary>
    /// Keeps an already assigned text and searches by the CrystalUI tag only when empty.
    /// </summary>
    void FindCrystalUI()
    {
        if (crystalTMP == null)
        {
            GameObject crystalUI = GameObject.FindWithTag("CrystalUI");

            if (crystalUI != null)
            {
                crystalTMP = crystalUI.GetComponent<TMP_Text>();
            }
        }

        UpdateCrystalUI(); // pastikan UI langsung update
    }

    void UpdateCrystalUI()
    {
        if (crystalTMP != null)
        {
            crystalTMP.text = $"{collectedCrystals}";
        }
    }

    /// <summary>
    /// Menyimpan jumlah kristal ke PlayerPrefs.
    /// </summary>
    void SaveCrystalCount()
    {
        PlayerPrefs.SetInt("CollectedCrystals", collectedCrystals);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Entries not split into exactly two parts by ':' are skipped, so stage names or IDs that
    /// contain ':' are lost.
    /// </summary>
    void LoadCollectedCrystalIDs()
    {
        collectedCrystalIDsByStage.Clear();

        string rawData = PlayerPrefs.GetString(PlayerPrefKey_StageCrystalIDs, "");
        if (string.IsNullOrEmpty(rawData)) return;

        foreach (string stage in rawData.Split('|'))
        {
            string[] stageParts = stage.Split(':');
            if (stageParts.Length == 2)
            {
                string stageName = stageParts[0];
                if (!collectedCrystalIDsByStage.ContainsKey(stageName))
                    collectedCrystalIDsByStage[stageName] = new HashSet<string>();

                foreach (string id in stageParts[1].Split(','))
                {
                    // Skips the empty piece left by a stage saved with no IDs.
                    if (!string.IsNullOrEmpty(id))
                        collectedCrystalIDsByStage[stageName].Add(id);
                }
            }
        }
    }


}
