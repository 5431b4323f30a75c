using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game through the Launcher's scenes, with its own save folder; Dispose
/// restores the static state the game shares between runs.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string DataPath;

    public GameRun(string dataPath = null, bool start = true)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Engine.Reset();
        // Levels, drops and spawns are drawn at random: the same draws each run.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        if (start) ConsolePlayer.Start();
    }

    /// <summary>Starts a new process-like run on the same save folder.</summary>
    public GameRun Restart()
    {
        Engine.Quit();
        RestoreStatics();
        return new GameRun(DataPath);
    }

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    public void Press(params KeyCode[] keys) => ConsolePlayer.Press(keys);
    public void Wait(float seconds) => ConsolePlayer.Wait(seconds);
    public void Click(string button) => ConsolePlayer.Click(button);
    public void Slide(string slider, float value) => ConsolePlayer.Slide(slider, value);

    /// <summary>Skips the intro: two key presses.</summary>
    public void ToMenu()
    {
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        Assert.Equal("Menu", Scene);
    }

    /// <summary>Menu, New game: the tutorial's first room, ready for input.</summary>
    public void NewGame()
    {
        ToMenu();
        Click("NewGameButton");
        Assert.True(GameManager.Instance.levelCreated);
    }

    public void Walk(KeyCode key, int steps)
    {
        for (int i = 0; i < steps; i++) Press(key);
    }

    /// <summary>Node of the current room, in nodes from its centre.</summary>
    public static Node NodeAt(int x, int y)
    {
        InstantiatedRoom room = GameManager.Instance.m_currentRoom;
        return GameManager.Instance.m_customGrid.GetNodeAtPosition(new Vector2((room.m_coordinate.x + x) * 1.6f, (room.m_coordinate.y + y) * 1.6f));
    }

    /// <summary>Spawns a prefab on a node of the current room, as the room spawns its enemies; the object settles on the grid at the next frame.</summary>
    public T Spawn<T>(GameObject prefab, int x, int y) where T : Component
    {
        var spawned = UnityEngine.Object.Instantiate(prefab, NodeAt(x, y).m_position, Quaternion.identity).GetComponent<T>();
        if (spawned is Enemy enemy) GameManager.Instance.m_currentRoom.m_enemiesObjects.Add(enemy);
        Wait(0.1f);
        return spawned;
    }

    public Enemy Spawn(EEnemyType type, int x, int y) => Spawn<Enemy>(CustomDictionary.GetEnemyObject(type), x, y);

    public static KeyCode Key(EDirection d) =>
        d == EDirection.Left ? KeyCode.LeftArrow : d == EDirection.Right ? KeyCode.RightArrow : d == EDirection.Up ? KeyCode.UpArrow : KeyCode.DownArrow;

    /// <summary>Space, then the melody's notes on the lyre.</summary>
    public void Play(Partition partition)
    {
        Press(KeyCode.Space);
        foreach (EDirection note in partition.m_notes) Press(Key(note));
    }

    /// <summary>Learns melody i, as Apollo's arrow and the sellers teach them.</summary>
    public static Partition Learn(int index)
    {
        Partition partition = CustomDictionary.GetPartition(index);
        GameManager.Instance.m_knownPartitions.Add(partition);
        return partition;
    }

    /// <summary>The dialogue's current line, once typed.</summary>
    public static string DialogueLine => GameManager.Instance.m_hud.uiDialogue.m_dialogueText.text;

    public static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, $"expected {expected}, got {actual}");

    /// <summary>Space until the open dialogue closes.</summary>
    public void Talk()
    {
        while (GameManager.Instance.IsDialogPaused) Press(KeyCode.Space);
    }

    /// <summary>N (the debug key) until that level, through the arrow's and the bosses' speeches.</summary>
    public void ToLevel(int level)
    {
        while (GameManager.Instance.m_level < level)
        {
            Press(KeyCode.N);
            Wait(2);
            Talk();
        }
    }

    /// <summary>Escape, Quit to menu, then Continue, through the arrow's speech.</summary>
    public void QuitToMenuAndContinue()
    {
        Press(KeyCode.Escape);
        Click("QuitToMenuButton");
        Click("ContinueButton");
        Talk();
    }

    public static Vector2 PlayerPosition => GameManager.Instance.m_player.transform.position;

    public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    static void RestoreStatics()
    {
        InputManager.SetLeft(KeyCode.LeftArrow);
        InputManager.SetRight(KeyCode.RightArrow);
        InputManager.SetUp(KeyCode.UpArrow);
        InputManager.SetDown(KeyCode.DownArrow);
        InputManager.SetSkip(KeyCode.LeftControl);
        InputManager.SetLyre(KeyCode.Space);
        InputManager.SetInteract(KeyCode.Return);
        InputManager.SetMenu(KeyCode.Escape);
        GameManager.tempsAction = 1f;
    }

    public void Dispose()
    {
        Engine.Reset();
        RestoreStatics();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
