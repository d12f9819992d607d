using UnityEngine;

/// <summary>
/// Trigger that ends the game when the player enters.
/// </summary>
public class Hole : MonoBehaviour
{
    private Collider2D holeCollider; // Collider untuk trigger area hole

    void Awake()
    {
        holeCollider = GetComponent<Collider2D>();
        if (holeCollider == null)
        {
            Debug.LogError("Collider2D not found on Hole object.");
        }
    }

    // Detects if the player falls into the hole (trigger collider)
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))  // Periksa apakah objek yang bertabrakan adalah player
        {
            Debug.Log("Player masuk ke dalam Hole.");

            // Pastikan GameOverHandler.Instance tidak null sebelum memanggil ShowGameOverUI
            if (GameOverHandler.Instance != null)
            {
                GameOverHandler.Instance.ShowGameOverUI(); // Memanggil ShowGameOverUI di GameOverHandler
            }
            else
            {
                Debug.LogError("GameOverHandler.Instance is null!");
            }
        }
    }
}
