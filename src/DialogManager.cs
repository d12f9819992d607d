using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Types dialog lines with the game paused and shows managerBase once every line is done.
/// </summary>
public class DialogManager : MonoBehaviour
{
    public DialogLine[] dialogLines; // Struktur dialog baru dengan sistem interaktif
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
        // Pastikan dialog hanya tampil di scene tertentu (contoh: Stage0)
        if (SceneManager.GetActiveScene().name == "Stage0" || 
            SceneManager.GetActiveScene().name == "Stage1" ||
            SceneManager.GetActiveScene().name == "Stage2" ||
            SceneManager.GetActiveScene().name == "Stage3" ||
            SceneManager.GetActiveScene().name == "Stage4" ||
            SceneManager.GetActiveScene().name == "Stage5" ||
            SceneManager.GetActiveScene().name == "NormalEnding" ||
            SceneManager.GetActiveScene().name == "BadEnding" ||
            SceneManager.GetActiveScene().name == "GoodEnding")
        
        {
            IsDialogActive = true;
            // Typing waits in realtime, so it keeps running while the time scale is zero.
            Time.timeScale = 0f;             // Pause gameplay
            dialogUI.SetActive(true);        // Aktifkan UI dialog
            managerBase.SetActive(false);
            currentTypingCoroutine = StartCoroutine(TypeLine());      // Mulai dialog pertama
        }
        else
        {
            managerBase.SetActive(true);
            IsDialogActive = false;
            dialogUI.SetActive(false);       // Sembunyikan UI dialog jika bukan scene dialog
        }
    }

    void Update()
    {
        if (!IsDialogActive) return; // Dialog selesai atau tidak ada, tombol diabaikan

        // Skip dialog dengan Space atau klik mouse
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
            if (isTyping)
            {
                if (currentTypingCoroutine != null)
                    StopCoroutine(currentTypingCoroutine);
                // Clearing isTyping makes a still-running coroutine exit at its next check.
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
        DialogLine line = dialogLines[currentLine];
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
            // Appends one char every 0.05s. Example: 40 chars take about 2 seconds.
            dialogText.text += letter;
            yield return new WaitForSecondsRealtime(0.05f); // Kecepatan ketik

            if (!isTyping)
            {
                yield break; // Jika dilewati, langsung tampilkan semua teks dan hentikan coroutine
            }
        }
        isTyping = false;
    }

    // Fungsi dipanggil saat dialog selesai
    void EndDialog()
    {
        // Written but never read by these scripts.
        PlayerPrefs.SetInt("DialogShown", 1); // Menandai dialog sudah pernah ditampilkan
        dialogUI.SetActive(false);
        IsDialogActive = false;
        Time.timeScale = 1f;                   // Resume gameplay
        managerBase.SetActive(true);
    }
}
