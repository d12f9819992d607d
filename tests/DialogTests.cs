/*
 * Checks the stage and ending dialogs. A stage dialog pauses time, types each line letter by
 * letter, completes a line or moves on with Space or a left click, then restores time and shows
 * the manager base. Other scenes start unpaused with no dialog. The ending dialog ignores the
 * mouse, moves on by itself after a line is typed, and closes on its own.
 */
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
    [Fact]
    public void StageDialogPausesTypesAndSkipsLinesThenResumes()
    {
        Load("Stage1");
        DialogManager dialog = Find<DialogManager>();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(dialog.managerBase.activeSelf);
        Assert.Equal("You", dialog.nameText.text);
        Assert.Same(dialog.dialogLines[0].leftCharacterSprite, dialog.leftCharacterImage.sprite);
        Assert.Same(dialog.dialogLines[0].dialogBoxSprite, dialog.dialogBoxImage.sprite);
        Engine.Run(0.2f);
        // Text keeps typing while Time.timeScale is 0: after 0.2 s four letters are shown.
        Assert.Equal("Stag", dialog.dialogText.text);

        Space();
        Assert.Equal(dialog.dialogLines[0].text, dialog.dialogText.text);
        // The first Space completes the typing line and the second moves on to the next one.
        Space();
        Engine.Run(0.44f);
        Assert.Equal("Voice", dialog.nameText.text);
        Assert.Equal("Find the", dialog.dialogText.text);
        Assert.False(dialog.leftCharacterImage.gameObject.activeSelf);
        Assert.True(dialog.rightCharacterImage.gameObject.activeSelf);

        Engine.PressMouse(0);
        // A left click completes a line just as Space does.
        Engine.Frame();
        Assert.Equal(dialog.dialogLines[1].text, dialog.dialogText.text);
        Space();

        Assert.Equal(1f, Time.timeScale);
        Assert.False(dialog.dialogUI.activeSelf);
        Assert.True(dialog.managerBase.activeSelf);
        // (3,1) is the hole that ThePlayerInAHoleIsGameOver uses, and game over also sets
        // timeScale to 0.
        MovePlayer(3, 1);
        Space();
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void OtherScenesShowManagerBaseAndNoDialog()
    {
        Engine.AddScene("Maze", () => Scenes.Stage(1));
        Load("Maze");

        DialogManager dialog = Find<DialogManager>();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(dialog.dialogUI.activeSelf);
        Assert.True(dialog.managerBase.activeSelf);
    }

    [Fact]
    public void EndingDialogTakesSpaceOnlyAndMovesOnByItselfAfterTyping()
    {
        Load("GoodEnding");
        EndingDialogManager dialog = Find<EndingDialogManager>();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(dialog.managerBase.activeSelf);

        Engine.PressMouse(0);
        Engine.Frame();
        // A left click does not complete an ending line; only Space does.
        Assert.NotEqual(dialog.dialogLines[0].text, dialog.dialogText.text);
        Space();
        Assert.Equal(dialog.dialogLines[0].text, dialog.dialogText.text);
        // Once the first line is typed, the dialog moves on to the Voice line by itself within 6
        // seconds.
        Engine.Run(6f);
        Assert.Equal("Voice", dialog.nameText.text);

        Space();
        Assert.Equal("You", dialog.nameText.text);
        Engine.Run(5.5f);
        Assert.True(dialog.dialogUI.activeSelf);
        // After the last line the dialog stays up past 5.5 s and is closed by 6 s.
        Engine.Run(0.5f);

        Assert.False(dialog.dialogUI.activeSelf);
        Assert.True(dialog.managerBase.activeSelf);
    }

    [Fact]
    public void OneSpaceAfterATypedEndingLineMovesOnOneLine()
    {
        Load("BadEnding");
        EndingDialogManager dialog = Find<EndingDialogManager>();
        Engine.Run(2f);

        // The first line is fully typed after 2 s, so one Space moves on exactly one line and 0.24
        // s types "It is".
        Space();
        Engine.Run(0.24f);

        Assert.Equal("You", dialog.nameText.text);
        Assert.Equal("It is", dialog.dialogText.text);
        Assert.True(dialog.dialogUI.activeSelf);
    }
}
