/*
 * Win screen: SetData reads the finished game's stats, stores them in the stats singletons, fills
 * the labels, chooses which crown or medal message to broadcast later and starts the record
 * animations; Show toggles the screen with sound, ad and invite tip. The confirm and close buttons
 * and Escape all go to OnConfrimBtn, which fires the chosen message once before hiding. playingAni
 * locks confirm and new game for a second after a new best, and confirmCallback carries the
 * deferred message from SetData to confirm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIGameWin : MonoBehaviour {
    public UILabel uiScore;
    public UILabel uiTime;
	public UILabel uiMoves;
    public UILabel uiTodayBest;
    public UILabel uiRecord;
    public UIButton uiConformBtn;
    public UIButton uiInviteBtn;
    public UIButton uiNewGameBtn;
    public UIButton uiCloseBtn;
    public GameObject uiGetCrownAniGo;
    public GameObject uiTipInviteGo;
    public List<GameObject> uiCrownList;
    public List<GameObject> uiRecordBar;
    public List<GameObject> uiRecordStar;
    public Animation ani;
    public Animation cronAni;
    public Animation bestMoveAni;
    public Animation bestScoreAni;
    public Animation bestTimeAni;

    /// <summary>
    /// True only from a SetData that found a new best until WaitForAni clears it one second later;
    /// confirm and new game do nothing meanwhile.
    /// </summary>
    private bool playingAni;
    /// <summary>
    /// Set by SetData when a crown or medal message was chosen; confirm fires confirmCallback only
    /// while this is true.
    /// </summary>
    private bool playGetCrownAni;
    private Callback confirmCallback;

	// Use this for initialization
	private void Awake () {
        uiGetCrownAniGo.SetActive(false);
        uiScore.text = "0";
        uiTime.text = "00:00";
        uiMoves.text = "0";
        EventDelegate.Set(uiConformBtn.onClick, OnConfrimBtn);
        EventDelegate.Set(uiInviteBtn.onClick, OnInviteBtn);
        EventDelegate.Set(uiNewGameBtn.onClick, OnNewGameBtn);
        EventDelegate.Set(uiCloseBtn.onClick, OnConfrimBtn);
        playingAni = false;
    }

    private void OnInviteBtn() {
        if(Singleton<DataInvite>.Instance.NeedShowInviteLock()) {
            Singleton<TalkingGameStats>.Instance.InviteGameWin();
            // On success the tip follows the invite lock as read again after the broadcast; on
            // false nothing changes.
            GameControl.gameControl.ShowInviteAdBox(delegate(bool state) {
                if(state) {
                    Messenger.Broadcast("ShowFinishInviteMessage");
                    uiTipInviteGo.SetActive(Singleton<DataInvite>.Instance.NeedShowInviteLock());
                }
            });
        }else {
            GameControl.gameControl.SendInvitation();
        }
    }

    public void OnConfrimBtn() {
        if(playingAni) {
            return;
        }
        // Cleared after use, so a second confirm cannot broadcast the same message again.
        if(playGetCrownAni && confirmCallback != null) {
            confirmCallback();
            confirmCallback = null;
        }
        Show(false);
    }

    public void OnNewGameBtn() {
        if(playingAni) {
            return;
        }
        Show(false);
        GameControl.gameControl.StartNewGame();
    }

    /// <summary>
    /// Indices 0, 1 and 2 of uiRecordBar and uiRecordStar stand for moves, score and time, so both
    /// lists need at least three entries. Markers are set at once; the highlight clips start after
    /// 1.3 seconds, with one new-record sound however many records fell.
    /// </summary>
    private IEnumerator PlayGetBestRecords(bool move, bool score, bool time) {
        Debug.Log("PlayGetBestRecords move = " + move + ", score = " + score + ", time = " + time);
        if(move) {
            uiRecordBar[0].SetActive(true);
            uiRecordStar[0].SetActive(true);
        }else {
            uiRecordBar[0].SetActive(false);
            uiRecordStar[0].SetActive(false);
        }

        if(score) {
            uiRecordBar[1].SetActive(true);
            uiRecordStar[1].SetActive(true);
        }else {
            uiRecordBar[1].SetActive(false);
            uiRecordStar[1].SetActive(false);
        }

        if(time) {
            uiRecordBar[2].SetActive(true);
            uiRecordStar[2].SetActive(true);
        }else {
            uiRecordBar[2].SetActive(false);
            uiRecordStar[2].SetActive(false);
        }

        yield return new WaitForSeconds(1.3f);
        if(move) {
            bestMoveAni.Rewind();
            bestMoveAni.Play();
        }
        if(score) {
            bestScoreAni.Rewind();
            bestScoreAni.Play();
        }
        if(time) {
            bestTimeAni.Rewind();
            bestTimeAni.Play();
        }
        if(move || score || time) {
            Singleton<SoundManager>.Instance.PlaySound("new_record");
        }
    }

    public void SetData() {
		LocalNotificationManager.ClearNotification (LocalNotificationManager.UnfinishNotice);
		GameControl.gameControl.SetEmptyHistory();
        GameControl.GameType gameType = GameControl.gameControl.gameType;
        DateTime gameTime = GameControl.gameControl.gameDateTime;
        Stats stats = Singleton<Stats>.Instance;
        // Random games get New Game instead of Confirm and report the type alone to analytics;
        // other types append the game's short date string.
        if(gameType == GameControl.GameType.random) {
            uiConformBtn.gameObject.SetActive(false);
            uiNewGameBtn.gameObject.SetActive(true);
            Singleton<TalkingGameStats>.Instance.WinGame( gameType.ToString());
        }else {
            uiConformBtn.gameObject.SetActive(true);
            uiNewGameBtn.gameObject.SetActive(false);
            Singleton<TalkingGameStats>.Instance.WinGame(gameType.ToString() + gameTime.ToShortDateString());
        }
        stats.Pause();
        stats.SetWin();

        int score = stats.score;
        int timeElapse = stats.timeElapse;
        int moves = stats.moves;
        int cardMode = Singleton<GameSetting>.Instance.cardMode;
        // The new-best checks run before SetGameStats stores this game, so they compare against
        // earlier games only.
        bool newMovesBest = Singleton<TotalStats>.Instance.IsNewBestMoves(cardMode, moves);
        bool newScoreBest = Singleton<TotalStats>.Instance.IsNewBestScore(cardMode, score);
        bool newTimeBest = Singleton<TotalStats>.Instance.IsNewBestTime(cardMode, timeElapse);
        bool isTopScore = Singleton<DataDaily>.Instance.TopScoreInMonth(gameTime.Year, gameTime.Month, score);
        // solved and completedDays are read before the daily score below is saved, so they
        // describe the state before this win; that is why completedDays is incremented further
        // down on a first solve.
        bool solved = Singleton<DataDaily>.Instance.Solved(gameTime.Year, gameTime.Month, gameTime.Day);

        int completedDays = Singleton<DataDaily>.Instance.GetCompleteCount(gameTime.Year, gameTime.Month);
        
        int totalDays = DateTime.DaysInMonth(gameTime.Year, gameTime.Month);

        uiScore.text = score.ToString();
        uiTime.text = Singleton<Stats>.Instance.time;
        uiMoves.text = moves.ToString();

        int lastStatus = -1;
        int currentStatus = -1;

        // lastStatus starts at -1 and counts days with a positive score in the 7-day list before
        // today's score is saved; currentStatus counts the same list after. With three such days
        // before and today newly added, lastStatus is 2 and currentStatus 3.
        List<ScoreData> lastWeekData = Singleton<ScoreStats>.Instance.Get7DaysTopScore();
        foreach(ScoreData data in lastWeekData) {
            if(data.score > 0) {
                lastStatus ++;
            }
        }
        Singleton<ScoreStats>.Instance.SetTodayScore(score, moves, timeElapse);
        if(gameType == GameControl.GameType.daily) {
            Singleton<DataDaily>.Instance.SetTodayScore(gameTime.Year, gameTime.Month, gameTime.Day, score);
        }
        Singleton<TotalStats>.Instance.SetGameStats(Singleton<GameSetting>.Instance.cardMode, true, score, moves, timeElapse);
        
        List<ScoreData> todayData = Singleton<ScoreStats>.Instance.GetTodayTopScore();
        TotalStats.Stats totalStats = Singleton<TotalStats>.Instance.GetTotalStats();
        // Reads index 0, so the list must hold at least one entry after the save above.
        uiTodayBest.text = todayData[0].score.ToString();

        uiRecord.text = totalStats.bestScore.ToString();

        List<ScoreData> currentWeekData = Singleton<ScoreStats>.Instance.Get7DaysTopScore();
        foreach(ScoreData data in currentWeekData) {
            if(data.score > 0) {
                currentStatus ++;
            }
        }

        Debug.Log("currentStatus = " + currentStatus + ", lastStatus = " + lastStatus);
        playGetCrownAni = false;
        confirmCallback = null;
        // A first solve of a daily game chooses the message: reaching 10, 20 or every day of the
        // month gives the medal message, anything else the crown message. For example, 9 days done
        // before in a 30-day month becomes 10, so the medal message carries 10.
        if(GameControl.gameControl.gameType == GameControl.GameType.daily && !solved) {
            playGetCrownAni = true;
            completedDays ++;
            if(completedDays == 10 || completedDays == 20 || completedDays == totalDays) {
                confirmCallback = delegate() {
                    Messenger.Broadcast<int>("ShowDailyWinMedalAniMessage", completedDays);
                };
            }else {
                confirmCallback = delegate() {
                    Messenger.Broadcast<DateTime, bool>("ShowDailyWinCrownAniMessage", gameTime, isTopScore);
                };
            }
        }
        // Only when no daily message was chosen does a new positive day in the 7-day list choose
        // the 7-day crown message with the new count.
        if(!playGetCrownAni && currentStatus > lastStatus) {
            playGetCrownAni = true;
            confirmCallback = delegate() {
                Messenger.Broadcast<int>("Show7DayWinCrownAniMessage", currentStatus);
            };
        }

        StartCoroutine(PlayGetBestRecords(newMovesBest, newScoreBest, newTimeBest));
        // Locks the buttons only when a record animation will play; WaitForAni runs in every case,
        // unlocking them after one second and calling ShowRate.
        if(newMovesBest || newScoreBest || newTimeBest) {
            playingAni = true;
        }
        
        StartCoroutine(WaitForAni());

        GameControl.gameControl.ShowCards(false);
        GameControl.gameControl.ShowDailyBottomTip();

        if(Singleton<ZJAndroid>.Instance.isSigned() == 1) {
            Singleton<ZJAndroid>.Instance.submitScore(Singleton<ZJAndroid>.Instance.scoreLeaderBoard, score);
            Singleton<ZJAndroid>.Instance.submitScore(Singleton<ZJAndroid>.Instance.movesLeaderBoard, moves);
            // Time is submitted as timeElapse times 1000, so 95 becomes 95000; all three
            // submissions happen only when isSigned returns 1.
            Singleton<ZJAndroid>.Instance.submitScore(Singleton<ZJAndroid>.Instance.timeLeaderBoard, timeElapse * 1000);
        }
    }

    private IEnumerator WaitForAni() {
        yield return new WaitForSeconds(1f);
        playingAni = false;
        GameControl.gameControl.ShowRate();
    }

    public void Show(bool show) {
        gameObject.SetActive(show);
        if(show) {
            Singleton<InterstitialAdController>.Instance.ShowAd(1.5f);
            Singleton<SoundManager>.Instance.PlaySound("victory-wav");
            ani.Rewind();
            ani.Play();
            // When rateNotice is 1 the invite tip stays hidden; otherwise it follows whether the
            // invite lock still applies.
            if(Singleton<GameSetting>.Instance.rateNotice == 1) {
                uiTipInviteGo.SetActive(false);
            }else {
                uiTipInviteGo.SetActive(Singleton<DataInvite>.Instance.NeedShowInviteLock());
            }
        }
    }

    public bool IsShowing() {
        return gameObject.activeSelf;
    }

     public void OnEscapeKeyDown() {
        // Escape goes through the same lock and deferred message as the confirm button.
        OnConfrimBtn();
    }
}
