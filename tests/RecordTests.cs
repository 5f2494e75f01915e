/*
 * Record tests win, give up and reset games, then read the statistics panel to check the counts
 * and best figures kept across starts. Records joins the six labels into one string, so a whole
 * row is compared at once. Called with open false, it reads the panel that is already showing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordTests
{
    // Opens the game menu's statistics and reads them: played, won, rate, best score, moves, time.
    static string Records(bool open = true)
    {
        if (open)
        {
            Game.Do("click uiGameBtn");
            Game.Do("click uiStatsBtn");
        }
        UIStatistics s = UIControl.uiControl.bottom.uiStatistics;
        return string.Join(" ", new[] { s.uiPlayed, s.uiWon, s.uiWinRate, s.uiBestScore, s.uiBestMoves, s.uiBestTime }.Select(l => l.text));
    }

    [Fact]
    public void WinShowsItsFiguresAndKeepsTheRecords()
    {
        Game.Start();
        Game.Deal(Game.Easy);
        // Without a signed-in device, a win submits no scores.
        Assert.DoesNotContain("submitScore", Game.Win());
        UIGameWin win = GameControl.gameControl.uiGameWin;
        string time = Singleton<Stats>.Instance.time;
        Assert.True(win.IsShowing());
        // The first win sets today's best and the record to its own score, so all three read 760
        // and every record bar lights.
        Assert.Equal(new[] { "760", time, "52", "760", "760" }, new[] { win.uiScore, win.uiTime, win.uiMoves, win.uiTodayBest, win.uiRecord }.Select(l => l.text));
        Assert.True(win.uiNewGameBtn.gameObject.activeSelf);
        Assert.False(win.uiConformBtn.gameObject.activeSelf);
        Assert.All(win.uiRecordBar, bar => Assert.True(bar.activeSelf));
        // The won table's foundation cards are hidden; the new game button then deals a fresh
        // table.
        Assert.False(Game.Slot(0).GetTopCard().gameObject.activeSelf);
        Game.Do("click uiGameWin/uiNewGameBtn");
        Assert.True(Game.Slot(7).GetTopCard().gameObject.activeSelf);

        Game.Start(Game.Data);
        Assert.Equal("1 1 100% 760 52 " + time, Records());
        // Equal moves and score, a slower time: no new record.
        Game.Deal(Game.Easy);
        Game.Do("wait 5");
        Game.Win();
        // No record bar lights, but played and won both rise to 2 and the bests are kept.
        Assert.All(GameControl.gameControl.uiGameWin.uiRecordBar, bar => Assert.False(bar.activeSelf));
        Assert.Equal("2 2 100% 760 52 " + time, Records());
    }

    [Fact]
    public void GivenUpGameCountsAsLostOnceStarted()
    {
        Game.Start();
        Game.Deal(Game.Easy);
        Assert.Equal("0 0 0% 0 0 00:00", Records());
        // A tap makes the game count as started, so dealing again records one game played and none
        // won, while the bests stay zero.
        Game.Do("tap 7");
        Game.Deal(Game.Easy);
        Assert.Equal("1 0 0% 0 0 00:00", Records());
    }

    [Fact]
    public void ResetAsksAndClearsOnYesOnly()
    {
        Game.Start();
        Game.Deal(Game.Easy);
        Game.Do("tap 7");
        Game.Deal(Game.Easy);
        Assert.StartsWith("1 0", Records());
        Game.Do("click uiResetBtn");
        Assert.Equal(Utils.GetLocalizationValue(UIConstantString.STATS_RESET_TIP), GameControl.gameControl.uiMessageBoxNY.uiText.text);
        // Cancel keeps the counts. Only confirm clears them, and the cleared counts survive a
        // restart.
        Game.Do("click uiMessageBoxNY/uiCancel");
        Assert.StartsWith("1 0", Records());
        Game.Do("click uiResetBtn");
        Game.Do("click uiMessageBoxNY/uiConfirm");
        Assert.StartsWith("0 0", Records(false));
        Game.Start(Game.Data);
        Assert.StartsWith("0 0", Records());
    }

    [Fact]
    public void SignedInWinSendsTheThreeScores()
    {
        Game.Start(null, () => AndroidDevice.signedIn = 1);
        Game.Deal(Game.Easy);
        string sent = Game.Win();
        Stats stats = Singleton<Stats>.Instance;
        Assert.Contains("submitScore leaderboard_score 760", sent);
        Assert.Contains("submitScore leaderboard_moves 52", sent);
        // The time is submitted in milliseconds, timeElapse times 1000.
        Assert.Contains("submitScore leaderboard_time " + stats.timeElapse * 1000, sent);
        Game.Do("click uiGameBtn");
        Assert.Contains("showAllLeaderboards", Game.Do("click uiScoreBtn"));
    }
}
