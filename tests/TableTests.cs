/*
 * Table tests deal fixed lines through Game.Deal and play them with tap, drag and undo commands,
 * checking card places, score and move counts. A deal line lists piles separated by |: tableau
 * slots 7 to 13 come first with one to seven cards each, and the deck comes last. Play starts a
 * game and deals one line. Card finds a card by its printed name on any slot, and Game.Cards
 * prints a pile with ## for each face-down card.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests
{
    // Tops AS, 9H, 8S, 2S, KD, 7H, 4D; under them 5C, 10C, 3H, AH; the deck turns up 3S, then JC.
    const string Line = "3-1|0-5 1-9|2-11 0-10 3-8|3-12 0-6 1-3 3-2|3-4 3-5 3-6 3-7 2-13|3-9 3-10 3-11 3-13 1-1 1-7|1-2 1-4 1-5 1-6 1-8 1-10 2-4|1-11 1-12 1-13 0-1 0-2 0-3 0-4 0-7 0-8 0-9 0-12 0-13 2-1 2-2 2-3 2-5 2-6 2-7 2-8 2-9 2-10 2-12 0-11 3-3";
    // Kings and black twos on top, the aces and queens face down; Stuck + Deck leaves no move at all.
    const string Stuck = "3-13|3-6 1-13|2-5 0-5 0-13|1-5 3-5 2-4 2-13|0-4 1-4 3-4 2-3 3-2|0-3 1-3 3-3 2-12 0-12 1-2|1-12 3-12 2-1 0-1 1-1 ";
    /// <summary>
    /// Stuck leaves its last pile open. One hint test closes it with two cards and uses Deck as the
    /// stock; the other adds Deck's cards to that pile and leaves a one-card stock.
    /// </summary>
    const string Deck = "1-6 0-6 2-6 3-7 1-7 0-7 2-7 3-8 1-8 0-8 2-8 3-9 1-9 0-9 2-9 3-10 1-10 0-10 2-10 3-11 1-11 0-11 2-11 2-2";

    static Stats Stats
    {
        get { return Singleton<Stats>.Instance; }
    }

    static void Play(string line = Line)
    {
        Game.Start();
        Game.Deal(line);
    }

    static CardBase Card(string name)
    {
        return MoveRule.Instance.allCardSlot.SelectMany(s => s.cardStack).First(c => c.ToString() == name);
    }

    [Fact]
    public void TapMovesCardsWhereTheyFitAndTurnsUpTheCardBelow()
    {
        Play();
        Game.Do("tap 7");
        Game.Do("tap 10");
        // AS and 2S reach the foundation at 10 points each, and turning up 3H adds 5, which makes
        // 25.
        Assert.Equal("AS 2S", Game.Cards(0));
        Assert.Equal("## ## 3H", Game.Cards(10));
        Assert.Equal(25, Stats.score);
        Game.Do("tap 12");
        // The slot number followed by an index moves the run from that index upward.
        Game.Do("tap 9 2");
        Assert.Equal("## 9H 8S 7H", Game.Cards(8));
        Assert.Equal("## 10C", Game.Cards(9));
        // 4D has no legal target, so the tap logs card_error and neither moves nor scores.
        Assert.Contains("card_error", Game.Do("tap 13"));
        Assert.Equal("## ## ## ## ## ## 4D", Game.Cards(13));
        // Each of the two tableau moves turns up a card for 5, reaching 35; the refused tap adds
        // no move.
        Assert.Equal(35, Stats.score);
        Assert.Equal(4, Stats.moves);
    }

    [Fact]
    public void DragLandsOnALegalPileAndScoresTheCardItTurnsUp()
    {
        Play();
        // drag takes slot, index and target: 8S goes onto 9H and turning up 10C scores 5.
        Game.Do("drag 9 2 8");
        Assert.Equal("## 9H 8S", Game.Cards(8));
        Assert.Equal("## 10C", Game.Cards(9));
        Assert.Equal(5, Stats.score);
        Game.Do("drag 7 0 0");
        Assert.Equal("AS", Game.Cards(0));
        Game.Do("drag 11 4 7");
        Assert.Equal("KD", Game.Cards(7));
        Assert.Equal(20, Stats.score);
    }

    [Fact]
    public void RefusedDropsPutTheCardsBackUnscored()
    {
        Play();
        Game.Do("tap 7");
        Game.Do("tap 12");
        Game.Do("drag 12 4 10");
        Assert.Equal("## ## ## 2S AH", Game.Cards(10));
        var before = MoveRule.Instance.allCardSlot.SelectMany(s => s.cardStack).ToDictionary(c => c, c => c.GetPosition());
        // Each drop breaks its target's rule, so the cards return to their exact places and moves
        // and score stay unchanged.
        foreach (string drag in new[] { "13 6 8", "10 3 0", "13 6 1", "9 2 7", "8 1 6", "9 2 9" })
        {
            Game.Do("drag " + drag);
        }
        Assert.All(before, pair => Assert.Equal(pair.Value, pair.Key.GetPosition()));
        Assert.Equal("## ## ## 2S AH", Game.Cards(10));
        Assert.Equal("## ## 8S 7H", Game.Cards(9));
        Assert.Equal(3, Stats.moves);
        Assert.Equal(20, Stats.score);
    }

    [Fact]
    public void EachPileTakesOnlyItsCards()
    {
        Play();
        CardSite site = (CardSite)Game.Slot(1);
        Assert.True(site.CanDropCard(Card("AS")));
        Assert.False(site.CanDropCard(Card("AH")));
        // An empty foundation refuses 2S. After AS lands, slot 0 takes 2S but neither 2H nor 3S.
        Assert.False(site.Takes(Card("2S")));
        Game.Do("tap 7");
        CardSite spades = (CardSite)Game.Slot(0);
        Assert.True(spades.Takes(Card("2S")));
        Assert.False(spades.Takes(Card("2H")));
        Assert.False(spades.Takes(Card("3S")));
        CardSlot hearts = Game.Slot(8);
        // The pile topped by 9H takes only a black eight. The emptied slot 7 takes a king, and the
        // draw and deck slots take no dropped card.
        Assert.True(hearts.CanDropCard(Card("8S")) && hearts.CanDropCard(Card("8C")));
        Assert.False(hearts.CanDropCard(Card("8D")) || hearts.CanDropCard(Card("8H")));
        Assert.False(hearts.CanDropCard(Card("7S")) || hearts.CanDropCard(Card("10S")));
        Assert.True(Game.Slot(7).CanDropCard(Card("KD")));
        Assert.False(Game.Slot(7).CanDropCard(Card("QS")));
        Assert.False(Game.Slot(5).CanDropCard(Card("8S")) || Game.Slot(6).CanDropCard(Card("8S")));
    }

    [Fact]
    public void DeckTurnsUpCardsAndTurnsTheDrawPileBackWhenEmpty()
    {
        Play();
        Game.Do("tap 6");
        Assert.Equal("3S", Game.Cards(5));
        Game.Do("click uiOptionBtn");
        // The card mode button switches to three cards per turn, which applies from the redeal.
        Game.Do("click uiCardModeBtn");
        Game.Deal(Line);
        Game.Do("tap 6");
        Game.Do("tap 5 1");
        Assert.Equal("3S JC QD", Game.Cards(5));
        for (int i = 0; i < 7; i++)
        {
            Game.Do("tap 6");
        }
        Assert.Equal(0, Game.Slot(6).Count());
        Assert.All(Game.Slot(5).cardStack, c => Assert.True(c.flip));
        Assert.All(Game.Slot(5).cardStack.SkipLast(3), c => Assert.Equal(Game.Slot(5).GetPosition(), c.GetPosition()));
        // Tapping the empty deck turns the draw pile back face down and scores nothing.
        Game.Do("tap 6");
        Assert.Equal(0, Game.Slot(5).Count());
        Assert.All(Game.Slot(6).cardStack, c => Assert.False(c.flip));
        Game.Do("tap 6");
        Assert.Equal("3S JC QD", Game.Cards(5));
        Assert.Equal(0, Stats.score);
        // Two undos reverse the turn-back and the last draw, leaving all 24 on the draw pile with
        // JH on top.
        Game.Do("click uiUndoBtn");
        Game.Do("click uiUndoBtn");
        Assert.Equal(24, Game.Slot(5).Count());
        Assert.Equal("JH", Game.Slot(5).GetTopCard().ToString());
    }

    [Fact]
    public void UndoPutsEachMoveBackWithItsScore()
    {
        Play();
        foreach (string move in new[] { "tap 7", "tap 10", "tap 6", "tap 5", "tap 0", "drag 9 2 8", "tap 6" })
        {
            Game.Do(move);
        }
        Assert.Equal(30, Stats.score);
        // Each tuple gives the score, a slot and that slot's cards after one more undo, from the
        // last move back to the first.
        var steps = new[] { (30, 5, ""), (25, 9, "## ## 8S"), (40, 0, "AS 2S 3S"), (25, 5, "3S"), (25, 5, ""), (10, 10, "## ## ## 2S"), (0, 7, "AS") };
        foreach (var (score, slot, cards) in steps)
        {
            Game.Do("click uiUndoBtn");
            Assert.Equal(score, Stats.score);
            Assert.Equal(cards, Game.Cards(slot));
        }
        Assert.Equal(24, Game.Slot(6).Count());
    }

    [Fact]
    public void HintShowsAMoveThenPutsTheCardsBack()
    {
        Play();
        Vector3 place = Card("AS").GetPosition();
        // The hint names a move but leaves AS in its slot and position and counts no move.
        Assert.Contains("[hint] AS from slot 7 to slot 0", Game.Do("click uiHintBtn"));
        Assert.Equal("AS", Game.Cards(7));
        Assert.Equal(place, Card("AS").GetPosition());
        Assert.Equal(0, Stats.moves);
        Game.Deal(Stuck + "3-1 0-2|" + Deck);
        // With no move and no deck to turn, the hint logs nothing. When turning the deck is the
        // only move, it points at slot 6.
        Assert.DoesNotContain("[hint]", Game.Do("click uiHintBtn"));
        Game.Deal(Stuck + Deck + " 0-2|3-1");
        Assert.Contains("[hint] slot 6", Game.Do("click uiHintBtn"));
    }

    [Fact]
    public void FinishingPlaysTheRestOnceAllIsFaceUpAndTheStockEmpty()
    {
        // Moving 2-12 to the end of the line puts it on top of the deck.
        Play(Game.Easy.Replace("2-12 ", "") + "2-12");
        // i / 12 picks the slot: 12 taps each on slots 7, 8 and 9, then 11 on slot 10.
        for (int i = 0; i < 47; i++)
        {
            Game.Do("tap " + (7 + i / 12));
        }
        Game.Do("tap 6");
        Assert.Equal("KS", Game.Cards(7));
        // Once every card is face up and the deck is empty, clicking a card starts autoplay, which
        // fills the four foundations to 13 each.
        Card("QD").gameObject.SendMessage("OnClick");
        Assert.True(GameControl.gameControl.autoPlaying);
        Game.Do("wait 5");
        Assert.False(GameControl.gameControl.autoPlaying);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(13, Game.Slot(i).Count()));
        Assert.True(GameControl.gameControl.isWin);
        Assert.Contains("uiGameWin", Program.Show());
        int time = Stats.timeElapse;
        // The clock stops at the win, so ten more seconds leave timeElapse unchanged.
        Assert.True(time >= 90);
        Game.Do("wait 10");
        Assert.Equal(time, Stats.timeElapse);
    }

    [Fact]
    public void EachShippedDealLineFillsAFullDeck()
    {
        Game.Start();
        SolvableData data = Singleton<SolvableData>.Instance;
        Assert.NotEmpty(data.dailyRoundList);
        foreach (string line in data.roundList.Concat(data.dailyRoundList).ToList())
        {
            Game.Deal(line);
            // Every shipped line must deal 52 distinct cards, with 24 in the deck and one to seven
            // on each tableau slot.
            Assert.Equal(52, MoveRule.Instance.allCardSlot.SelectMany(s => s.cardStack).Select(c => c.ToString()).Distinct().Count());
            Assert.Equal(new[] { 24, 1, 2, 3, 4, 5, 6, 7 }, Enumerable.Range(6, 8).Select(i => Game.Slot(i).Count()));
        }
        Game.Deal(Line);
        Assert.Equal("## 9H", Game.Cards(8));
        // cardStack[0] is the bottom card of the pile, a club lying face down under 9H.
        Assert.Equal(CardBase.Suit.club, Game.Slot(8).cardStack[0].suit);
        Assert.Equal("## ## ## ## ## ## 4D", Game.Cards(13));
        Assert.Equal("3S", Game.Slot(6).GetTopCard().ToString());
    }
}
