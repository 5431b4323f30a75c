/*
 * xUnit facts for the lyre: the HUD's notes, casting a charged melody, wrong notes, uncharged
 * melodies, recharging on entering rooms, and what each of the melodies does. Melodies are learned
 * with GameRun.Learn or played with GameRun.Play, which presses Space and then each note's arrow.
 * A cast resets the melody's current delay to its full delay; entering a room not yet cleared
 * lowers the delay by one. The last fact uses the lifting melody to move a rock and checks that it
 * keeps its place after Orpheus leaves the room and comes back.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MelodyTests
{
    static GameManager GM => GameManager.Instance;

    [Fact]
    public void TheLyreShowsTheMelodiesAndAChargedMelodyCastsItsSpell()
    {
        using var run = new GameRun();
        run.NewGame();
        Partition love = GameRun.Learn(1);
        GameObject notes = GM.m_hud.transform.Find("Partitions/AmourPers/Partition/Notes").gameObject;
        Assert.False(notes.activeSelf);
        run.Press(KeyCode.Space);
        Assert.True(notes.activeSelf);
        Assert.Equal(EPlayerState.Playing, GM.m_player.m_playerState);
        // The key is pressed and a single frame is run by hand, so the Up note's sound (index 2)
        // can be checked while it plays.
        Input.Press(KeyCode.UpArrow);
        Engine.Frame();
        Assert.True(SoundManager.Instance.m_notes[2].isPlaying);
        GM.m_playerStats.SetLife(2);
        run.Wait(1);
        // The first note was already played above, so only the rest are pressed; the cast heals
        // one life, from 2 to 3.
        foreach (EDirection note in love.m_notes.Skip(1)) run.Press(GameRun.Key(note));
        Assert.Equal(3, GM.m_playerStats.GetLife());
        // A cast sets the current delay back to the full delay and empties the gauge.
        Assert.Equal(love.GetDelay(), love.GetCurrentDelay());
        Assert.Equal(0, GameRun.Find<Image>("Jauge").fillAmount, 3);
        Assert.Equal(EPlayerState.Moving, GM.m_player.m_playerState);
        Assert.False(notes.activeSelf);
    }

    [Fact]
    public void EachSpellDoesWhatItSays()
    {
        using var run = new GameRun();
        run.NewGame();
        run.Press(KeyCode.P);
        run.Press(KeyCode.L);
        // A zombie at (-6,3), the bomb at (6,3) and a second zombie at (6,-3) give the spells
        // targets.
        Enemy zombie = run.Spawn(EEnemyType.Zombie, -6, 3);
        Enemy bomb = run.Spawn(EEnemyType.Bombe, 6, 3);
        run.Spawn(EEnemyType.Zombie, 6, -3);
        Partition[] all = CustomDictionary.m_partitions;

        run.Play(all[0]);
        Assert.True(GM.m_player.m_isInvisible);
        run.Play(all[2]);
        // Melody 2 confuses for 2 turns and melody 8 stuns for 3.
        Assert.Equal(2, zombie.m_confused);
        run.Play(all[3]);
        Assert.True(bomb == null);
        run.Play(all[8]);
        Assert.Equal(3, zombie.m_stunned);
        run.Play(all[5]);
        Assert.True(GM.m_player.m_canFly);
        run.Play(all[6]);
        // Melody 6 gives one obole and the HUD's Oboles text follows it.
        Assert.Equal(1, GM.m_playerStats.GetOboles());
        Assert.Equal("1", GameRun.Find<TextMeshProUGUI>("Oboles").text);
        int[] before = all.Select(p => p.GetCurrentDelay()).ToArray();
        run.Play(all[7]);
        // Melody 0 was spent earlier in this test, so it was below full charge; melody 7 lowers it
        // by one and resets its own delay.
        Assert.Equal(before[0] - 1, all[0].GetCurrentDelay());
        Assert.Equal(all[7].GetDelay(), all[7].GetCurrentDelay());
    }

    [Fact]
    public void AWrongNoteRestartsTheMelodyUnlessItIsItsFirstNote()
    {
        using var run = new GameRun();
        run.NewGame();
        Partition veil = GameRun.Learn(0);
        run.Press(KeyCode.Space);
        // Down, Up: wrong, back to nothing; then Down, Down, Down: the third is wrong but starts it again.
        foreach (KeyCode k in new[] { KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow })
            run.Press(k);
        Assert.False(GM.m_player.m_isInvisible);
        Assert.Equal(EPlayerState.Playing, GM.m_player.m_playerState);
        // After the restart, progress stands at one Down, so Down then Up finishes the melody's
        // Down, Down, Up and casts the veil.
        run.Press(KeyCode.DownArrow);
        run.Press(KeyCode.UpArrow);
        Assert.True(GM.m_player.m_isInvisible);
    }

    [Fact]
    public void AnUnchargedMelodyDoesNotCast()
    {
        using var run = new GameRun();
        run.NewGame();
        Partition veil = GameRun.Learn(0);
        // A remaining delay of 1 is not charged: every note is played, nothing is cast, the delay
        // stays 1 and the lyre closes.
        veil.SetCurrentDelay(1);
        run.Play(veil);
        Assert.False(GM.m_player.m_isInvisible);
        Assert.Equal(1, veil.GetCurrentDelay());
        Assert.Equal(EPlayerState.Moving, GM.m_player.m_playerState);
    }

    [Fact]
    public void EnteringARoomNotYetClearedRechargesByOne()
    {
        using var run = new GameRun();
        run.NewGame();
        Partition veil = GameRun.Learn(0);
        veil.SetCurrentDelay(3);
        run.Walk(KeyCode.UpArrow, 5);
        // Entering the skeleton's room, not yet cleared, lowers the delay from 3 to 2.
        Assert.Equal(2, veil.GetCurrentDelay());
        // The lone skeleton goes at the end of the turn, then back down into the cleared room.
        run.Press(KeyCode.LeftControl);
        run.Press(KeyCode.DownArrow);
        Assert.Same(GM.m_levelRooms[new Vector2Int(0, 4)], GM.m_currentRoom);
        // Going back into the start room, already cleared, leaves it at 2.
        Assert.Equal(2, veil.GetCurrentDelay());
    }

    [Fact]
    public void HerculesLetsOrpheusLiftARockAndSetItDownAwayFromDoorsAndMirrorsTurn()
    {
        using var run = new GameRun();
        run.NewGame();
        InstantiatedRoom room = GM.m_currentRoom;
        // The rock and the mirror are added to the room's objects, so they belong to the room when
        // it is unloaded and loaded again.
        room.m_instantiatedObjects.Add(run.Spawn<Rock>(CustomDictionary.Rock(), -1, 0).gameObject);
        Mirror mirror = run.Spawn<Mirror>(CustomDictionary.Mirror(), 1, 0);
        room.m_instantiatedObjects.Add(mirror.gameObject);
        // Without melody 4, Return lifts nothing.
        run.Press(KeyCode.Return);
        Assert.Equal(EPlayerState.Moving, GM.m_player.m_playerState);

        run.Play(GameRun.Learn(4));
        run.Press(KeyCode.Return);
        Assert.Equal(EPlayerState.Lifting, GM.m_player.m_playerState);
        run.Press(KeyCode.LeftArrow);
        Assert.Null(GameRun.NodeAt(-1, 0).GetObject());
        Assert.Equal(EPlayerState.Moving, GM.m_player.m_playerState);
        run.Walk(KeyCode.UpArrow, 4);
        run.Press(KeyCode.RightArrow);
        run.Press(KeyCode.Return);
        // Not under the door; beside Orpheus on the other side it goes down.
        run.Press(KeyCode.LeftArrow);
        Assert.Null(GameRun.NodeAt(0, 4).GetObject());
        run.Press(KeyCode.RightArrow);
        Assert.IsType<Rock>(GameRun.NodeAt(2, 4).GetObject());
        Assert.Equal(EPlayerState.Moving, GM.m_player.m_playerState);

        // Walking into the mirror turns it a quarter.
        run.Walk(KeyCode.DownArrow, 4);
        Assert.Equal(EOrientation.CoinHautDroit, mirror.orientation);
        Assert.Equal("/ mirror", mirror.GetComponent<SpriteRenderer>().sprite.name);

        // Out through the door and back: the rock is where it was set down.
        run.Press(KeyCode.LeftArrow);
        run.Walk(KeyCode.UpArrow, 4);
        Assert.NotSame(room, GM.m_currentRoom);
        run.Press(KeyCode.LeftControl);
        run.Press(KeyCode.DownArrow);
        Assert.Same(room, GM.m_currentRoom);
        Assert.IsType<Rock>(GameRun.NodeAt(2, 4).GetObject());
        // After coming back, the rock's first node is still empty and the mirror is still at
        // (1,0).
        Assert.Null(GameRun.NodeAt(-1, 0).GetObject());
        Assert.IsType<Mirror>(GameRun.NodeAt(1, 0).GetObject());
    }
}
