using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Ending dialog that also moves on by itself, 5 seconds after each line finishes typing.
/// </summary>
public class EndingDialogManager : MonoBehaviour
{
    public EndingDialogLine[] dialogLines; // Struktur dialog baru dengan sistem interaktif
    public Image characterImage; // (Tidak digunakan, tapi bisa disimpan jika ingin style lama)
    public TextMeshProUGUI dialogText;
    public TextMeshProUGUI nameText;

    public GameObject dialogUI; // UI untuk dialog (biasanya disembunyikan di awal)

    private int currentLine = 0;
    private bool isTyping = false;

    public GameObject managerBase;
    
    public static bool IsDialogActive { get; private set; } // Properti statis untuk status dialog

    // Referensi ke dua karakter di sisi kanan dan kiri
    public Image leftCharacterImage; // Karakter di sebelah kiri
    public Image rightCharacterImage; // Karakter di sebelah kanan
    public Image dialogBoxImage; // Sprite animasi dialog box
    private Coroutine currentTypingCoroutine;
    private string currentFullText;

    void Start()
    {
        // Pastikan dialog hanya tampil di scene tertentu (contoh: GoodEnding)
        if (SceneManager.GetActiveScene().name == "NormalEnding" ||
            SceneManager.GetActiveScene().name == "BadEnding" ||
            SceneManager.GetActiveScene().name == "GoodEnding")
        {
            IsDialogActive = true;
            // Typing and the auto-advance timer use unscaled time, so they run while paused.
            Time.timeScale = 0f;             // Pause gameplay
            dialogUI.SetActive(true);        // Aktifkan UI dialog
            managerBase.SetActive(false);
            currentTypingCoroutine = StartCoroutine(TypeLine());      // Mulai dialog pertama
        }
        else
        {
            managerBase.SetActive(true);
            IsDialogActive = false;
            dialogUI.SetActive(false);       // Sembunyikan UI dialog jika bukan scene ending
        }
    }

    void Update()
    {
        if (!IsDialogActive) return; // Dialog selesai atau tidak ada, tombol diabaikan

        // Jika tombol Space ditekan dan teks belum selesai diketik, langsung tampilkan semua teks
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (isTyping)
            {
                if (currentTypingCoroutine != null)
                    StopCoroutine(currentTypingCoroutine);
                dialogText.text = currentFullText;
                isTyping = false;
            }
            else
            {
                currentLine++;

                if (currentLine < dialogLines.Length)
                {
                    currentTypingCoroutine = StartCoroutine(TypeLine());
                }
                else
                {
                    EndDialog();
                }
            }
        }
    }

    // Coroutine untuk animasi ketik
    IEnumerator TypeLine()
    {
        isTyping = true;

        // Throws if dialogLines is empty, since index 0 is read without a check.
        EndingDialogLine line = dialogLines[currentLine];
        currentFullText = line.text;
        dialogText.text = "";            // Kosongkan teks terlebih dahulu

        nameText.text = line.name;
        
        // Portraits whose sprite is null keep the previous line's sprite.
        leftCharacterImage.gameObject.SetActive(line.showLeftCharacter);
        rightCharacterImage.gameObject.SetActive(line.showRightCharacter);
        // Set karakter di sisi kiri
        if (line.showLeftCharacter && line.leftCharacterSprite != null)
        {
            leftCharacterImage.sprite = line.leftCharacterSprite;
        }

        // Set karakter di sisi kanan
        if (line.showRightCharacter && line.rightCharacterSprite != null)
        {
            rightCharacterImage.sprite = line.rightCharacterSprite;
        }

        // Ganti sprite dialog box jika ada
        if (line.dialogBoxSprite != null)
        {
            dialogBoxImage.sprite = line.dialogBoxSprite;
        }

        // Animasi ketik per huruf
        foreach (char letter in currentFullText.ToCharArray())
        {
            dialogText.text += letter;
            yield return new WaitForSecondsRealtime(0.05f); // Kecepatan ketik

            if (!isTyping)
            {
                // A skipped line ends this coroutine before the wait, so moving on relies on the
                // next press.
                yield break; // Jika dilewati, langsung tampilkan semua teks dan hentikan coroutine
            }
        }
        isTyping = false;

        // After typing, waits up to 5 real seconds or for a press, then moves to the next line by
        // itself.
        float timer = 0f;
        while (timer < 5f)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                // Update has already moved on for Space, so only a click moves on here.
                if (Input.GetKeyDown(KeyCode.Space))
                    yield break;
                break;
            }
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        // Lanjut ke dialog berikutnya setelah 5 detik atau saat tombol ditekan
        currentLine++;
        if (currentLine < dialogLines.Length)
        {
            currentTypingCoroutine = StartCoroutine(TypeLine());
        }
        else
        {
            EndDialog();
        }
    }

    // Fungsi dipanggil saat dialog selesai
    void EndDialog()
    {
        PlayerPrefs.SetInt("DialogShown", 1); // Menandai dialog sudah pernah ditampilkan
        dialogUI.SetActive(false);
        IsDialogActive = false;
        Time.timeScale = 1f;                   // Resume gameplay
        managerBase.SetActive(true);
    }
}
