/*
 * Checks the doors. Each door in stages 0 to 4 keeps the player in the scene while locked and
 * loads the next stage once unlocked. A second door of the same class destroys itself. The Stage5
 * door picks the ending from GameManager's crystal total and does nothing without a GameManager.
 * The Stage0 key is counted, removed, and unlocks that stage's door.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DoorTests : GameTest
{
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void AnUnlockedStageDoorLoadsTheNextStage(int stage)
    {
        Load("Stage" + stage);
        // Single() fails unless exactly one active behaviour in the scene is a door.
        IDoor door = Object.FindObjectsOfType<MonoBehaviour>().OfType<IDoor>().Single();

        MovePlayer(9, 5);
        // The player steps off the door cell so that the next move to (9,5) enters it again.
        MovePlayer(1, 1);
        Assert.Equal("Stage" + stage, Scene);
        door.UnlockDoor();
        MovePlayer(9, 5);

        Assert.Equal("Stage" + (stage + 1), Scene);
    }

    [Fact]
    public void ASecondDoorOfOneClassDestroysItself()
    {
        Load("Stage1");
        Door1 first = Door1.instance;
        GameObject copy = new GameObject("Door1");
        copy.AddComponent<BoxCollider2D>();
        copy.AddComponent<Door1>();

        Engine.Frame();

        // After one frame the copy is destroyed and the first door keeps the instance.
        Assert.True(copy == null);
        Assert.Same(first, Door1.instance);
    }

    [Theory]
    [InlineData(10, "GoodEnding")]
    [InlineData(6, "NormalEnding")]
    [InlineData(5, "BadEnding")]
    public void TheFinalDoorPicksTheEndingByCrystals(int crystals, string ending)
    {
        Load("Stage5");
        GameManager.instance.totalCrystals = crystals;
        Door5.instance.UnlockDoor();

        MovePlayer(9, 5);

        // The cases place the endings at 5 or fewer crystals for Bad, 6 for Normal and 10 for
        // Good.
        Assert.Equal(ending, Scene);
    }

    [Fact]
    public void TheFinalDoorWithoutGameManagerStays()
    {
        Load("Stage5");
        // After this frame GameManager.instance is gone, so the unlocked door loads no ending.
        Object.Destroy(GameManager.instance.gameObject);
        Engine.Frame();
        Door5.instance.UnlockDoor();

        MovePlayer(9, 5);
        Engine.Frame();

        Assert.Equal("Stage5", Scene);
    }

    [Fact]
    public void AKeyIsCountedRemovedAndOpensTheStageDoor()
    {
        Load("Stage0");
        GameObject key = Find<Key>().gameObject;

        MovePlayer(1, 4);

        Assert.Equal(1, GameManager.instance.currentKeys);
        Assert.True(key == null);
        Assert.False(Door.instance.IsLocked());
    }
}
