/*
 * Shows the TotalStats record of the current card mode, read fresh at every showing. Reset asks
 * for confirmation first, then clears that mode's record and fills the labels again.
 */
using UnityEngine;

/// <summary>
/// Records of the current card mode. Scene: labels uiPlayed, uiWon, uiWinRate, uiBestScore,
/// uiBestMoves, uiBestTime; buttons uiResetBtn, uiCloseBtn.
/// </summary>
public class UIStatistics : UIDialog
{
    public UILabel uiPlayed;
    public UILabel uiWon;
    public UILabel uiWinRate;
    public UILabel uiBestScore;
    public UILabel uiBestMoves;
    public UILabel uiBestTime;
    public UIButton uiResetBtn;
    public UIButton uiCloseBtn;

    void Awake()
    {
        EventDelegate.Add(uiResetBtn.onClick, OnResetBtn);
        EventDelegate.Add(uiCloseBtn.onClick, OnClose);
    }

    protected override void OnShow()
    {
        TotalStats.Stats stats = Singleton<TotalStats>.Instance.GetTotalStats();
        uiPlayed.text = stats.played.ToString();
        uiWon.text = stats.won.ToString();
        // Integer division rounds the rate down: 2 won of 3 played gives 66%. With 0 played, the
        // rate reads 0 instead of dividing by zero.
        uiWinRate.text = (stats.played == 0 ? 0 : stats.won * 100 / stats.played) + "%";
        uiBestScore.text = stats.bestScore.ToString();
        // Before the first win, the best score, moves and time all read as 0 from the fresh
        // record.
        uiBestMoves.text = stats.bestMoves.ToString();
        uiBestTime.text = Utils.FormatTime(stats.bestTime);
    }

    void OnResetBtn()
    {
        GameControl.gameControl.ShowMessageBoxNY(Utils.GetLocalizationValue(UIConstantString.STATS_RESET_TIP), delegate(bool yes) {
            if (yes)
            {
                Singleton<TotalStats>.Instance.Reset();
                // OnShow runs again so the labels show the cleared record at once.
                OnShow();
            }
        });
    }
}
