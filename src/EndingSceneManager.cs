using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows total play time, stays paused, and wires the restart and quit buttons.
/// </summary>
public class EndingSceneManager : MonoBehaviour
{
    [Header("UI References")]
    [Tooltip("Drag & drop TextMeshPro - Text yang akan menampilkan waktu")]
    public TMP_Text timeText;

    [Tooltip("Drag & drop tombol Restart")]
    public Button restartButton;

    [Tooltip("Drag & drop tombol Quit")]
    public Button quitButton;

    void Start()
    {
        // Paused before the check, so the scene stays frozen even when TimeManager is missing.
        Time.timeScale = 0f;
        // Ambil waktu dari TimeManager
        if (TimeManager.instance == null)
        {
            Debug.LogError("EndingSceneManager: GameManager.instance tidak ditemukan!");
            // Returning early also leaves both buttons without listeners.
            return;
        }

        // Konversi ke format C# standar
        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(TimeManager.instance.totalPlayTime);

        // Tampilkan di TextMeshPro dengan format jam:menit:detik
        timeText.text = string.Format("Time: {0:hh\\:mm\\:ss}", timeSpan);

        // Tambahkan Listener untuk tombol Restart
        if (restartButton != null)
            restartButton.onClick.AddListener(RestartGame);
        else
            Debug.LogWarning("EndingSceneManager: restartButton belum diset di Inspector!");

        // Tambahkan Listener untuk tombol Quit
        if (quitButton != null)
            quitButton.onClick.AddListener(QuitGame);
        else
            Debug.LogWarning("EndingSceneManager: quitButton belum diset di Inspector!");
    }

    /// <summary>
    /// Fungsi untuk Restart Game (Scene 1 - key pressing)
    /// </summary>
    void RestartGame()
    {
        // Prefs are wiped before the managers reset, so any values they save come from the reset
        // state.
        PlayerPrefs.DeleteAll(); // Reset semua PlayerPrefs
        PlayerPrefs.Save();
        // Both managers must exist here, or the call throws before the scene loads.
        GameManager.instance.ResetGame();      // Reset GameManager
        TimeManager.instance.ResetTime();      // Reset TimeManager
        SceneManager.LoadScene("Stage0");     // Kembali ke Scene 1
    }
    /// <summary>
    /// Fungsi untuk Quit Game (Scene 0 - main menu)
    /// </summary>
    void QuitGame()
    {
        // Same reset as restart, but goes to StartScreen.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameManager.instance.ResetGame();      // Reset GameManager
        TimeManager.instance.ResetTime();
        SceneManager.LoadScene("StartScreen");
    }
}
