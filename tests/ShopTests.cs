/*
 * Covers the merchant, the melody sellers and Apollo's arrow. Each test places a special room
 * object two nodes above Orpheus with Meet, drives the dialogue with Space and arrow keys, and
 * checks oboles, life, melody delays and known melodies. Line reads a dialogue line by dialogue
 * index and line index, so the expected text comes from DialogueManager and is not written into
 * the test.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    static GameManager GM => GameManager.Instance;
    static PlayerStats Stats => GameManager.Instance.m_playerStats;

    static string Line(int dialogue, int line) => DialogueManager.Instance.GetDialogue(dialogue).texts[line];

    /// <summary>Puts a special room's object two nodes above Orpheus and walks into it.</summary>
    static void Meet(GameRun run, ESpecialRoomType type)
    {
        run.Spawn<Spawnable>(CustomDictionary.GetSpecialRoomObject(type), 0, 2);
        run.Walk(KeyCode.UpArrow, 2);
    }

    [Fact]
    public void TheMerchantSellsAHeartAndARechargeForOboles()
    {
        using var run = new GameRun();
        run.NewGame();
        // With five oboles and two hearts, one heart costs 3 (5 to 2) and one recharge costs 2 (2
        // to 0), so both refusals below are reached.
        Stats.SetOboles(5);
        Stats.SetLife(2);
        Partition veil = GameRun.Learn(0);
        // Melody 0 is learned with a current delay of 2 so that the recharge can be seen lowering
        // it to 1.
        veil.SetCurrentDelay(2);
        Meet(run, ESpecialRoomType.Shop);
        Assert.True(GM.m_uiMarchand.isEnable);
        Assert.True(GM.IsGamePaused);

        run.Click("Article1");
        Assert.Equal(3, Stats.GetLife());
        Assert.Equal(2, Stats.GetOboles());
        // A heart at full life is refused.
        run.Click("Article1");
        Assert.Equal(2, Stats.GetOboles());
        run.Click("Article2");
        Assert.Equal(1, veil.GetCurrentDelay());
        Assert.Equal(0, Stats.GetOboles());
        // A price above the oboles is refused.
        run.Click("Article2");
        Assert.Equal(1, veil.GetCurrentDelay());

        // Escape closes the merchant and resumes play without opening the pause menu.
        run.Press(KeyCode.Escape);
        Assert.False(GM.m_uiMarchand.isEnable);
        Assert.False(GM.IsGamePaused);
        Assert.False(GM.m_uiMarchand.GetComponent<Canvas>().enabled);
        Assert.False(GameObject.Find("PauseMenuUI") != null);
    }

    [Fact]
    public void MrBombSellsHisMelodyForFiveOboles()
    {
        using var run = new GameRun();
        run.NewGame();
        // Six oboles leave one after the price of five, which shows the exact amount was taken.
        Stats.SetOboles(6);
        Meet(run, ESpecialRoomType.MrBomb);
        run.Press(KeyCode.Space);
        Assert.Equal(Line(11, 1), GameRun.DialogueLine);
        run.Press(KeyCode.Space);
        Assert.Equal(Line(12, 0), GameRun.DialogueLine);
        Assert.Equal(1, Stats.GetOboles());
        Assert.Contains(CustomDictionary.m_partitions[3], GM.m_knownPartitions);
        run.Press(KeyCode.Space);
        Assert.False(GM.IsDialogPaused);
        // Once sold, the sold line.
        run.Press(KeyCode.UpArrow);
        Assert.Equal(Line(15, 0), GameRun.DialogueLine);
    }

    [Fact]
    public void MrOeilRefusesTooFewObolesAndSaysGoodbyeWhenDeclined()
    {
        using var run = new GameRun();
        run.NewGame();
        // Nine oboles are too few for him: after two presses he answers with dialogue 8 and all
        // nine remain.
        Stats.SetOboles(9);
        Meet(run, ESpecialRoomType.MrEye);
        run.Press(KeyCode.Space);
        run.Press(KeyCode.Space);
        Assert.Equal(Line(8, 0), GameRun.DialogueLine);
        Assert.Equal(9, Stats.GetOboles());
        run.Press(KeyCode.Space);
        // The remaining presses decline the offer; the test expects dialogue 9 and melody 5 still
        // unknown.
        run.Press(KeyCode.UpArrow);
        run.Press(KeyCode.Space);
        run.Press(KeyCode.RightArrow);
        run.Press(KeyCode.Space);
        Assert.Equal(Line(9, 0), GameRun.DialogueLine);
        Assert.DoesNotContain(CustomDictionary.m_partitions[5], GM.m_knownPartitions);
    }

    [Fact]
    public void ASellerWhoseMelodyIsKnownGivesTheSoldLine()
    {
        using var run = new GameRun();
        run.NewGame();
        // Knowing melody 5 before the meeting makes his first line dialogue 10 instead of the
        // offer.
        GameRun.Learn(5);
        Meet(run, ESpecialRoomType.MrEye);
        Assert.Equal(Line(10, 0), GameRun.DialogueLine);
    }

    [Fact]
    public void ApollosArrowFliesInSpeaksAndTeachesTheFloorsMelody()
    {
        using var run = new GameRun();
        run.NewGame();
        // N moves to level 0; after waiting, the arrow has spoken dialogue 16 and taught melody 0.
        run.Press(KeyCode.N);
        run.Wait(2);
        Assert.Equal(0, GM.m_level);
        Assert.True(GM.IsDialogPaused);
        Assert.Equal(Line(16, 0), GameRun.DialogueLine);
        Assert.Contains(CustomDictionary.m_partitions[0], GM.m_knownPartitions);
        // While the dialogue is open, at least one of these must be false: level created, player
        // receiving inputs, no dialogue pause.
        Assert.False(GM.levelCreated && GM.m_player.m_receiveInputs && !GM.IsDialogPaused);
        while (GM.IsDialogPaused) run.Press(KeyCode.Space);
        Assert.True(GM.levelCreated);
        // Talking to it again goes on with its lines.
        run.Walk(KeyCode.DownArrow, 2);
        run.Wait(2);
        Assert.Equal(Line(19, 0), GameRun.DialogueLine);
    }
}
