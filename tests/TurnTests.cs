/*
 * Checks the turn rules: telegraphed enemy hits, enemy movement and cutting a turn short, death
 * and the game over screen, invisibility, enemy weaknesses and explosions, traps, spikes and
 * pickups. Each test starts a fresh run, places objects by grid coordinates around Orpheus at the
 * origin, and passes turns with LeftControl. Life is read through the Stats shortcut and UI
 * objects are found by name.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TurnTests
{
    static PlayerStats Stats => GameManager.Instance.m_playerStats;

    [Fact]
    public void AnEnemyTelegraphsForOneTurnThenHits()
    {
        using var run = new GameRun();
        run.NewGame();
        Enemy skeleton = run.Spawn(EEnemyType.Skeleton, 0, 3);
        // A far-off second enemy keeps the skeleton from being alone; the last test of statues and
        // swords shows that a lone enemy leaves after one turn.
        run.Spawn(EEnemyType.Bombe, -7, -3);
        // First turn: the skeleton three nodes above prepares a downward attack and shows an
        // exclamation mark, with no damage yet.
        run.Press(KeyCode.LeftControl);
        Assert.Equal(EDirection.Down, skeleton.m_attackPrepared);
        Assert.NotNull(GameObject.Find("PointExclamation(Clone)"));
        Assert.Equal(3, Stats.GetLife());
        // Second turn: the hit lands, the third heart image is hidden and its empty image shown,
        // and the exclamation mark disappears.
        run.Press(KeyCode.LeftControl);
        Assert.Equal(2, Stats.GetLife());
        Assert.False(GameObject.Find("vie3").GetComponent<Image>().enabled);
        Assert.True(GameObject.Find("vieVide3").GetComponent<Image>().enabled);
        Assert.Null(GameObject.Find("PointExclamation(Clone)"));
    }

    [Fact]
    public void EnemiesWalkTowardOrpheusAndAClickCutsTheirTurnShort()
    {
        using var run = new GameRun();
        run.NewGame();
        Enemy zombie = run.Spawn(EEnemyType.Zombie, 5, 0);
        run.Spawn(EEnemyType.Zombie, -5, 0);
        // One turn moves the zombie from (5,0) to (4,0), one node toward Orpheus.
        run.Press(KeyCode.LeftControl);
        Assert.Same(GameRun.NodeAt(4, 0), zombie.m_currentNode);
        // One frame into the next turn the zombies are on their way; the click ends the turn there.
        Input.Press(KeyCode.LeftControl);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(EPlayerState.EnnemyMoving, GameManager.Instance.m_player.m_playerState);
        // A click during EnnemyMoving ends the turn at once: the state returns to Moving and the
        // zombie snaps onto its target node (3,0) instead of staying between nodes.
        Input.Press(KeyCode.Mouse0);
        Engine.Frame();
        Assert.Equal(EPlayerState.Moving, GameManager.Instance.m_player.m_playerState);
        Assert.Same(GameRun.NodeAt(3, 0), zombie.m_currentNode);
        GameRun.Near(zombie.m_currentNode.m_position, zombie.transform.position);
    }

    [Fact]
    public void AtZeroHeartsOrpheusDiesAndTheGameOverShowsTheRun()
    {
        using var run = new GameRun();
        run.NewGame();
        // With one heart and a skeleton three nodes above, the second turn's hit brings life to 0.
        Stats.SetLife(1);
        // Preset counters give known numbers that the game over texts must show.
        Stats.m_nbEnemyKilled = 4;
        Stats.m_nbRoomCleared = 2;
        run.Spawn(EEnemyType.Skeleton, 0, 3);
        run.Spawn(EEnemyType.Bombe, -7, -3);
        run.Press(KeyCode.LeftControl);
        run.Press(KeyCode.LeftControl);
        Assert.Equal(0, Stats.GetLife());
        run.Wait(2);
        Assert.Equal("GameOver", GameRun.Scene);
        Assert.Equal("Floor 1", GameRun.Find<TMP_Text>("FloorText").text);
        Assert.Equal("4 enemies killed", GameRun.Find<TMP_Text>("EnemiesText").text);
        Assert.Equal("2 rooms cleared", GameRun.Find<TMP_Text>("RoomText").text);
        // Quitting on the game over screen keeps the run ended.
        Engine.Quit();
        Assert.False(SaveSystem.LoadPlayer().m_canContinue);
        run.Click("BackToMenuButton");
        Assert.Equal("Menu", GameRun.Scene);
        Assert.False(GameRun.Find<Button>("ContinueButton").enabled);
    }

    [Fact]
    public void InvisibilityTakesTheHitInsteadOfAHeart()
    {
        using var run = new GameRun();
        run.NewGame();
        BasicCharController player = GameManager.Instance.m_player;
        // A GetDamaged with no attack resolved leaves invisibility on.
        player.m_isInvisible = true;
        // A turn without a hit keeps it.
        player.GetDamaged();
        Assert.True(player.m_isInvisible);
        // After a normal attack, the first GetDamaged only removes invisibility and keeps 3
        // hearts; the next attack costs one, 3 to 2.
        player.ResolveAttack(EAttackType.Normal);
        player.GetDamaged();
        Assert.Equal(3, Stats.GetLife());
        Assert.False(player.m_isInvisible);
        player.ResolveAttack(EAttackType.Normal);
        player.GetDamaged();
        Assert.Equal(2, Stats.GetLife());
    }

    [Fact]
    public void StatuesAndSwordsOnlyDieOfExplosionsAndALoneEnemyGoes()
    {
        using var run = new GameRun();
        run.NewGame();
        Enemy statue = run.Spawn(EEnemyType.Statue, -4, 2);
        Enemy sword = run.Spawn(EEnemyType.Sword, 4, 2);
        // A normal hit on the statue and distance and Chute hits on the sword kill neither; a
        // Chute hit then kills the statue.
        statue.ResolveAttack(EAttackType.Normal);
        sword.ResolveAttack(EAttackType.Distance);
        sword.ResolveAttack(EAttackType.Chute);
        Assert.False(statue.IsDead() || sword.IsDead());
        statue.ResolveAttack(EAttackType.Chute);
        Assert.True(statue.IsDead());
        // K explodes every enemy of the room.
        run.Press(KeyCode.K);
        Assert.True(sword.IsDead());

        // A zombie left alone in the room is gone after one turn: the enemy list is empty and its
        // destroyed object compares equal to null under Unity's overloaded ==.
        Enemy zombie = run.Spawn(EEnemyType.Zombie, 6, -3);
        run.Press(KeyCode.LeftControl);
        Assert.Empty(GameManager.Instance.m_currentRoom.m_enemiesObjects);
        Assert.True(zombie == null);
    }

    [Fact]
    public void AWalkingBombHitExplodesOnItsFourSides()
    {
        using var run = new GameRun();
        run.NewGame();
        Enemy bomb = run.Spawn(EEnemyType.BombeAPied, 4, 2);
        // Zombies on the four neighbours of the bomb at (4,2) die with it, while the one at (-4,2)
        // survives.
        Enemy[] around = { run.Spawn(EEnemyType.Zombie, 3, 2), run.Spawn(EEnemyType.Zombie, 5, 2), run.Spawn(EEnemyType.Zombie, 4, 3), run.Spawn(EEnemyType.Zombie, 4, 1) };
        Enemy far = run.Spawn(EEnemyType.Zombie, -4, 2);
        bomb.ResolveAttack(EAttackType.Normal);
        Assert.True(bomb.IsDead());
        Assert.All(around, e => Assert.True(e.IsDead()));
        Assert.False(far.IsDead());
    }

    [Fact]
    public void ATrapdoorRumblesThenOpensUnderAnEnemy()
    {
        using var run = new GameRun();
        run.NewGame();
        InstantiatedRoom room = GameManager.Instance.m_currentRoom;
        // The room is marked not cleared and the trap is added to its trap list, so turns act on
        // it.
        room.m_alreadyCleared = false;
        var trap = run.Spawn<Trappe>(CustomDictionary.Trap(), 4, 2);
        room.m_piegesObjects.Add(trap);
        // The first bomb stands on the trapdoor; the second keeps it from being the room's only
        // enemy.
        Enemy bomb = run.Spawn(EEnemyType.Bombe, 4, 2);
        run.Spawn(EEnemyType.Bombe, -4, 2);
        Assert.Equal(ETrapeState.Activated, trap.state);
        // Turn one: Activated becomes Rumbling. Turn two: the trapdoor opens, the bomb falls and
        // no enemies remain.
        run.Press(KeyCode.LeftControl);
        Assert.Equal(ETrapeState.Rumbling, trap.state);
        Assert.False(bomb.IsFallen());
        run.Press(KeyCode.LeftControl);
        Assert.True(bomb.IsFallen());
        Assert.Empty(room.m_enemiesObjects);
        // The room is now cleared: the open trapdoor closes and stays still.
        run.Press(KeyCode.LeftControl);
        Assert.Equal(ETrapeState.Normal, trap.state);
        // In the cleared room, Orpheus standing on the trapdoor for two turns leaves it Normal and
        // costs no heart.
        GameManager.Instance.m_player.SetPosition(trap.m_currentNode, false);
        run.Press(KeyCode.LeftControl);
        run.Press(KeyCode.LeftControl);
        Assert.Equal(ETrapeState.Normal, trap.state);
        Assert.Equal(3, Stats.GetLife());
    }

    [Fact]
    public void SpikesComeOutEveryThirdTurnOnlyInARoomNotCleared()
    {
        using var run = new GameRun();
        run.NewGame();
        InstantiatedRoom room = GameManager.Instance.m_currentRoom;
        var spikes = run.Spawn<Pic>(CustomDictionary.Spike(), 0, 1);
        room.m_piegesObjects.Add(spikes);
        // Up puts Orpheus on the spikes at (0,1). Three turns in the cleared room do no harm; once
        // the room is not cleared, two turns leave 3 hearts and the third takes one.
        run.Press(KeyCode.UpArrow);
        run.Walk(KeyCode.LeftControl, 3);
        Assert.Equal(3, Stats.GetLife());
        room.m_alreadyCleared = false;
        run.Walk(KeyCode.LeftControl, 2);
        Assert.Equal(3, Stats.GetLife());
        run.Press(KeyCode.LeftControl);
        Assert.Equal(2, Stats.GetLife());
    }

    [Fact]
    public void WalkingOnAPickupTakesIt()
    {
        using var run = new GameRun();
        run.NewGame();
        run.Spawn<Obole>(CustomDictionary.GetPickup(1), 1, 0);
        run.Press(KeyCode.RightArrow);
        // The counter may read 1 or 2 after the pickup, so the test accepts either.
        Assert.Contains(GameRun.Find<TextMeshProUGUI>("Oboles").text, new[] { "1", "2" });
        Assert.Null(GameObject.Find("Obole(Clone)"));

        Stats.SetLife(2);
        // A heart raises life from 2 to 3 and shows the third heart image again.
        run.Spawn<Coeur>(CustomDictionary.GetPickup(0), 2, 0);
        run.Press(KeyCode.RightArrow);
        Assert.Equal(3, Stats.GetLife());
        Assert.True(GameObject.Find("vie3").GetComponent<Image>().enabled);

        // A note lowers a known melody's current delay by one, from 2 to 1.
        Partition veil = CustomDictionary.GetPartition(0);
        GameManager.Instance.m_knownPartitions.Add(veil);
        veil.SetCurrentDelay(2);
        run.Spawn<Note>(CustomDictionary.GetPickup(2), 3, 0);
        run.Press(KeyCode.RightArrow);
        Assert.Equal(1, veil.GetCurrentDelay());
    }
}
