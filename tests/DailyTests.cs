/*
 * Plays the daily calendar, the seven-day window and the daily notice through the Game harness,
 * which starts the game on fresh or saved data with an optional hook run beforehand and clicks
 * named buttons. Dates are worked out from today at run time, so the tests hold on any day. Saved
 * state is set up either through DataDaily or by writing PlayerPrefs before start, as Window does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class DailyTests
{
    /// <summary>
    /// The bar of the current orientation, which holds every daily panel used here.
    /// </summary>
    static UIBottom Bottom
    {
        get { return UIControl.uiControl.bottom; }
    }

    static UIDate Day(int day)
    {
        // Calendar cells are objects named "Date" plus the day of the month.
        return Engine.Find("Date" + day).GetComponent<UIDate>();
    }

    static string Month(DateTime date)
    {
        return date.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
    }

    // The seven-day items, "x" done, "-" not.
    static string Week()
    {
        return string.Concat(Bottom.ui7Day.uiGrid.GetComponentsInChildren<UIDaily3Item>().Select(i => i.uiDoneGo.activeSelf ? "x" : "-"));
    }

    // A saved seven-day window that began `from` days from today, with the scores of its first days.
    static Action Window(int from, params int[] scores)
    {
        // Seven ScoreData whose dates run from today plus from to six days later, formatted as
        // year-month-day without padding; the scores fill the first days and the rest get 0. For
        // example Window(-1, 500) gives yesterday 500 and today onward 0.
        return () => PlayerPrefs.SetString("day7Status", JsonConvert.SerializeObject(Enumerable.Range(0, 7).Select(k => new ScoreData {
            date = DateTime.Now.AddDays(from + k).ToString("yyyy-M-d"), score = k < scores.Length ? scores[k] : 0 })));
    }

    [Fact]
    public void PickedDateDealsItsDailyRound()
    {
        Game.Start();
        DateTime today = DateTime.Today;
        Game.Do("click uiRankBtn");
        UIDaily daily = Bottom.uiDaily;
        Assert.Equal(Month(today), daily.uiMonthLabel.text);
        Assert.True(Day(today.Day).uiTodayIcon.activeSelf);
        // Exactly days 1 to today of this month can be picked, never a later day.
        Assert.Equal(Enumerable.Range(1, today.Day), Enumerable.Range(1, DateTime.DaysInMonth(today.Year, today.Month)).Where(d => Day(d).clickable));
        // Next does not go past the current month.
        Game.Do("click uiNextBtn");
        Assert.Equal(Month(today), daily.uiMonthLabel.text);
        Game.Do("click uiInfoBtn");
        Assert.True(daily.uiDailyInfo.IsShowing());
        Game.Do("click uiDailyInfo/uiConfirmBtn");
        // Each opening starts at this month.
        Game.Do("click uiPrevBtn");
        Game.Do("click uiDaily/uiCloseBtn");
        Game.Do("click uiRankBtn");
        Assert.Equal(Month(today), daily.uiMonthLabel.text);

        // Picks the first day of last month.
        Game.Do("click uiPrevBtn");
        Game.Do("click Date1");
        Game.Do("click uiDaily/uiPlayBtn");
        DateTime date = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
        GameControl gc = GameControl.gameControl;
        Assert.Equal(GameControl.GameType.daily, gc.gameType);
        Assert.Equal(date, gc.gameDateTime);
        List<string> rounds = SolvableData.Instance.dailyRoundList;
        // The round for a date is its day count since 2000-1-1, taken modulo the number of rounds.
        CardSolvableRound round = new CardSolvableRound(rounds[(int)(date - new DateTime(2000, 1, 1)).TotalDays % rounds.Count]);
        for (int k = 0; k < 8; k++)
        {
            // Lists 0 to 6 lie in slots 7 to 13 and list 7 in slot 6.
            Assert.Equal(round.cardList[k].Select(i => (i.suit, i.rank)), Game.Slot(k < 7 ? 7 + k : 6).cardStack.Select(c => (c.suit, c.rank)));
        }
    }

    [Fact]
    public void DailyWinCrownsItsDayAndTheTenthDayOfAMonthGivesTheMedal()
    {
        Game.Start();
        // One known easy round, so Game.Win can finish whatever date is picked.
        SolvableData.Instance.dailyRoundList = new List<string> { Game.Easy };
        DateTime today = DateTime.Today;
        // The first day of last month.
        DateTime last = today.AddDays(1 - today.Day).AddMonths(-1);
        for (int d = 1; d <= 9; d++)
        {
            DataDaily.Instance.SetTodayScore(last.Year, last.Month, d, 100);
        }
        Game.Do("click uiRankBtn");
        Game.Do("click uiDaily/uiPlayBtn");
        Game.Win();
        Assert.True(GameControl.gameControl.uiGameWin.uiConformBtn.gameObject.activeSelf);
        // After a daily win the confirm button shows, and the daily tip does not.
        Assert.False(Bottom.uiDailyTipGo.activeSelf);
        Game.Do("click uiConformBtn");
        Assert.True(Bottom.uiDaily.IsShowing());
        Assert.True(Day(today.Day).IsShowPlatinumCrown());
        // A new crown plays this animation on its day.
        Assert.Equal("AM_DataGetCrown2", Day(today.Day).ani.lastPlayed);

        // Day 10 of last month is its tenth won day, since 1 to 9 were scored before.
        Game.Do("click uiPrevBtn");
        Game.Do("click Date10");
        Game.Do("click uiDaily/uiPlayBtn");
        Game.Win();
        Game.Do("click uiConformBtn");
        // The tenth won day of a month brings up uiGetCrown.
        Assert.True(Bottom.uiDaily.uiGetCrown.gameObject.activeSelf);
        Assert.Equal(10, DataDaily.Instance.GetCompleteCount(last.Year, last.Month));
    }

    [Fact]
    public void SevenDayWindowMarksEachWonDay()
    {
        Game.Start();
        Game.Do("click uiGameBtn");
        Game.Do("click uiDaily7Btn");
        // Before any win no day is marked.
        Assert.Equal("-------", Week());
        Game.Do("click ui7Day/uiCloseBtn");
        Game.Deal(Game.Easy);
        Game.Win();
        Game.Do("click uiGameWin/uiCloseBtn");
        Assert.True(Bottom.ui7Day.IsShowing());
        Assert.Equal("x------", Week());
        // Only the item just won plays its animation.
        Assert.True(Bottom.ui7Day.uiGrid.GetComponentsInChildren<UIDaily3Item>()[0].ani.isPlaying);

        // The window began yesterday, which was won: today's win is its second day.
        Game.Start(Game.Data, Window(-1, 500));
        Game.Deal(Game.Easy);
        Game.Win();
        Game.Do("click uiGameWin/uiCloseBtn");
        Assert.Equal("xx-----", Week());
        Assert.True(Bottom.ui7Day.uiGrid.GetComponentsInChildren<UIDaily3Item>()[1].ani.isPlaying);

        // A day missed starts the window again.
        Game.Start(Game.Data, Window(-2, 500));
        Game.Do("click uiGameBtn");
        Game.Do("click uiDaily7Btn");
        // Yesterday's score is 0 here, so the window starts again with no day done.
        Assert.Equal("-------", Week());
    }

    [Fact]
    public void NoticeShowsOnTheFirstStartOfADay()
    {
        Game.Start();
        // The first start of a day opens the notice, and its Play button opens the calendar.
        Assert.True(Bottom.uiDailyNotice.IsShowing());
        Game.Do("click uiDailyNotice/uiPlayBtn");
        Assert.False(Bottom.uiDailyNotice.IsShowing());
        Assert.True(Bottom.uiDaily.IsShowing());
        // A second start on the same data on the same day shows no notice.
        Game.Start(Game.Data);
        Assert.False(Bottom.uiDailyNotice.IsShowing());
        // An earlier date under lastDailyNotice counts as a new day.
        Game.Start(Game.Data, () => PlayerPrefs.SetString("lastDailyNotice", "2000-1-1"));
        Assert.True(Bottom.uiDailyNotice.IsShowing());
        // Later closes the notice without opening the calendar.
        Game.Do("click uiDailyNotice/uiLaterBtn");
        Assert.False(Bottom.uiDailyNotice.IsShowing());
        Assert.False(Bottom.uiDaily.IsShowing());
    }
}
