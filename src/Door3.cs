/*
 * An exit to Stage4 that stays locked until CrystalManager, through IDoor, sees the collected
 * count reach totalCrystalsInLevel. After that, the Player walking into it loads Stage4 and
 * unloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Door3 : MonoBehaviour, IDoor
{
    public static Door3 instance;  // Static instance
    private Collider2D doorCollider;
    private bool isLocked = true;

    void Awake()
    {
        if (instance == null)
        {
            // Whichever Door3 wakes first owns instance; later ones destroy themselves and skip
            // the collider lookup and locking.
            instance = this;  // Pastikan hanya ada satu instance
        }
        else
        {
            Debug.LogWarning("⚠ Door instance sudah ada! Menghancurkan duplikat.");
            Destroy(gameObject);
            return;
        }

        doorCollider = GetComponent<Collider2D>();
        LockDoor();
    }

    public void UnlockDoor()
    {
        Debug.Log("🚪 Door1 dibuka!");
        isLocked = false;
        doorCollider.isTrigger = true; // Aktifkan trigger agar bisa dipakai untuk ganti scene
    }
    
    public bool IsLocked()
    {
        return isLocked;
    }

    public void LockDoor()
    {
        isLocked = true;
        doorCollider.enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"[Enter] Terdeteksi {other.name} masuk area pintu");
        // UnlockDoor both clears the lock and makes the collider a trigger, and both are needed
        // before this load can run.
        if (other.CompareTag("Player") && !isLocked)
        {
            Debug.Log("🚶 Pintu dilewati. Langsung load Stage1...");
            SceneManager.LoadScene("Stage4", LoadSceneMode.Single);
        }
    }
}
