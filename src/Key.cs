using UnityEngine;

public class Key : MonoBehaviour
{
    private bool isCollected = false; // Flag untuk memastikan kunci hanya dikumpulkan sekali

    void Start()
    {
        // Log hanya sekali untuk memeriksa apakah KeyManager ada atau tidak
        if (KeyManager.instance == null)
        {
            Debug.LogError("❌ KeyManager tidak ditemukan! Pastikan ada GameObject KeyManager di scene.");
        }
    }

    /// <summary>
    /// isCollected stops repeat trigger entries from counting the key twice.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        // Cek apakah yang menyentuh kunci adalah Player dan apakah kunci belum dikoleksi
        if (other.CompareTag("Player") && !isCollected)
        {
            isCollected = true; // Tandai bahwa kunci telah dikumpulkan
            KeyManager.instance.CollectKey(gameObject); // Tambah kunci ke KeyManager
        }
    }
}
