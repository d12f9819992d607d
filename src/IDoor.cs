/// <summary>
/// A door that CrystalManager or KeyManager opens once the stage's goal is met.
/// </summary>
public interface IDoor
{
    void UnlockDoor();
}
