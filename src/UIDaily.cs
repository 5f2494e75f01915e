/*
 * Shows one month of the daily challenge as a calendar. The month on screen is kept in
 * DataDaily.showingYear and showingMonth: SetMonth writes it there, and ShowMonth redraws
 * everything from it. The calendar uses 31 UIDate cells, made on first use and then reused. Each
 * cell is placed by weekday, marked by comparing its saved score with the month's top score, and
 * clickable up to today. The picked cell drives the day label and the Play button, which starts
 * that day's game through GameControl. The two Show...Ani methods open the dialog on a given day
 * for the crown animation, or show the medal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The daily challenge: a month of days, each a UIDate made here under uiDateGrid and named
/// "Date" + day. Scene: uiDateGrid, labels uiMonthLabel and uiDayState (the picked day), buttons
/// uiPrevBtn, uiNextBtn, uiInfoBtn, uiPlayBtn, uiCloseBtn; uiDailyInfo (the help pages) and
/// uiGetCrown (the medal), shown over it.
/// </summary>
public class UIDaily : UIDialog
{
    /// <summary>
    /// Spacing in local units between calendar columns and between rows.
    /// </summary>
    const float CELL = 90f;

    public Transform uiDateGrid;
    public UILabel uiMonthLabel;
    public UILabel uiDayState;
    public UIButton uiPrevBtn;
    public UIButton uiNextBtn;
    public UIButton uiInfoBtn;
    public UIButton uiPlayBtn;
    public UIButton uiCloseBtn;
    public UIDailyInfo uiDailyInfo;
    public UIGetCrown uiGetCrown;

    List<UIDate> dates = new List<UIDate>();
    UIDate selected;

    void Awake()
    {
        EventDelegate.Add(uiPrevBtn.onClick, delegate() { ChangeMonth(-1); });
        EventDelegate.Add(uiNextBtn.onClick, delegate() { ChangeMonth(1); });
        EventDelegate.Add(uiInfoBtn.onClick, delegate() { uiDailyInfo.Show(true); });
        EventDelegate.Add(uiPlayBtn.onClick, OnPlayBtn);
        EventDelegate.Add(uiCloseBtn.onClick, OnClose);
        // Clicking the medal only hides it; the dialog stays open.
        UIEventListener.Get(uiGetCrown.gameObject).onClick = delegate(GameObject go) { uiGetCrown.Show(false); };
    }

    /// <summary>
    /// Each opening starts at the month of NtpClient.now.
    /// </summary>
    protected override void OnShow()
    {
        DateTime now = Singleton<NtpClient>.Instance.now;
        SetMonth(now.Year, now.Month);
        // The medal is hidden at every showing and appears only through ShowUIDailyWinMedalAni.
        uiGetCrown.Show(false);
    }

    void SetMonth(int year, int month)
    {
        DataDaily data = Singleton<DataDaily>.Instance;
        data.showingYear = year;
        data.showingMonth = month;
        ShowMonth();
    }

    void ChangeMonth(int delta)
    {
        DataDaily data = Singleton<DataDaily>.Instance;
        // AddMonths carries across years: month 1 with delta -1 gives month 12 of the previous
        // year.
        DateTime month = new DateTime(data.showingYear, data.showingMonth, 1).AddMonths(delta);
        SetMonth(month.Year, month.Month);
    }

    /// <summary>
    /// Days up to today can be played; a solved day wears a crown, the platinum one when its
    /// score is the month's best. Today starts picked.
    /// </summary>
    void ShowMonth()
    {
        DataDaily data = Singleton<DataDaily>.Instance;
        int year = data.showingYear;
        int month = data.showingMonth;
        // The time of day is dropped, so the day < today and day <= today tests below compare
        // whole days.
        DateTime today = Singleton<NtpClient>.Instance.now.Date;
        DateTime first = new DateTime(year, month, 1);
        int days = DateTime.DaysInMonth(year, month);
        // The month's highest score, or 0 when no day is solved; with 0, neither crown flag passed
        // to Set can be true.
        int top = 0;
        for (int d = 1; d <= days; d++)
        {
            top = Math.Max(top, data.GetScore(year, month, d));
        }
        uiMonthLabel.text = first.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
        // Next is enabled only when the first day of the next month is not after today, so the
        // current month can't move forward; Prev has no limit.
        uiNextBtn.isEnabled = first.AddMonths(1) <= today;
        // The selection is cleared, and only today's cell is picked again, so any month other than
        // the current one opens with nothing picked and Play disabled.
        selected = null;
        for (int d = 1; d <= 31; d++)
        {
            // Cells are created only up to the largest month seen so far, then reused across
            // months.
            if (dates.Count < d)
            {
                UIDate cell = UIDate.Create(uiDateGrid, Vector3.zero);
                cell.gameObject.name = "Date" + d;
                UIEventListener.Get(cell.gameObject).onClick = OnDateClick;
                dates.Add(cell);
            }
            UIDate date = dates[d - 1];
            // Cells past the month's length, such as 30 and 31 in a 29-day month, are hidden and
            // skipped.
            date.Show(d <= days);
            if (d > days)
            {
                continue;
            }
            // The slot counts from the weekday of day 1, with Sunday as 0. For example, with day 1
            // on a Wednesday (3), day 10 gets slot 12: column 5, row 1, at x 450 and y -90.
            int slot = (int)first.DayOfWeek + d - 1;
            date.transform.localPosition = new Vector3(slot % 7 * CELL, -(slot / 7) * CELL, 0);
            int score = data.GetScore(year, month, d);
            DateTime day = first.AddDays(d - 1);
            // A solved day below the top score sets the first flag, and a day equal to the top
            // sets the second, so days tied at the top all get it; the last flag is true only for
            // days strictly before today.
            date.Set(year, month, d, score > 0 && score < top, score > 0 && score == top, false, day < today);
            // Today is clickable as well as past days; future days ignore clicks through the check
            // in OnDateClick.
            date.SetClickable(day <= today);
            if (day == today)
            {
                Select(date);
            }
        }
        ShowDayState();
    }

    void Select(UIDate date)
    {
        if (selected != null)
        {
            selected.SetSelected(false);
        }
        selected = date;
        date.SetSelected(true);
    }

    void ShowDayState()
    {
        uiPlayBtn.isEnabled = selected != null;
        if (selected == null)
        {
            uiDayState.text = string.Empty;
            return;
        }
        int score = Singleton<DataDaily>.Instance.GetScore(selected.year, selected.month, selected.day);
        string state = Utils.GetLocalizationValue(score > 0 ? UIConstantString.DAILY_SOLVED : UIConstantString.DAILY_UNSOLVED);
        // D2 pads month and day to two digits, so month 3 day 7 reads "-03-07"; the localized
        // state follows, then the score when the day is solved.
        uiDayState.text = string.Format("{0}-{1:D2}-{2:D2} {3}", selected.year, selected.month, selected.day, state) + (score > 0 ? " " + score : "");
    }

    void OnDateClick(GameObject go)
    {
        UIDate date = go.GetComponent<UIDate>();
        if (date.clickable)
        {
            Select(date);
            ShowDayState();
        }
    }

    void OnPlayBtn()
    {
        if (selected != null)
        {
            // The game starts for the picked day before the dialog closes.
            GameControl.gameControl.StartDailyGame(new DateTime(selected.year, selected.month, selected.day));
            OnClose();
        }
    }

    public override void OnEscapeKeyDown()
    {
        // Escape closes the help pages first and closes the dialog only when they are not showing.
        if (uiDailyInfo.IsShowing())
        {
            uiDailyInfo.OnClose();
        }
        else
        {
            OnClose();
        }
    }

    public void ShowUIDailyWinCrownAni(DateTime dt, bool topScore, Callback cb)
    {
        Show(true, cb);
        // Draws dt's month after the dialog is shown; then the cell equal to dt plays the platinum
        // crown for a top score and the plain crown otherwise.
        SetMonth(dt.Year, dt.Month);
        foreach (UIDate date in dates)
        {
            if (date.Equal(dt))
            {
                if (topScore)
                {
                    date.ShowPlatinumCrown(true, true);
                }
                else
                {
                    date.ShowCrown(true, true);
                }
            }
        }
    }

    public void ShowUIDailyWinMedalAni(int days, Callback cb)
    {
        // days is only logged; the same medal is shown whatever its value.
        Debug.Log("ShowUIDailyWinMedalAni days = " + days);
        Show(true, cb);
        uiGetCrown.Show(true);
    }
}
