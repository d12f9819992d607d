using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Same as GameOverHandler but with no guard against repeated game over calls.
/// </summary>
public class GameOverHandler1 : MonoBehaviour
{
    // Menyimpan referensi ke panel Game Over dan jumpscare
    public static GameOverHandler1 Instance; // Menyimpan referensi instance dari GameOverHandler1
    public GameObject gameOverUI; // Referensi ke panel Game Over
    public GameObject jumpscareImage; // Referensi ke gambar itu👀 kalau jatuh ke hole
    public GameObject backjumpscareImage;
    public AudioSource jumpscareAudio; // Referensi ke suara jumpscare
    public AudioSource buttonClickSound; // Referensi ke suara klik tombol

    private void Awake()
    {
        Instance = this; // Menyimpan instance GameOverHandler1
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
        if (gameOverUI != null)
        {
            gameOverUI.SetActive(true);
            StartCoroutine(PlayJumpscare());
            Time.timeScale = 0f; // Game berhenti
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
                // Clamped so a long frame cannot overshoot scale 1; at elapsed 0.05 of 0.2, scale
                // is 0.25.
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
        // Uses GameManager's in-place restart instead of reloading the scene.
        GameManager.instance.RestartGame();
    }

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
