/*
 * Checks crystal collection and the progress it saves. Touching a crystal updates the UI count,
 * the PlayerPrefs keys CollectedCrystals, StageCrystalIDs and TotalCrystals, and GameManager's
 * total, then removes the crystal. Saved progress is read again when a scene loads, an id counts
 * once per stage, and collecting all of a stage's crystals unlocks its door. Saved ids take the
 * form "Stage:id,id", with stages joined by "|", as the asserted strings show. The stage reset,
 * count reset and new game clear these values in different ways.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CrystalTests : GameTest
{
    [Fact]
    public void PlayerTouchingACrystalCountsSavesAndRemovesIt()
    {
        Load("Stage1");
        EndDialog();
        GameObject crystal = Crystal("A");

        MovePlayer(2, 3);

        Assert.Equal("1", CrystalText);
        Assert.Equal(1, PlayerPrefs.GetInt("CollectedCrystals"));
        Assert.Equal("Stage1:A", PlayerPrefs.GetString("StageCrystalIDs"));
        Assert.Equal(1, GameManager.instance.totalCrystals);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalCrystals"));
        // Object's == treats a destroyed object as null, so this passes once the crystal is
        // destroyed.
        Assert.True(crystal == null);
    }

    [Fact]
    public void ProgressIsReloadedOnEverySceneLoadAndCollectedCrystalsRemoveThemselves()
    {
        Load("Stage1");
        CrystalManager manager = CrystalManager.Instance;
        // These values are written after Stage1 has loaded, so only the next Load can make them
        // take effect.
        PlayerPrefs.SetInt("CollectedCrystals", 3);
        PlayerPrefs.SetString("StageCrystalIDs", "Stage1:x|Stage2:B,C");

        Load("Stage2");
        EndDialog();

        Assert.Same(manager, CrystalManager.Instance);
        Assert.Equal("3", CrystalText);
        // Of Stage2's crystals, B and C are listed as collected and remove themselves, leaving A;
        // the Stage1:x entry does not touch Stage2.
        Assert.Equal(new[] { "A" }, Object.FindObjectsOfType<CrystalData>().Select(c => c.crystalID));
        Assert.True(manager.IsCrystalCollected("C"));
    }

    [Fact]
    public void AnIdCountsOncePerStageAndAgainInAnotherStage()
    {
        Load("Stage1");
        CrystalManager manager = CrystalManager.Instance;
        manager.CollectCrystal(Crystal("A"), 1);
        // The same id in the same stage is not counted twice.
        manager.CollectCrystal(Crystal("A"), 1);
        Assert.Equal(1, manager.CollectedCrystals);

        Load("Stage2");
        // The same id "A" counts again in Stage2 and is added as a new stage group.
        manager.CollectCrystal(Crystal("A"), 1);

        Assert.Equal(2, manager.CollectedCrystals);
        Assert.Equal("Stage1:A|Stage2:A", PlayerPrefs.GetString("StageCrystalIDs"));
    }

    [Fact]
    public void AllCrystalsOfEachStageOpenItsDoor()
    {
        StartGame();
        EndDialog();

        MovePlayer(2, 3);
        Assert.True(Door1.instance.IsLocked());
        MovePlayer(7, 3);
        // The first crystal at (2,3) leaves the door locked; the second at (7,3) opens it.
        Assert.False(Door1.instance.IsLocked());
        MovePlayer(9, 5);
        Assert.Equal("Stage2", Scene);
        Engine.Frame();
        EndDialog();

        MovePlayer(2, 3);
        Assert.True(Door2.instance.IsLocked());
        MovePlayer(7, 3);
        Assert.False(Door2.instance.IsLocked());
        MovePlayer(9, 5);

        Assert.Equal("Stage3", Scene);
    }

    [Fact]
    public void ATargetThatIsNoDoorIsOnlyWarnedAbout()
    {
        Load("Stage1");
        GameObject crystal = Crystal("A");
        // The target is GameManager, not a door. Collecting the only crystal must not unlock
        // Door1, yet the crystal is still removed and the test goes on.
        CrystalManager.Instance.totalCrystalsInLevel = 1;
        CrystalManager.Instance.targetOnAllCollected = GameManager.instance;

        MovePlayer(2, 3);

        Assert.True(Door1.instance.IsLocked());
        Assert.True(crystal == null);
    }

    [Fact]
    public void StageResetCountResetAndNewGame()
    {
        Load("Stage1");
        EndDialog();
        MovePlayer(2, 3);
        MovePlayer(7, 3);
        Load("Stage2");
        Crystal("A").GetComponent<CollectibleCrystal>().crystalValue = 2;
        MovePlayer(2, 3);
        CrystalManager manager = CrystalManager.Instance;

        manager.ResetCurrentStageCrystals();
        // Stage1 gave two crystals and Stage2 one crystal worth 2. After the reset both counts are
        // back to 2 and only the Stage1 group remains saved.
        Assert.Equal(2, manager.CollectedCrystals);
        Assert.Equal(2, GameManager.instance.totalCrystals);
        Assert.Equal("Stage1:A,B", PlayerPrefs.GetString("StageCrystalIDs"));

        manager.ResetCrystalCount();
        // GetInt falls back to -1 only for a missing key, so a 0 here shows the count is written
        // as 0, not deleted.
        Assert.Equal(0, PlayerPrefs.GetInt("CollectedCrystals", -1));
        Assert.Equal("", PlayerPrefs.GetString("StageCrystalIDs"));

        manager.StartNewGame();
        Engine.Frame();
        Assert.Equal("Stage1", Scene);
        Assert.Equal("", PlayerPrefs.GetString("StageCrystalIDs"));
        // The -1 fallback here shows StartNewGame deletes TotalCrystals rather than writing 0.
        Assert.Equal(-1, PlayerPrefs.GetInt("TotalCrystals", -1));
    }

    [Fact]
    public void StageResetTakesOnePerIdAndNeverGoesBelowZero()
    {
        PlayerPrefs.SetInt("CollectedCrystals", 1);
        PlayerPrefs.SetString("StageCrystalIDs", "Stage1:A,B");
        Load("Stage1");

        CrystalManager.Instance.ResetCurrentStageCrystals();

        // One saved crystal against two ids would give -1, so the count stops at 0.
        Assert.Equal(0, CrystalManager.Instance.CollectedCrystals);
    }
}
