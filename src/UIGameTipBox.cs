/*
 * In-game menu bar whose buttons forward to GameControl and then hide the bar. Show(true)
 * activates it, disables Restart when isWin or gameInit is set, plays the open clip and shows the
 * banner when the banner controller reports a non-game type; Show(false) starts the close
 * coroutine and hides that banner again.
 */
using UnityEngine;
using System.Collections;

public class UIGameTipBox : UIBase {
    public UIButton uiNewGameBtn;
    public UIButton uiRestartBtn;
    public UIButton uiStatsBtn;
    public UIButton uiScoreBtn;
    public UIButton uiCancelBtn;
    public UIButton uiDaily7Btn;
    public GameObject uiBackground;
    public new Animation animation; 

	// Use this for initialization
	private void Awake () {
        EventDelegate.Add(uiNewGameBtn.onClick, OnNewGameBtnClick);
        EventDelegate.Add(uiStatsBtn.onClick, OnStatsBtnClick);
        EventDelegate.Add(uiScoreBtn.onClick, OnScoreBtnClick);
        EventDelegate.Add(uiRestartBtn.onClick, OnRestartBtnClick);
        EventDelegate.Add(uiCancelBtn.onClick, OnCancelBtnClick);
        EventDelegate.Add(uiDaily7Btn.onClick, OnDaily7BtnClick);
        UIEventListener.Get(uiBackground).onClick = OnBackgroundClick;
    }
	
    private void OnDaily7BtnClick() {
        Show(false);
    }

    private void OnCancelBtnClick() {
        Show(false);
    }

    private void OnNewGameBtnClick() {
        GameControl.gameControl.StartNewGame();
        Show(false);
    }

    private void OnScoreBtnClick() {
        GameControl.gameControl.ShowLeaderBoard();
        Show(false);
    }

    // The statistics dialog that the bar opens meanwhile keeps the banner and hides it when it closes.
    private void OnStatsBtnClick() {
        StartCoroutine(Close());
    }

    private void OnRestartBtnClick() {
        // Repeats the win check of Show, so a win reached while the bar is already open still
        // blocks a restart.
        if(GameControl.gameControl.isWin) {
            return;
        }
        GameControl.gameControl.RestartGame();
        Show(false);
    }

    private void OnBackgroundClick(GameObject go) {
        Show(false);
    }

    public void Show(bool show) {
        if(show) {
            gameObject.SetActive(show);
            // For example, with isWin false but gameInit true, Restart is still disabled.
            if(GameControl.gameControl.isWin || GameControl.gameControl.gameInit) {
                uiRestartBtn.enabled = false;
                uiRestartBtn.SetState(UIButtonColor.State.Disabled, true);
            }else {
                uiRestartBtn.enabled = true;
                uiRestartBtn.SetState(UIButtonColor.State.Normal, true);
            }
            animation.Play("AM_UI_TipBox_OP");
            if(Singleton<BannerController>.Instance.IsNonGameType()) {
				GameControl.gameControl.ShowBanner(true);				
			}
        }else {
            StartCoroutine(Close());
            if(Singleton<BannerController>.Instance.IsNonGameType()) {
				GameControl.gameControl.ShowBanner(false);				
			}
        }
    }

    private IEnumerator Close() {
        // Plays the close clip and sound at once, then deactivates after a fixed 0.5 seconds, so
        // the object stays active during that wait.
        animation.Play("AM_UI_TipBox_Close");
        Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_out-wav");
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
}
