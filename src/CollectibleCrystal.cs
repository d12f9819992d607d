/*
 * A crystal touched by the Player is handed to CrystalManager, which adds crystalValue and records
 * its CrystalData ID under the active scene. At Start, a crystal whose ID is already recorded
 * removes itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollectibleCrystal : MonoBehaviour
{
    public int crystalValue = 1; // bisa berbeda tiap scene
    private bool isCollected = false;

    void Start()
    {
        CrystalData data = GetComponent<CrystalData>();
        if (data != null && CrystalManager.Instance.IsCrystalCollected(data.crystalID))
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !isCollected)
        {
            // The flag and the deactivation together stop a second trigger from counting twice; a
            // crystal without CrystalData is still hidden but not counted.
            isCollected = true;
            CrystalManager.Instance.CollectCrystal(gameObject, crystalValue);
            gameObject.SetActive(false); // nonaktifkan agar tidak double trigger
        }
    }
}
