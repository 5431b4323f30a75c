/*
 * xUnit facts for the intro and the main menu: the timed intro texts, skipping the intro, the
 * Continue button depending on the save, Quit, the volume and speed sliders, and rebinding
 * controls. Each drives a GameRun with key presses, clicks on named buttons and slider moves.
 * Options and key bindings must come back after GameRun.Restart, which quits the engine and starts
 * again on the same save folder; for this, the first run is not in a using, and disposing the
 * second run cleans up the shared folder.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void IntroShowsItsTextsOverTheImagesThenOpensTheMenu()
    {
        using var run = new GameRun();
        var text = GameRun.Find<TextMeshProUGUI>("Text");
        Assert.Equal("Cinematiques", GameRun.Scene);
        // The intro shows the lines of dialogue 33 one after another, 2.5 seconds apart, and then
        // the menu after a further 10 seconds.
        Assert.Equal(DialogueManager.Instance.GetDialogue(33).texts[0], text.text);
        run.Wait(2.5f);
        Assert.Equal(DialogueManager.Instance.GetDialogue(33).texts[1], text.text);
        run.Wait(2.5f);
        // The image's end runs the fade, whose FonduScript moves to the next text and image.
        Assert.Equal(DialogueManager.Instance.GetDialogue(33).texts[2], text.text);
        Assert.Equal("Intro1", GameRun.Find<Image>("Image").sprite.name);
        run.Wait(10);
        Assert.Equal("Menu", GameRun.Scene);
    }

    [Fact]
    public void FirstKeyShowsTheSkipTextSecondOpensTheMenu()
    {
        using var run = new GameRun();
        // Any key, here A, shows the skip text; a second key skips to the menu.
        run.Press(KeyCode.A);
        Assert.True(GameRun.Find<TextMeshProUGUI>("SkipText").enabled);
        Assert.Equal("Cinematiques", GameRun.Scene);
        run.Press(KeyCode.A);
        Assert.Equal("Menu", GameRun.Scene);
    }

    [Fact]
    public void ContinueIsGreyedWithoutASaveAndTheButtonsLeadOn()
    {
        using var run = new GameRun();
        run.ToMenu();
        // With no save file, both the button and its image are disabled.
        Assert.False(GameRun.Find<Button>("ContinueButton").enabled);
        Assert.False(GameRun.Find<Image>("ContinueButton").enabled);
        run.Click("IntroButton");
        Assert.Equal("Cinematiques", GameRun.Scene);
        run.ToMenu();
        run.Click("NewGameButton");
        Assert.Equal("Game", GameRun.Scene);
        Assert.Equal(-1, GameManager.Instance.m_level);
    }

    [Fact]
    public void ContinueIsOfferedWithAContinuableSaveAndQuitQuits()
    {
        // The run starts without playing, so the save file can be written into its new data folder
        // before the game loads it.
        using var run = new GameRun(start: false);
        File.WriteAllText(Path.Combine(run.DataPath, "player.asfh"), "{\"m_canContinue\":true,\"m_health\":3}");
        ConsolePlayer.Start();
        run.ToMenu();
        Assert.True(GameRun.Find<Button>("ContinueButton").enabled);
        run.Click("QuitButton");
        // Quit only sets Engine.QuitRequested.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OptionsSetVolumesAndSpeedAndComeBackAtTheNextStart()
    {
        var run = new GameRun();
        run.ToMenu();
        run.Slide("GameVolumeSlider", 0.3f);
        run.Slide("MusicVolumeSlider", 0.6f);
        run.Slide("SpeedSlider", 0.5f);
        Assert.Equal(0.3f, SoundManager.Instance.m_notes[0].volume, 3);
        Assert.Equal(0.6f, SoundManager.Instance.m_musics[0].volume, 3);
        // Speed 0.5 gives 1.5 here, and 0.9 gives 0.3 in a test below; both fit 3 × (1 − value).
        Assert.Equal(1.5f, GameManager.tempsAction, 3);

        using var next = run.Restart();
        next.ToMenu();
        Assert.Equal(1.5f, GameManager.tempsAction, 3);
        Assert.Equal(0.3f, GameRun.Find<Slider>("GameVolumeSlider").value, 3);
        Assert.Equal(0.6f, GameRun.Find<Slider>("MusicVolumeSlider").value, 3);
        // Music volume applies to the other tracks too, here track 4.
        Assert.Equal(0.6f, SoundManager.Instance.m_musics[4].volume, 3);
    }

    [Fact]
    public void RebindingAControlTakesTheNextKeyAndIsSaved()
    {
        var run = new GameRun();
        run.ToMenu();
        run.Click("LeftButton");
        // The PressKey panel stays open until the next key is pressed, then closes.
        Assert.True(GameObject.Find("PressKey") != null);
        run.Press(KeyCode.Q);
        Assert.Equal(KeyCode.Q, InputManager.GetLeftCode());
        Assert.Equal("Q", GameRun.Find<Button>("LeftButton").GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Null(GameObject.Find("PressKey"));
        // A modifier binds both sides.
        run.Click("SkipButton");
        // Binding RightShift also makes LeftShift count as Skip, and the label reads Shift.
        run.Press(KeyCode.RightShift);
        Input.Press(KeyCode.LeftShift);
        Assert.True(InputManager.GetSkipDown());
        Assert.Equal("Shift", GameRun.Find<Button>("SkipButton").GetComponentInChildren<TextMeshProUGUI>().text);

        using var next = run.Restart();
        next.ToMenu();
        Assert.Equal(KeyCode.Q, InputManager.GetLeftCode());
        Assert.Equal("Q", GameRun.Find<Button>("LeftButton").GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void WithSavedOptionsAChangeInTheMenuHoldsAfterNewGame()
    {
        var run = new GameRun();
        run.ToMenu();
        run.Slide("SpeedSlider", 0.2f);

        using var next = run.Restart();
        next.ToMenu();
        // The speed set in this menu (0.9, giving 0.3) holds after New Game, rather than the 0.2
        // saved by the first run.
        next.Slide("SpeedSlider", 0.9f);
        next.Click("MenuButton");
        // Clicking MenuButton and pressing M rebinds the menu control to M, which also holds after
        // New Game.
        next.Press(KeyCode.M);
        next.Click("NewGameButton");
        Assert.Equal(0.3f, GameManager.tempsAction, 3);
        Assert.Equal(KeyCode.M, InputManager.GetMenuCode());
    }

    [Fact]
    public void AReboundMenuControlPausesTheGameAndEscapeNoLonger()
    {
        using var run = new GameRun();
        run.ToMenu();
        run.Click("MenuButton");
        run.Press(KeyCode.M);
        run.Click("NewGameButton");
        // After rebinding, Escape no longer pauses the game; M pauses it and a second M resumes
        // it.
        run.Press(KeyCode.Escape);
        Assert.False(GameManager.Instance.IsGamePaused);
        run.Press(KeyCode.M);
        Assert.True(GameManager.Instance.IsGamePaused);
        Assert.True(GameObject.Find("PauseMenuUI") != null);
        run.Press(KeyCode.M);
        Assert.False(GameManager.Instance.IsGamePaused);
    }
}
