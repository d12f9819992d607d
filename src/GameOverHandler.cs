using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Shows the game over panel and jumpscare and handles restart and quit buttons; the latest Awake
/// becomes Instance.
/// </summary>
public class GameOverHandler : MonoBehaviour
{
    // Menyimpan referensi ke panel Game Over dan jumpscare
    public static GameOverHandler Instance; // Menyimpan referensi instance dari GameOverHandler
    public GameObject gameOverUI; // Referensi ke panel Game Over
    public GameObject jumpscareImage; // Referensi ke gambar itu👀 kalau jatuh ke hole
    public GameObject backjumpscareImage;
    public AudioSource jumpscareAudio; // Referensi ke suara jumpscare
    public AudioSource buttonClickSound; // Referensi ke suara klik tombol
    public GameObject crystalUI;

    // Variabel untuk mencegah Game Over dipanggil berkali-kali
    private bool hasShownGameOver = false;

    void Awake()
    {
        Instance = this; // Menyimpan instance GameOverHandler
    }

    void Start()
    {
        // Nonaktifkan panel Game Over dan jumpscare di awal
        if (gameOverUI != null) gameOverUI.SetActive(false);
        if (jumpscareImage != null) jumpscareImage.SetActive(false);
    }

    // =========================================================================
    // RESTART GAME
    // =========================================================================
    // Fungsi untuk restart permainan
    public void Restart()
    {
        PlaySound();
        // 🔴 RESET KRISTAL STAGE SAAT INI
        CrystalManager.Instance.ResetCurrentStageCrystals();
        Time.timeScale = 1f;
        // Reloading the current scene by build index recreates this handler, which clears
        // hasShownGameOver.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // =========================================================================
    // RESTART GAME
    // =========================================================================
    // Fungsi untuk restart permainan
    public void RestartStage0()
    {
        PlaySound();
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // =========================================================================
    // TAMPILKAN GAME OVER
    // =========================================================================
    // Fungsi untuk menampilkan Game Over
    public void ShowGameOverUI()
    {
        if (hasShownGameOver) return; // Jika sudah ditampilkan, tidak akan diulangi
        hasShownGameOver = true; // Tandai Game Over sudah ditampilkan

        if (gameOverUI != null)
        {
            gameOverUI.SetActive(true);
            StartCoroutine(PlayJumpscare());
            // Freezes scaled time, which is why PlayJumpscare uses unscaled time and realtime
            // waits.
            Time.timeScale = 0f; // Game berhenti
            // Stage crystals reset only while the crystal UI is active in the hierarchy.
            if (crystalUI != null && crystalUI.activeInHierarchy)
            {
                CrystalManager.Instance.ResetCurrentStageCrystals();
            }
        }
    }

    // Fungsi untuk memutar efek jumpscare
    private IEnumerator PlayJumpscare()
    {
        if (jumpscareImage != null)
        {
            jumpscareImage.SetActive(true); // Tampilkan jumpscare
            backjumpscareImage.SetActive(true); // Tampilkan jumpscare
            // Starts at zero scale so the image can pop in.
            jumpscareImage.transform.localScale = Vector3.zero; // Mengatur scale ke 0

            if (jumpscareAudio != null)
            {
                jumpscareAudio.Play(); // Memutar suara jumpscare
            }

            float duration = 0.2f; // Durasi animasi scale
            float elapsed = 0f;
            Vector3 targetScale = Vector3.one; // Scale akhir yang ingin dicapai

            // Animasi scale dari 0 ke 1 dalam waktu 0.2 detik
            while (elapsed < duration)
            {
                elapsed += Time.unscaledDeltaTime; // Menambah waktu berdasarkan unscaled delta time
                // Clamped so a long frame cannot overshoot scale 1; at elapsed 0.1 of 0.2, scale
                // is 0.5.
                float t = Mathf.Clamp01(elapsed / duration); // Mengatur progres animasi
                jumpscareImage.transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, t); // Mengubah scale secara bertahap
                yield return null; // Menunggu frame berikutnya
            }

            // Durasi jumpscare tetap diam selama 2 detik
            yield return new WaitForSecondsRealtime(2f);

            // Setelah jumpscare selesai, sembunyikan gambar jumpscare
            jumpscareImage.SetActive(false);
            backjumpscareImage.SetActive(false);
        }
    }

    // =========================================================================
    // SEMBUNYIKAN GAME OVER
    // =========================================================================
    // Fungsi untuk menyembunyikan Game Over
    public void HideGameOverUI()
    {
        hasShownGameOver = false; // Game Over bisa tampil lagi setelah restart di tempat
        if (gameOverUI != null)
        {
            gameOverUI.SetActive(false);
        }
    }

    // =========================================================================
    // BUTTON CLICK
    // =========================================================================
    public void OnRestartButton()
    {
        PlaySound();
        // 🔴 RESET KRISTAL STAGE SAAT INI
        CrystalManager.Instance.ResetCurrentStageCrystals();
        GameManager.instance.RestartGame();
    }

    /// <summary>
    /// Clears every saved preference, including the crystal total, before quitting.
    /// </summary>
    public void OnExitButton()
    {
        PlaySound();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameManager.instance.ExitGame();
    }

    // Fungsi Quit untuk Game Over
    public void Quit()
    {
        PlaySound();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Time.timeScale = 1f;
        GameManager.instance.ResetGame();
        SceneManager.LoadScene("StartScreen");
    }

    private void PlaySound()
    {
        if (buttonClickSound != null)
        {
            buttonClickSound.Play();
        }
    }
}
