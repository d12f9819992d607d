/*
 * Plays the assigned AudioSource on every left mouse press, anywhere on screen, and stays silent
 * when no source is assigned.
 */
using UnityEngine;

public class ClickSoundOnMouseDown : MonoBehaviour
{
    public AudioSource buttonClickSound;

    void Update()
    {
        // Cek apakah tombol kiri mouse ditekan
        if (Input.GetMouseButtonDown(0))
        {
            PlaySound();
        }
    }

    private void PlaySound()
    {
        if (buttonClickSound != null)
        {
            buttonClickSound.Play();
        }
    }
}
