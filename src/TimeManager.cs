using UnityEngine;

/// <summary>
/// Persistent singleton that counts total play time through every scene until ResetTime.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;
    public float totalPlayTime;

    void Awake()
    {
        // The first instance survives scene loads; later copies in other scenes destroy
        // themselves.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Unscaled time keeps counting while timeScale is 0, as GameManager counts its own.
        totalPlayTime += Time.unscaledDeltaTime;
    }

    public void ResetTime()
    {
        totalPlayTime = 0f;
    }
}
