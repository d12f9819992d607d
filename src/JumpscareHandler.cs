/*
 * Shows a jumpscare panel and sound for a fixed realtime duration, then opens the game over
 * screen. A Player entering the trigger fires it only once per object through hasTriggered, and
 * TriggerJumpscare can also be called directly. A call is refused while a sequence is running or
 * the game over panel is active.
 */
using UnityEngine;
using System.Collections;

public class JumpscareHandler : MonoBehaviour
{
    [Header("Jumpscare Settings")]
    public static JumpscareHandler Instance;

    public GameObject jumpscarePanel;
    public AudioClip jumpscareSound;
    public float duration = 2f;

    private AudioSource audioSource;
    private bool isJumpscareActive = false;
    private bool hasTriggered = false;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (jumpscarePanel != null)
            jumpscarePanel.SetActive(false);

        audioSource = GetComponent<AudioSource>();
        // An AudioSource is added when none exists, so PlayOneShot always has a source.
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!hasTriggered && other.CompareTag("Player"))
        {
            hasTriggered = true;
            TriggerJumpscare();
        }
    }

    public void TriggerJumpscare()
    {
        // With the null-conditional chain, a missing handler or panel counts as not game over.
        if (isJumpscareActive || GameOverHandler.Instance?.gameOverUI?.activeInHierarchy == true)
        {
            Debug.Log("❌ Jumpscare dibatalkan karena sudah Game Over atau aktif.");
            return;
        }

        StartCoroutine(JumpscareSequence());
    }

    private IEnumerator JumpscareSequence()
    {
        isJumpscareActive = true;

        if (jumpscarePanel != null)
            jumpscarePanel.SetActive(true);

        if (jumpscareSound != null)
            audioSource.PlayOneShot(jumpscareSound);

        // Realtime wait, so the sequence still finishes when timeScale is 0.
        yield return new WaitForSecondsRealtime(duration);

        if (jumpscarePanel != null)
            jumpscarePanel.SetActive(false);
        // Cleared before ShowGameOverUI, so IsJumpscareActive already returns false when the game
        // over screen opens.
        isJumpscareActive = false;

        if (GameOverHandler.Instance != null)
            GameOverHandler.Instance.ShowGameOverUI();
        else
            Debug.LogWarning("GameOverHandler.Instance is null!");
    }

    public bool IsJumpscareActive()
    {
        return isJumpscareActive;
    }
}
