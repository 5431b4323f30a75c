/*
 * xUnit facts that play the game's levels through GameRun: each starts a new game, jumps ahead
 * with ToLevel (the N key plus the speeches after it), then presses keys and checks GameManager,
 * PlayerStats, SoundManager and DialogueManager. Boss<T> picks the one enemy of a type in the
 * current room, so a missing or doubled boss fails the test at once. Stats and GM are re-read on
 * every use, so they always follow the instance of the run that is live. Every test holds its
 * GameRun in a using, and disposing it resets the engine, restores the rebindable keys and speed,
 * and deletes the save folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
    static GameManager GM => GameManager.Instance;
    static PlayerStats Stats => GameManager.Instance.m_playerStats;

    /// <summary>
    /// Single throws unless exactly one enemy of type T is in the room's list.
    /// </summary>
    static T Boss<T>() where T : Enemy => GM.m_currentRoom.m_enemiesObjects.OfType<T>().Single();

    [Fact]
    public void StandingNextToTheExitBuildsTheNextLevel()
    {
        using var run = new GameRun();
        run.NewGame();
        // The exit sits two nodes above the centre of the tutorial room, so one Up press walks
        // into it; the two-second wait lets the next level be built before the checks.
        run.Spawn<NextStage>(CustomDictionary.GetSpecialRoomObject(ESpecialRoomType.NextStage), 0, 2);
        run.Press(KeyCode.UpArrow);
        run.Wait(2);
        // A new game starts at level -1 (the tutorial), so reaching 0 means one step through the
        // exit.
        Assert.Equal(0, GM.m_level);
        Assert.True(SoundManager.Instance.m_musics[0].isPlaying);
        var rooms = GM.m_levelRooms.Values.ToList();
        Assert.Single(rooms, r => r.m_room.m_specialRoomType == ESpecialRoomType.NextStage);
        Assert.Single(rooms, r => r.m_room.m_specialRoomType == ESpecialRoomType.Shop);
        Assert.InRange(rooms.Count(r => r.m_room.m_specialRoomType == ESpecialRoomType.None), 2, 10);
        Assert.Same(CustomDictionary.GroundTile(0), GM.m_tilemap.GetTile(new Vector3Int(0, 0, 0)));
    }

    [Fact]
    public void LevelsMapToTheirStagesMusicRoomsAndSellers()
    {
        using var run = new GameRun();
        run.NewGame();
        // Music track for each level 0 to 7; for example, level 4 must play track 2 and level 7
        // track 4.
        int[] music = { 0, 1, 1, 2, 2, 3, 3, 4 };
        for (int level = 0; level <= 7; level++)
        {
            run.ToLevel(level);
            Assert.True(SoundManager.Instance.m_musics[music[level]].isPlaying, "music of level " + level);
            // Exactly one track playing also proves that the previous level's track was stopped.
            Assert.Single(SoundManager.Instance.m_musics, m => m.isPlaying);
            Assert.Same(CustomDictionary.GroundTile(level), GM.m_tilemap.GetTile(new Vector3Int(0, 0, 0)));
            var types = GM.m_levelRooms.Values.Select(r => r.m_room.m_specialRoomType).ToList();
            Assert.Equal(level == 1, types.Contains(ESpecialRoomType.MrBomb));
            Assert.Equal(level == 5, types.Contains(ESpecialRoomType.MrEye));
            // Levels 2, 4 and 6 hold a boss: only two rooms, Charon's and one ordinary room.
            // Sorting descending puts Charon first only because its enum value is above None.
            if (level % 2 == 0 && level > 0)
                Assert.Equal(new[] { ESpecialRoomType.Charon, ESpecialRoomType.None }, types.OrderByDescending(t => t));
            else
                Assert.InRange(types.Count(t => t == ESpecialRoomType.None), 2, level == 7 ? 20 : 10);
        }
        // By level 7 the level has more rooms than the upper bound of 10 ordinary rooms used on
        // other levels allows.
        Assert.True(GM.m_levelRooms.Count > 12);
    }

    [Fact]
    public void TheMinotaurChargesAndDiesOfThreeBombsThenCharonFerriesForOneObole()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(2);
        var minotaure = Boss<Minotaure>();
        run.Press(KeyCode.LeftControl);
        // At most six rounds, stopping as soon as the Minotaur's life reaches 0; each round places
        // a bomb, refills Orpheus to 3 lives so the charge cannot end the test, and skips two
        // turns.
        for (int round = 0; round < 6 && minotaure.m_life > 0; round++)
        {
            // A bomb between them, on the line of the charge.
            int side = minotaure.m_currentNode.m_position.y > 0 ? 1 : -1;
            run.Spawn(EEnemyType.Bombe, 0, side);
            Stats.SetLife(3);
            run.Walk(KeyCode.LeftControl, 2);
        }
        Assert.True(minotaure.IsDead());
        // Two more skipped turns let the dead boss leave the room's enemy list.
        run.Walk(KeyCode.LeftControl, 2);
        Assert.Empty(GM.m_currentRoom.m_enemiesObjects);
        Stats.SetLife(3);

        // Charon above: no obole, no crossing; one obole, and exactly one is taken.
        Stats.SetOboles(0);
        // Clearing each pickup's node means walking up cannot collect an obole, so the count stays
        // at 0 for the first talk.
        foreach (var pickup in Object.FindObjectsOfType<CollectableObject>()) pickup.m_currentNode.m_collectable = null;
        run.Walk(KeyCode.UpArrow, 5 + 4);
        Assert.True(GM.IsDialogPaused);
        run.Press(KeyCode.Space);
        Assert.Equal(DialogueManager.Instance.GetDialogue(37).texts[0], GameRun.DialogueLine);
        run.Talk();
        Assert.Equal(2, GM.m_level);
        Stats.SetOboles(3);
        run.Press(KeyCode.UpArrow);
        run.Press(KeyCode.Space);
        Assert.Equal(DialogueManager.Instance.GetDialogue(36).texts[0], GameRun.DialogueLine);
        Assert.Equal(2, Stats.GetOboles());
        run.Talk();
        run.Wait(2);
        Assert.Equal(3, GM.m_level);
    }

    [Fact]
    public void TheBombLeftByTheMinotaursChargeWarnsBeforeItExplodes()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(2);
        var minotaure = Boss<Minotaure>();
        run.Press(KeyCode.LeftControl);
        // The charge passes over flyable nodes; the bomb can only land right of Orpheus.
        foreach (Node node in GM.m_customGrid.m_nodes) node.m_walkable = node == GameRun.NodeAt(1, 0);
        Stats.SetLife(3);
        // One skipped turn: the charge runs and leaves the bomb on the only walkable node.
        run.Press(KeyCode.LeftControl);
        Bombe bomb = GM.m_currentRoom.m_enemiesObjects.OfType<Bombe>().Single();
        Assert.Same(GameRun.NodeAt(1, 0), bomb.m_currentNode);
        // The bomb at (1,0) prepares its blast to the left, toward the centre node, and the
        // PointExclamation clone is the warning shown for it.
        Assert.Equal(EDirection.Left, bomb.m_attackPrepared);
        Assert.NotNull(GameObject.Find("PointExclamation(Clone)"));
        int life = Stats.GetLife();
        // It goes off on the next turn and costs exactly one life.
        run.Press(KeyCode.LeftControl);
        Assert.True(bomb.IsDead());
        Assert.Equal(life - 1, Stats.GetLife());
    }

    [Fact]
    public void TheMinotaursChargeStopsBeforeAMirror()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(2);
        var minotaure = Boss<Minotaure>();
        run.Spawn<Mirror>(CustomDictionary.Mirror(), 0, -3);
        run.Walk(KeyCode.LeftControl, 2);
        // The mirror stands at (0,-3), so the charge ends one node short of it.
        Assert.Same(GameRun.NodeAt(0, -2), minotaure.m_currentNode);
    }

    [Fact]
    public void CerberusFallsToTheBossMelodyPlayedThreeTimes()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(4);
        var cerbere = Boss<Cerbere>();
        // Melody 9 must already be known when the Cerberus level opens; it is played three times,
        // with life refilled before each play.
        Partition degrader = CustomDictionary.m_partitions[9];
        Assert.Contains(degrader, GM.m_knownPartitions);
        for (int i = 0; i < 3; i++)
        {
            Stats.SetLife(3);
            run.Play(degrader);
        }
        Assert.True(cerbere.IsDead());
        // One skipped turn after the kill empties the room and opens every door.
        run.Press(KeyCode.LeftControl);
        Assert.Empty(GM.m_currentRoom.m_enemiesObjects);
        Assert.All(Object.FindObjectsOfType<Door>(), d => Assert.True(d.m_isOpen));
    }

    [Fact]
    public void AfterContinueDuringTheCerberusFightTheBossMelodyStillHurtsHim()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(4);
        run.QuitToMenuAndContinue();
        Partition degrader = CustomDictionary.m_partitions[9];
        // After reloading, the melody must be known only once, not added a second time by the
        // load.
        Assert.Single(GM.m_knownPartitions, p => p == degrader);
        Stats.SetLife(3);
        run.Play(degrader);
        // One play leaves 2 lives, in line with the three plays that kill him above.
        Assert.Equal(2, Boss<Cerbere>().m_nbLife);
    }

    [Fact]
    public void MedusaFallsToHerOwnLaserSentBackByAMirror()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(6);
        var medusa = Boss<Medusa>();
        // Between Medusa and the mirror under her.
        run.Walk(KeyCode.DownArrow, 3);
        for (int turn = 0; turn < 12 && !medusa.IsDead(); turn++)
        {
            Stats.SetLife(3);
            run.Press(KeyCode.LeftControl);
        }
        Assert.True(medusa.IsDead());
        run.Press(KeyCode.LeftControl);
        Assert.Empty(GM.m_currentRoom.m_enemiesObjects);
    }

    [Fact]
    public void MedusaAimsHerLaserAtOrpheusDownAClearLine()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(6);
        var medusa = Boss<Medusa>();
        run.Walk(KeyCode.DownArrow, 3);
        // Medusa stays at (0,2) and prepares her laser downward, at Orpheus below her.
        Assert.Same(GameRun.NodeAt(0, 2), medusa.m_currentNode);
        Assert.Equal(EDirection.Down, medusa.m_attackPrepared);
        Assert.NotNull(GameObject.Find("PointExclamation(Clone)"));
    }

    [Fact]
    public void EachBossIgnoresEveryAttackButItsOwnKind()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(4);
        var cerbere = Boss<Cerbere>();
        // ResolveAttack is called directly here, without the lyre; none of these five kinds hurts
        // Cerberus.
        foreach (EAttackType attack in new[] { EAttackType.Normal, EAttackType.Distance, EAttackType.Laser, EAttackType.Explosive, EAttackType.Chute })
            cerbere.ResolveAttack(attack);
        Assert.False(cerbere.IsDead());
        cerbere.ResolveAttack(EAttackType.Partition);
        Assert.True(cerbere.IsDead());

        // The same run goes on from level 4 to 6 through ToLevel.
        run.ToLevel(6);
        var medusa = Boss<Medusa>();
        // Medusa starts with 3 lives; four kinds change nothing and one laser takes one life.
        foreach (EAttackType attack in new[] { EAttackType.Normal, EAttackType.Explosive, EAttackType.Partition, EAttackType.Chute })
            medusa.ResolveAttack(attack);
        Assert.Equal(3, medusa.m_nbLife);
        medusa.ResolveAttack(EAttackType.Laser);
        Assert.Equal(2, medusa.m_nbLife);
    }

    [Fact]
    public void WithoutAnOboleCharonStillMakesHisOfferOnLevelSix()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(6);
        Stats.SetOboles(0);
        run.Spawn<Charon>(CustomDictionary.GetSpecialRoomObject(ESpecialRoomType.Charon), 0, -2);
        run.Walk(KeyCode.DownArrow, 2);
        Assert.True(GM.IsDialogPaused);
        Assert.Equal(DialogueManager.Instance.GetDialogue(41).texts[0], GameRun.DialogueLine);
    }

    [Fact]
    public void AfterHadesTheCorridorLeftEndsInTheMenuAndTheSaveCannotBeContinued()
    {
        using var run = new GameRun();
        run.NewGame();
        run.ToLevel(8);
        // The save is written as continuable first, so the final check proves that beating Hades
        // clears it.
        SaveSystem.SavePlayer(Stats, true);
        for (int i = 0; i < 3; i++)
        {
            Stats.SetLife(3);
            // Three plays of melody 9 defeat Hades; his speech and five seconds lead to the
            // corridor.
            run.Play(CustomDictionary.m_partitions[9]);
        }
        run.Talk();
        run.Wait(5);
        Assert.Equal("EndlessCorridor", GameRun.Scene);
        // Walking right keeps Orpheus in the corridor; only walking left leads back to the menu.
        run.Press(KeyCode.RightArrow);
        Assert.Equal("EndlessCorridor", GameRun.Scene);
        run.Press(KeyCode.LeftArrow);
        run.Wait(2);
        Assert.Equal("Menu", GameRun.Scene);
        Assert.False(SaveSystem.LoadPlayer().m_canContinue);
        Assert.False(GameRun.Find<UnityEngine.UI.Button>("ContinueButton").enabled);
    }
}
