using UnityEngine;

/// <summary>
/// The ID only has to be unique within one scene, since collection is tracked per scene name.
/// </summary>
public class CrystalData : MonoBehaviour
{
    public string crystalID; // ID unik untuk kristal ini
}
