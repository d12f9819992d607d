/*
 * The final exit starts locked and is unlocked through IDoor by CrystalManager. On Player entry it
 * picks an ending scene from GameManager.instance.totalCrystals, which CollectCrystal raises and
 * ResetCurrentStageCrystals lowers through AddCrystals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Door5 : MonoBehaviour, IDoor
{
    public static Door5 instance;  // Static instance
    private Collider2D doorCollider;
    private bool isLocked = true;

    void Awake()
    {
        if (instance == null)
        {
            // Only the first Door5 to wake becomes instance; a later copy destroys itself and
            // returns before locking.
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

        if (other.CompareTag("Player") && !isLocked)
        {
            // Pastikan GameManager ada
            if (GameManager.instance == null)
            {
                Debug.LogWarning("⚠ GameManager tidak ditemukan!");
                return;
            }

            int totalCrystals = GameManager.instance.totalCrystals;

            // Tentukan ending berdasarkan totalCrystals
            if (totalCrystals == 10)
            {
                Debug.Log("🎉 Good Ending! Memuat scene GoodEnding...");
                SceneManager.LoadScene("GoodEnding", LoadSceneMode.Single);
            }
            else if (totalCrystals > 5)
            {
                Debug.Log("🙂 Normal Ending. Memuat scene NormalEnding...");
                SceneManager.LoadScene("NormalEnding", LoadSceneMode.Single);
            }
            else
            {
                Debug.Log("😢 Bad Ending. Memuat scene BadEnding...");
                SceneManager.LoadScene("BadEnding", LoadSceneMode.Single);
            }
        }
    }
}
