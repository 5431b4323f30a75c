/*
 * Exercises the pause menu, restarting, saving on quit, continuing and the debug keys. Each test
 * drives a GameRun through key presses and button clicks, then checks GameManager and PlayerStats
 * through the GM and Stats shortcuts. The quit-and-continue test keeps its first run without using
 * and switches to the run that Restart returns. AssertRun compares the restored run with values
 * set before quitting, and both continue paths of that test call it.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Both shortcuts read GameManager.Instance on every access, so they follow whichever instance
    /// is current, including after a restart.
    /// </summary>
    static GameManager GM => GameManager.Instance;
    static PlayerStats Stats => GameManager.Instance.m_playerStats;

    [Fact]
    public void EscapePausesTimeAndShowsTheMapUntilResume()
    {
        using var run = new GameRun();
        run.NewGame();
        Enemy zombie = run.Spawn(EEnemyType.Zombie, 5, 0);
        run.Spawn(EEnemyType.Zombie, -5, 0);
        // Holding LeftControl and stepping two frames starts a turn without finishing it, so the
        // zombie is between nodes when Escape arrives; the assert below checks it has already left
        // node (5,0).
        Input.Press(KeyCode.LeftControl);
        Engine.Frame();
        Engine.Frame();
        run.Press(KeyCode.Escape);
        Vector3 midway = zombie.transform.position;
        Assert.NotEqual(GameRun.NodeAt(5, 0).m_position.x, midway.x);
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameObject.Find("PauseMenuUI") != null);
        Assert.True(GameObject.Find("MapHolder") != null);
        Assert.Null(GameObject.Find("MiniMap"));
        // While paused, an arrow key must move neither the zombie nor Orpheus; Near compares each
        // position with its value before the press.
        run.Press(KeyCode.LeftArrow);
        GameRun.Near(midway, zombie.transform.position);
        GameRun.Near(Vector2.zero, GameRun.PlayerPosition);

        run.Click("OptionsButton");
        // A slider value of 0.5 is expected to give a turn time of 1.5, compared to three decimal
        // places.
        run.Slide("SpeedSlider", 0.5f);
        Assert.Equal(1.5f, GameManager.tempsAction, 3);
        run.Click("BackButton");
        // After resuming, the interrupted move completes: the zombie lands on node (4,0), one step
        // toward Orpheus at the origin, with its transform on that node.
        run.Click("ResumeButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenuUI"));
        Assert.Same(GameRun.NodeAt(4, 0), zombie.m_currentNode);
        GameRun.Near(zombie.m_currentNode.m_position, zombie.transform.position);
    }

    [Fact]
    public void RestartStartsANewRunAtTheTutorial()
    {
        using var run = new GameRun();
        run.NewGame();
        // Restarting from level 1 lets the test see the level return to -1, the tutorial, with its
        // five rooms.
        run.ToLevel(1);
        run.Press(KeyCode.Escape);
        run.Click("RestartButton");
        Assert.Equal(-1, GM.m_level);
        Assert.Equal(5, GM.m_levelRooms.Count);
        Assert.Equal(1, Time.timeScale);
        // Orpheus reaching (0, 1.6) after one press shows that input and time run again after the
        // restart.
        run.Press(KeyCode.UpArrow);
        GameRun.Near(new Vector2(0, 1.6f), GameRun.PlayerPosition);
    }

    [Fact]
    public void QuittingSavesTheRunAndContinueBringsItBack()
    {
        // No using here, because the run returned by Restart replaces this one and is the run that
        // gets disposed.
        var run = new GameRun();
        run.NewGame();
        run.ToLevel(1);
        Stats.SetOboles(4);
        Stats.SetLife(2);
        CustomDictionary.m_partitions[2].SetCurrentDelay(2);
        // Snapshot of every room by grid position, with its room name and cleared flag, taken
        // before quitting so AssertRun can compare the reloaded layout.
        var rooms = GM.m_levelRooms.ToDictionary(r => r.Key, r => (r.Value.m_room.name, r.Value.m_alreadyCleared));
        run.Press(KeyCode.Escape);
        run.Click("QuitToMenuButton");
        Assert.Equal("Menu", GameRun.Scene);
        run.Click("ContinueButton");
        run.Talk();
        AssertRun(rooms);

        // The program quits in the middle of the level; the next start offers Continue.
        Stats.SetOboles(5);
        // Oboles change to 5 after the save made by quitting to the menu, so reading 5 after the
        // next Continue shows that the mid-level quit saved again.
        using var next = run.Restart();
        next.ToMenu();
        Assert.True(GameRun.Find<Button>("ContinueButton").enabled);
        next.Click("ContinueButton");
        Assert.Equal(5, Stats.GetOboles());
        AssertRun(rooms);
    }

    [Fact]
    public void AfterContinueOnAnArrowLevelItsMelodyStillCasts()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(1);
        run.QuitToMenuAndContinue();
        // After a quit and continue, the melody at index 2 must appear once in the known list, and
        // its lyre must hold one child per note.
        Partition erebe = CustomDictionary.m_partitions[2];
        Assert.Single(GM.m_knownPartitions, p => p == erebe);
        // Its notes are drawn once on the lyre, not once for each lookup.
        Assert.Equal(erebe.m_notes.Count, GM.m_partitionsPlot.Single(p => p.m_name == erebe.name).boiteANotes.transform.childCount);
        // Casting it must return the player to Moving and leave its current delay equal to
        // GetDelay(), which shows the cast went through after the reload.
        run.Play(erebe);
        Assert.Equal(EPlayerState.Moving, GM.m_player.m_playerState);
        Assert.Equal(erebe.GetDelay(), erebe.GetCurrentDelay());
    }

    /// <summary>
    /// Expects level 1, two hearts, the same rooms, melodies 0 and 2 known, and a current delay of
    /// 2 on melody 2; xUnit compares the room dictionaries entry by entry, regardless of order.
    /// </summary>
    static void AssertRun(System.Collections.Generic.Dictionary<Vector2Int, (string, bool)> rooms)
    {
        Assert.Equal("Game", GameRun.Scene);
        Assert.Equal(1, GM.m_level);
        Assert.Equal(2, Stats.GetLife());
        Assert.Equal(rooms, GM.m_levelRooms.ToDictionary(r => r.Key, r => (r.Value.m_room.name, r.Value.m_alreadyCleared)));
        Assert.Contains(CustomDictionary.m_partitions[0], GM.m_knownPartitions);
        Assert.Contains(CustomDictionary.m_partitions[2], GM.m_knownPartitions);
        Assert.Equal(2, CustomDictionary.m_partitions[2].GetCurrentDelay());
    }

    /// <summary>
    /// The first save is cut off after m_health, so it cannot be parsed; the second parses but has
    /// m_canContinue false. In both cases Continue must be disabled and its label grey.
    /// </summary>
    [Theory]
    [InlineData("{\"m_canContinue\": true, \"m_health\": ")]
    [InlineData("{\"m_canContinue\": false, \"m_health\": 3}")]
    public void ContinueStaysGreyedWithACorruptOrEndedSave(string save)
    {
        // start: false lets the test write player.asfh into the data path before
        // ConsolePlayer.Start, so the menu reads the prepared file.
        using var run = new GameRun(start: false);
        File.WriteAllText(Path.Combine(run.DataPath, "player.asfh"), save);
        ConsolePlayer.Start();
        run.ToMenu();
        Assert.False(GameRun.Find<Button>("ContinueButton").enabled);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), GameRun.Find<Button>("ContinueButton").GetComponentInChildren<TextMeshProUGUI>().color);
    }

    /// <summary>
    /// K kills every enemy, P teaches every melody, L sets every known melody's current delay to 0,
    /// and N moves from the tutorial to level 0.
    /// </summary>
    [Fact]
    public void DebugKeysExplodeLearnChargeAndSkip()
    {
        using var run = new GameRun();
        run.NewGame();
        Enemy zombie = run.Spawn(EEnemyType.Zombie, 5, 2);
        Enemy bat = run.Spawn(EEnemyType.Bat, -5, 2);
        run.Press(KeyCode.K);
        Assert.True(zombie.IsDead() && bat.IsDead());
        run.Press(KeyCode.P);
        Assert.Equal(CustomDictionary.m_partitions, GM.m_knownPartitions);
        // Melody 4 gets a delay first so that L has something to reset.
        CustomDictionary.m_partitions[4].SetCurrentDelay(2);
        run.Press(KeyCode.L);
        Assert.All(GM.m_knownPartitions, p => Assert.Equal(0, p.GetCurrentDelay()));
        run.Press(KeyCode.N);
        Assert.Equal(0, GM.m_level);
    }
}
