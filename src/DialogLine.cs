using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One typed line with speaker name, optional side portraits and an optional dialog box sprite.
/// </summary>
[System.Serializable]
public class DialogLine
{
    public string text; // Teks dialog
    public string name; // Nama karakter atau narator
    public Sprite leftCharacterSprite; // Sprite untuk karakter di sebelah kiri
    public Sprite rightCharacterSprite; // Sprite untuk karakter di sebelah kanan
    /// <summary>
    /// The portrait object is hidden when false, even if a sprite is set.
    /// </summary>
    public bool showLeftCharacter; // Tampilkan karakter kiri?
    public bool showRightCharacter; // Tampilkan karakter kanan?
    public Sprite dialogBoxSprite; // Sprite untuk dialog box (jika ingin ada animasi/perubahan visual)
}
