using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The seven-day challenge. Scene: uiGrid (holds the seven UIDaily3Item, made here), uiCloseBtn.
/// </summary>
public class UIDaily3 : UIDialog
{
    public UIGrid uiGrid;
    public UIButton uiCloseBtn;
    List<UIDaily3Item> items = new List<UIDaily3Item>();

    void Awake()
    {
        for (int day = 1; day <= 7; day++)
        {
            items.Add(UIDaily3Item.Create(uiGrid.transform, day));
        }
        uiGrid.repositionNow = true;
        EventDelegate.Add(uiCloseBtn.onClick, OnClose);
    }

    /// <summary>
    /// Item i is done when day i of ScoreStats' window has a score.
    /// </summary>
    protected override void OnShow()
    {
        List<ScoreData> status = Singleton<ScoreStats>.Instance.Get7DaysStatus();
        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetState(i < status.Count && status[i].score > 0);
        }
    }

    public void ShowUIDailyWinCrownAni(int dailyStatus)
    {
        Show(true);
        items[dailyStatus].PlayDoneAni();
    }
}
