using UnityEngine;

/// <summary>
/// Counts the stage's keys through GameManager and unlocks the stage's door once all are in.
/// </summary>
public class KeyManager : MonoBehaviour
{
    public static KeyManager instance;

    [Header("Konfigurasi Kunci")]
    public int totalKeysInLevel = 1; // Jumlah kunci yang harus dikumpulkan

    [Header("Aksi Ketika Semua Kunci Terkumpul")]
    public MonoBehaviour targetOnAllKeys; // Pintu (IDoor) yang dibuka jika semua kunci terkumpul

    void Awake()
    {
        instance = this;
    }

    public void CollectKey(GameObject keyObject)
    {
        GameManager.instance.AddKey();
        Destroy(keyObject);

        if (GameManager.instance.currentKeys >= totalKeysInLevel && targetOnAllKeys is IDoor door)
        {
            door.UnlockDoor();
        }
    }
}
