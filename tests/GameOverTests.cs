using System;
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

        MovePlayer(7, 5);
        Assert.True(jumpscare.jumpscarePanel.activeSelf);
        Assert.True(jumpscare.GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.9f);
        Assert.False(GameOverHandler.Instance.gameOverUI.activeSelf);
        Engine.Run(0.2f);

        Assert.False(jumpscare.jumpscarePanel.activeSelf);
        Assert.True(GameOverHandler.Instance.gameOverUI.activeSelf);
    }

    [Fact]
    public void JumpscareIsSkippedOverGameOverAndFiresOnce()
    {
        Load("Stage1");
        EndDialog();
        JumpscareHandler jumpscare = Find<JumpscareHandler>();
        GameOverHandler.Instance.ShowGameOverUI();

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
        Assert.InRange(handler.jumpscareImage.transform.localScale.x, 0f, 0.2f);
        Engine.Run(0.2f);

        Assert.Equal(Vector3.one, handler.jumpscareImage.transform.localScale);
        Assert.True(handler.jumpscareAudio.isPlaying);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("0", CrystalText);
        Engine.Run(2.1f);
        Assert.False(handler.jumpscareImage.activeSelf);
    }

    [Fact]
    public void GameOverKeepsStageCrystalsWhileTheCrystalUiIsHidden()
    {
        Load("Stage1");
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
        Assert.Equal(1f, Time.timeScale);
        handler.HideGameOverUI();
        handler.ShowGameOverUI();

        Assert.Equal(0f, Time.timeScale);
        Assert.True(handler.gameOverUI.activeSelf);
    }

    [Fact]
    public void RetryPutsPlayerAndEnemyBackInPlace()
    {
        Load("Stage1");
        EndDialog();
        GameObject enemy = GameManager.instance.enemy;
        enemy.transform.position = new Vector3(4, 4, 0);
        MovePlayer(3, 1);

        Click("Retry");

        Assert.Equal(new Vector3(1, 1, 0), Player.transform.position);
        Assert.Equal(new Vector3(8, 1, 0), enemy.transform.position);
        Assert.False(GameOverHandler.Instance.gameOverUI.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameOverHandler.Instance.buttonClickSound.isPlaying);
    }

    /// <summary>
    /// GameOverHandler1 gets the scene handler's panel and sounds, as a scene would wire it.
    /// </summary>
    static MonoBehaviour Handler(Type type)
    {
        GameOverHandler handler = GameOverHandler.Instance;
        if (type == typeof(GameOverHandler))
        {
            return handler;
        }
        GameOverHandler1 handler1 = handler.gameObject.AddComponent<GameOverHandler1>();
        handler1.gameOverUI = handler.gameOverUI;
        handler1.buttonClickSound = handler.gameObject.AddComponent<AudioSource>();
        return handler1;
    }

    static AudioSource Press(MonoBehaviour handler, string button)
    {
        handler.GetType().GetMethod(button).Invoke(handler, null);
        return (AudioSource)handler.GetType().GetField("buttonClickSound").GetValue(handler);
    }

    [Theory]
    [InlineData(typeof(GameOverHandler), "Restart", "0")]
    [InlineData(typeof(GameOverHandler), "RestartStage0", "1")]
    [InlineData(typeof(GameOverHandler1), "Restart", "0")]
    [InlineData(typeof(GameOverHandler1), "RestartStage0", "1")]
    public void RestartButtonsReloadTheStage(Type type, string button, string crystals)
    {
        Load("Stage1");
        EndDialog();
        MovePlayer(2, 3);
        MonoBehaviour handler = Handler(type);

        Assert.True(Press(handler, button).isPlaying);
        Engine.Frame();
        Engine.Frame();
        EndDialog();

        Assert.True(handler == null);
        Assert.Equal(crystals, CrystalText);
    }

    [Theory]
    [InlineData(typeof(GameOverHandler))]
    [InlineData(typeof(GameOverHandler1))]
    public void ExitAndQuitButtonsWipeSavesThenQuitOrGoToStartScreen(Type type)
    {
        Load("Stage1");
        MonoBehaviour handler = Handler(type);
        PlayerPrefs.SetInt("TotalCrystals", 4);

        Assert.True(Press(handler, "OnExitButton").isPlaying);
        Assert.True(Application.quitRequested);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCrystals"));
        PlayerPrefs.SetInt("TotalCrystals", 4);
        Press(handler, "Quit");
        Engine.Frame();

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
        Assert.Equal(2, PlayerPrefs.GetInt("TotalCrystals"));
        manager.AddKey();
        manager.ResetKeys();
        manager.AddKey();
        Assert.Equal(1, manager.currentKeys);
        manager.NextStage();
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
