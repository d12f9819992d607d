/*
 * Checks the ending scene: its play-time text, its Restart and Quit buttons, and how play time
 * adds up across scenes and restarts after a reset.
 */
using UnityEngine;
using Xunit;

public class EndingTests : GameTest
{
    [Theory]
    [InlineData("Restart", "Stage0")]
    [InlineData("Quit", "StartScreen")]
    public void EndingShowsPlayTimeAndItsButtonsStartOver(string button, string scene)
    {
        Load("Stage1");
        TimeManager.instance.totalPlayTime = 3725f;
        Load("GoodEnding");
        EndingSceneManager ending = Find<EndingSceneManager>();
        // 3725 s is 1 h, 2 min and 5 s, shown as "Time: 01:02:05".
        Assert.Equal("Time: 01:02:05", ending.timeText.text);
        Assert.Equal(0f, Time.timeScale);
        PlayerPrefs.SetInt("TotalCrystals", 10);
        GameManager.instance.totalPlayTime = 9f;

        (button == "Restart" ? ending.restartButton : ending.quitButton).onClick.Invoke();

        // The click clears the saved total and both play times at once; the scene itself changes
        // only after a frame.
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCrystals"));
        Assert.Equal(0f, GameManager.instance.totalPlayTime);
        Assert.Equal(0f, TimeManager.instance.totalPlayTime);
        Engine.Frame();
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void EndingWithoutTimeManagerStaysPausedWithoutButtons()
    {
        // This ending is loaded with no stage before it, so it shows no time and its Restart
        // button leaves the scene as it is.
        Load("BadEnding");
        EndingSceneManager ending = Find<EndingSceneManager>();

        ending.restartButton.onClick.Invoke();
        Engine.Frame();

        Assert.Equal("", ending.timeText.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("BadEnding", Scene);
    }

    [Fact]
    public void PlayTimeCountsThroughScenesAndPausesUntilReset()
    {
        Load("Stage1");
        Engine.Run(1f);
        Assert.InRange(GameManager.instance.totalPlayTime, 1f, 1.1f);

        Load("Stage2");
        Engine.Run(1f);

        Assert.InRange(TimeManager.instance.totalPlayTime, 2f, 2.2f);
        // TimeManager's total spans both scenes at about 2 s, while GameManager's stays at its
        // Stage1 second.
        Assert.InRange(GameManager.instance.totalPlayTime, 1f, 1.1f);
        TimeManager.instance.ResetTime();
        Engine.Frame();
        // Counting starts again after the reset: one frame adds about 0.01 to 0.03 s.
        Assert.InRange(TimeManager.instance.totalPlayTime, 0.01f, 0.03f);
    }
}
