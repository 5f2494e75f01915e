/*
 * Save tests pause or quit a game, restart from Game.Data and compare the tables. They also read
 * the notification and analytics lines that pausing writes. Table renders each slot as card names
 * with their flip flags, with slots separated by |, so two tables compare as strings. Online
 * parameters are set in the callback passed to Game.Start, and the started game takes them up.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SaveTests
{
    static string Table()
    {
        return string.Join("|", MoveRule.Instance.allCardSlot.Select(s => string.Join(" ", s.cardStack.Select(c => c.name + c.flip))));
    }

    [Fact]
    public void PausedGameComesBackAtTheNextStartWithItsUndo()
    {
        Game.Start();
        Game.Do("click uiRankBtn");
        Game.Do("click uiDaily/uiPlayBtn");
        Game.Do("tap 6");
        // Two taps turn two cards from slot 6 onto slot 5, and after the restart the two undos
        // return them.
        Game.Do("tap 6");
        string table = Table();
        DateTime date = GameControl.gameControl.gameDateTime;
        Game.Do("pause");

        Game.Start(Game.Data);
        Assert.Equal(table, Table());
        Assert.Equal(GameControl.GameType.daily, GameControl.gameControl.gameType);
        Assert.Equal(date, GameControl.gameControl.gameDateTime);
        // The move count and the undo history come back along with the table.
        Assert.Equal(2, Singleton<Stats>.Instance.moves);
        Game.Do("click uiUndoBtn");
        Game.Do("click uiUndoBtn");
        Assert.Equal(0, Game.Slot(5).Count());
        Assert.Equal(24, Game.Slot(6).Count());
    }

    [Fact]
    public void WonGameIsNotResumed()
    {
        Game.Start();
        Game.Deal(Game.Easy);
        Assert.Contains("[analytics] win_game random", Game.Win());
        Assert.True(GameControl.gameControl.isWin);
        string quit = Game.Do("quit");
        // Quitting a won game still sets reminder 1 but never reminder 2.
        Assert.Contains("[notification] set 1 ", quit);
        Assert.DoesNotContain("[notification] set 2 ", quit);

        Game.Start(Game.Data);
        Assert.Equal(24, Game.Slot(6).Count());
        Assert.Equal(0, Game.Slot(0).Count());
    }

    [Fact]
    public void PauseSetsTheRemindersAndResumeClearsThem()
    {
        Game.Start(null, () => AndroidDevice.onlineParams["notification_ctrl"] = "{wake_type=2}");
        // Starting cancels all three reminders.
        Assert.Equal(3, Regex.Matches(Game.Out.ToString(), @"\[notification\] cancel [123]").Count);
        string set = Game.Do("pause");
        var delays = Regex.Matches(set, @"\[notification\] set (\d) in (\d+) s").ToDictionary(m => m.Groups[1].Value, m => int.Parse(m.Groups[2].Value));
        // Reminder 1 falls at noon tomorrow. The range allows for the seconds between the pause
        // and this reading of the clock.
        double noon = (DateTime.Today.AddDays(1).AddHours(12) - DateTime.Now).TotalSeconds;
        Assert.Equal(3, delays.Count);
        Assert.Equal(3600, delays["2"]);
        Assert.InRange(delays["1"], noon - 3, noon + 1);
        // Reminder 3 is three days ahead, 259200 seconds, with one second allowed for rounding
        // down.
        Assert.InRange(delays["3"], 259199, 259200);
        Assert.Contains(": " + Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_BACK2GAME[1]), set);
        foreach (string e in new[] { "notice_unfinish_game set", "notice_daily_game set", "notice_back_to_game 2" })
        {
            Assert.Contains("[analytics] " + e, set);
        }
        Assert.Equal(3, Regex.Matches(Game.Do("resume"), @"\[notification\] cancel [123]").Count);

        Game.Do("click uiOptionBtn");
        Game.Do("click uiOption/uiNotifyBtn");
        // With notify turned off, pausing sets no reminders.
        Assert.DoesNotContain("[notification] set", Game.Do("pause"));
    }

    [Fact]
    public void OnlineParametersReachUmengParams()
    {
        Game.Start(null, () =>
        {
            AndroidDevice.onlineParams["notification_ctrl"] = "{wake_type=0}{app_invite=0}";
            AndroidDevice.onlineParams["in_app_banner_ctrl"] = "{show_type=2}{back_game}{pop_type=1}";
        });
        UmengParams p = Singleton<UmengParams>.Instance;
        // A key given without a value, such as {back_game}, reads as 1.
        Assert.Equal((0, 0, 2, 1, 1), (p.wake_type, p.app_invite, p.show_type, p.back_game, p.pop_type));
        string set = Game.Do("pause");
        Assert.Contains("[notification] set 2 ", set);
        Assert.DoesNotContain("[notification] set 3 ", set);

        // Keys left out keep their defaults.
        Game.Start(null, () => AndroidDevice.onlineParams["in_app_banner_ctrl"] = "{pop_type=0}");
        p = Singleton<UmengParams>.Instance;
        // Keys left out of the line keep their defaults, so wake_type reads 99 and app_invite 1.
        Assert.Equal((99, 1, 1, 0), (p.wake_type, p.app_invite, p.show_type, p.pop_type));
    }
}
