using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same fields as DialogLine, kept as a separate type for the ending dialog.
/// </summary>
[System.Serializable]
public class EndingDialogLine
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
