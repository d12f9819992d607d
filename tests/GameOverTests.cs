/*
 * Checks game over and its buttons. This covers the click sound, the hole and jumpscare triggers,
 * the jumpscare image popping in with a pause and a reset of stage crystals, and game over showing
 * once until hidden. It also covers Retry, Restart, Exit and Quit in Stage1 and Stage2, where
 * different handler classes answer the buttons. GameOverIn plays into a stage and ends the game;
 * Press clicks a button and checks which handler's sound played. The GameManager test at the end
 * checks its counters, saves and game-over calls.
 */
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    [Fact]
    public void LeftClickPlaysTheClickSound()
    {
        Load("StartScreen");
        AudioSource sound = Find<ClickSoundOnMouseDown>().buttonClickSound;
        Assert.False(sound.isPlaying);

        Engine.PressMouse(0);
        Engine.Frame();

        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void ThePlayerInAHoleIsGameOver()
    {
        Load("Stage1");
        EndDialog();

        MovePlayer(3, 1);

        Assert.True(GameOverHandler.Instance.gameOverUI.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void JumpscareShowsForItsDurationThenGameOver()
    {
        Load("Stage1");
        EndDialog();
        JumpscareHandler jumpscare = Find<JumpscareHandler>();

        // (7,5) starts the jumpscare with its panel and sound.
        MovePlayer(7, 5);
        Assert.True(jumpscare.jumpscarePanel.activeSelf);
        Assert.True(jumpscare.GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.9f);
        Assert.False(GameOverHandler.Instance.gameOverUI.activeSelf);
        // Game over appears between 1.9 and 2.1 s after the jumpscare starts, as the panel closes.
        Engine.Run(0.2f);

        Assert.False(jumpscare.jumpscarePanel.activeSelf);
        Assert.True(GameOverHandler.Instance.gameOverUI.activeSelf);
        Click("Retry");
        // After Retry the jumpscare can be started again directly.
        jumpscare.TriggerJumpscare();
        Assert.True(jumpscare.jumpscarePanel.activeSelf);
    }

    [Fact]
    public void JumpscareIsSkippedOverGameOverAndFiresOnce()
    {
        Load("Stage1");
        EndDialog();
        JumpscareHandler jumpscare = Find<JumpscareHandler>();
        GameOverHandler.Instance.ShowGameOverUI();

        // With game over already showing, stepping on (7,5) shows no jumpscare. After RestartGame
        // a second visit shows none either.
        MovePlayer(7, 5);
        Assert.False(jumpscare.jumpscarePanel.activeSelf);
        GameManager.instance.RestartGame();
        MovePlayer(7, 5);

        Assert.False(jumpscare.jumpscarePanel.activeSelf);
    }

    [Fact]
    public void GameOverPopsTheJumpscareInPausesAndResetsStageCrystals()
    {
        Load("Stage1");
        EndDialog();
        MovePlayer(2, 3);
        GameOverHandler handler = GameOverHandler.Instance;

        handler.ShowGameOverUI();
        // The image starts small and reaches full scale within 0.2 s.
        Assert.InRange(handler.jumpscareImage.transform.localScale.x, 0f, 0.2f);
        Engine.Run(0.2f);

        Assert.Equal(Vector3.one, handler.jumpscareImage.transform.localScale);
        Assert.True(handler.jumpscareAudio.isPlaying);
        Assert.Equal(0f, Time.timeScale);
        // The crystal taken at (2,3) is dropped from the UI count at game over.
        Assert.Equal("0", CrystalText);
        Engine.Run(2.1f);
        // About 2.3 s after game over the jumpscare image is hidden.
        Assert.False(handler.jumpscareImage.activeSelf);
    }

    [Fact]
    public void GameOverKeepsStageCrystalsWhileTheCrystalUiIsHidden()
    {
        Load("Stage1");
        // EndDialog is not called, so the crystal UI stays hidden and the crystal collected here
        // is kept at game over.
        MovePlayer(2, 3);

        GameOverHandler.Instance.ShowGameOverUI();

        Assert.Equal(1, CrystalManager.Instance.CollectedCrystals);
    }

    [Fact]
    public void GameOverShowsOnceUntilThePanelIsHidden()
    {
        Load("Stage1");
        GameOverHandler handler = GameOverHandler.Instance;
        handler.ShowGameOverUI();
        Time.timeScale = 1f;

        handler.ShowGameOverUI();
        // A second show while the panel is up does nothing, so the timeScale of 1 set by hand
        // stays.
        Assert.Equal(1f, Time.timeScale);
        handler.HideGameOverUI();
        handler.ShowGameOverUI();

        // Once hidden, the panel can be shown again and it pauses once more.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(handler.gameOverUI.activeSelf);
    }

    /// <summary>
    /// Plays from the start into the stage, where a crystal is taken and the Player falls into the
    /// hole while the dialog still hides the crystal UI. Returns the click sound of the handler
    /// that the stage's buttons call: GameOverHandler1 in Stage1, GameOverHandler in Stage2.
    /// </summary>
    static AudioSource GameOverIn(string stage)
    {
        StartGame();
        if (stage == "Stage2")
        {
            EndDialog();
            // In Stage2 the route first takes the Stage0... rather, the key at (1,4) in Stage1
            // opens the door at (9,5), and a frame lets Stage2 load before the crystal and the
            // hole.
            MovePlayer(1, 4);
            MovePlayer(9, 5);
            Engine.Frame();
        }
        MovePlayer(2, 3);
        MovePlayer(3, 1);
        Assert.Equal(stage, Scene);
        return stage == "Stage1" ? GameOverHandler1.Instance.buttonClickSound : GameOverHandler.Instance.buttonClickSound;
    }

    /// <summary>
    /// Clicks the button and checks that only the stage's own handler played its click sound.
    /// </summary>
    static void Press(AudioSource click, string button)
    {
        // GameOverHandler's sound is read before the click.
        AudioSource handlerClick = GameOverHandler.Instance.buttonClickSound;
        Click(button);
        Assert.True(click.isPlaying);
        // In Stage2 the given sound is GameOverHandler's own, so both checks see it playing; in
        // Stage1, GameOverHandler's sound must stay silent while GameOverHandler1 plays.
        Assert.Equal(ReferenceEquals(click, handlerClick), handlerClick.isPlaying);
    }

    [Theory]
    [InlineData("Stage1")]
    [InlineData("Stage2")]
    public void RetryPutsPlayerAndEnemyBackInPlace(string stage)
    {
        AudioSource click = GameOverIn(stage);
        GameObject enemy = GameManager.instance.enemy;
        // The enemy is moved away first so the test can see Retry put it back at (8,1).
        enemy.transform.position = new Vector3(4, 4, 0);

        Press(click, "Retry");

        Assert.Equal(new Vector3(1, 1, 0), Player.transform.position);
        Assert.Equal(new Vector3(8, 1, 0), enemy.transform.position);
        Assert.False(GameOverHandler.Instance.gameOverUI.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("Stage1", "Restart", "0")]
    [InlineData("Stage1", "RestartStage0", "1")]
    [InlineData("Stage2", "Restart", "0")]
    [InlineData("Stage2", "RestartStage0", "1")]
    public void RestartButtonsReloadTheStage(string stage, string button, string crystals)
    {
        AudioSource click = GameOverIn(stage);
        GameObject player = Player;

        Press(click, button);
        Engine.Frame();
        EndDialog();

        // The old Player is destroyed, so the stage was loaded again rather than reset in place.
        Assert.True(player == null);
        Assert.Equal(stage, Scene);
        // Restart drops the crystal taken before game over, while RestartStage0 keeps it in the
        // count.
        Assert.Equal(crystals, CrystalText);
    }

    [Theory]
    [InlineData("Stage1")]
    [InlineData("Stage2")]
    public void ExitAndQuitButtonsWipeSavesThenQuitOrGoToStartScreen(string stage)
    {
        AudioSource click = GameOverIn(stage);
        PlayerPrefs.SetInt("TotalCrystals", 4);

        Press(click, "Exit");
        // Exit asks the application to quit and zeroes the saved total without changing the scene.
        Assert.True(Application.quitRequested);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCrystals"));
        PlayerPrefs.SetInt("TotalCrystals", 4);
        Click("Quit");

        Assert.Equal(0, PlayerPrefs.GetInt("TotalCrystals"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("StartScreen", Scene);
    }

    [Fact]
    public void GameManagerCallsKeepCrystalsKeysAndTime()
    {
        Load("Stage1");
        GameManager manager = GameManager.instance;

        manager.AddCrystals(2);
        manager.AddCrystal();
        Assert.Equal(3, manager.totalCrystals);
        // The saved total is 2, not 3: AddCrystals(2) saved it, but AddCrystal did not.
        Assert.Equal(2, PlayerPrefs.GetInt("TotalCrystals"));
        manager.AddKey();
        manager.ResetKeys();
        manager.AddKey();
        Assert.Equal(1, manager.currentKeys);
        manager.NextStage();
        // NextStage clears the keys and leaves time running.
        Assert.Equal(0, manager.currentKeys);
        Assert.Equal(1f, Time.timeScale);

        manager.TriggerGameOver();
        Assert.True(GameOverHandler.Instance.gameOverUI.activeSelf);
        manager.ResetGame();
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCrystals"));
        Assert.Equal(0f, manager.totalPlayTime);
        manager.ExitGame();
        Assert.True(Application.quitRequested);
    }
}
