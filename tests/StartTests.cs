/*
 * A plain start deals a random game: tableau slots 7 to 13 hold one to seven cards with only the
 * top card face up, and the deck in slot 6 holds 24.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartDealsFromSceneZeroToTheTable()
    {
        Game.Start();
        Assert.Equal(GameControl.GameType.random, GameControl.gameControl.gameType);
        for (int k = 0; k < 7; k++)
        {
            CardSlot anchor = Game.Slot(7 + k);
            Assert.Equal(k + 1, anchor.Count());
            Assert.True(anchor.GetTopCard().flip);
            Assert.All(anchor.cardStack.Take(k), card => Assert.False(card.flip));
        }
        Assert.Equal(24, Game.Slot(6).Count());
        Assert.Contains("6 deck", Program.Show());
    }
}
