/*
 * Runs the bottom menu bar of the game screen. Awake wires the buttons to handlers and subscribes
 * to Messenger events, and Start lays the buttons out for the player's handedness. It also polls
 * the SelfAd singleton until that reports an ad to show, and until then a dev-ad icon stands in.
 * The menuShowing flag is shared by ShowMenu, CollapseMenu and IsCollapse, and it must stay in
 * step with the three tweens those methods play forward or in reverse. Dialogs such as options,
 * daily, 7-day and statistics open through ShowDialog, and OnEscapeKeyDown closes them one at a
 * time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIBottom : UIBase
{
	public UIButton uiOptionBtn;
	public UIButton uiRankBtn;
	public UIButton uiGameBtn;
	public UIButton uiHintBtn;
	public UIButton uiUndoBtn;

	public GameObject uiUpDownBtn;
	public TweenRotation uiUpDownAni;
	public GameObject uiBackGroundGo;
	public TweenPosition uiTween;
	public TweenPosition uiTweenUpdownBtn;
	/// <summary>
	/// True while the bar is expanded; forward tweens collapse it and reverse tweens expand it.
	/// </summary>
	public bool menuShowing;

	public GameObject uiOptionTipGo;
	public GameObject uiDailyTipGo;
	public TweenAlpha uiTweenFlashing;

	public UIGameTipBox uiGameTipBox;

	public UIOption uiOption;
	public UIStatistics uiStatistics;
	public UIDaily uiDaily;
	public UIDailyNotice uiDailyNotice;
	public UIDaily3 ui7Day;

	public GameObject uiDevAdGo;
	public UISprite uiDevAdSprite;

	/// <summary>
	/// Slot positions for one side of the bar, indexed 0 to 2; SetLayout reads all three, so each
	/// list needs at least three entries.
	/// </summary>
	public List<Vector3> leftContainer;
	public List<Vector3> rightContainer;

	public UIAdIconNewGame uiAdIconNewGame;
	public UISelfAd uiSelfAd;
	/// <summary>
	/// Set by OnCheckSelfAd once SelfAd reports an ad to show; it decides whether ShowDevAdButton
	/// shows a self-ad icon or the dev-ad icon.
	/// </summary>
	bool selfAdInit;

	void Awake()
	{
		// The bar starts expanded, so the first ShowMenu call collapses it.
		menuShowing = true;
		Messenger.AddListener("ShowFinishRateMessage", OnShowFinishRateMessage);
		Messenger.AddListener("ShowFinishInviteMessage", OnShowFinishInviteMessage);
		Messenger.AddListener<DateTime, bool>("ShowDailyWinCrownAniMessage", ShowUIDailyWinCrownAni);
		Messenger.AddListener<int>("Show7DayWinCrownAniMessage", Show7DayWinCrownAni);
		Messenger.AddListener<int>("ShowDailyWinMedalAniMessage", ShowUIDailyWinMedalAni);

		EventDelegate.Add(uiOptionBtn.onClick,  OnOptionBtnClick);
		EventDelegate.Add(uiRankBtn.onClick,    OnRankBtnClick);
		EventDelegate.Add(uiGameBtn.onClick,    OnGameBtnClick);
        EventDelegate.Add(uiHintBtn.onClick,    OnHintBtnClick);
		EventDelegate.Add(uiUndoBtn.onClick,    OnUndoBtnClick);
		// Both the arrow button and the background toggle the bar through the same ShowMenu
		// handler.
		UIEventListener.Get(uiUpDownBtn).onClick += ShowMenu;
		UIEventListener.Get(uiBackGroundGo).onClick += ShowMenu;

		UIEventListener.Get(uiDevAdSprite.gameObject).onClick += OnDevAdBtn;
		EventDelegate.Add(uiGameTipBox.uiStatsBtn.onClick, OnStatisticsClick);
		EventDelegate.Add(uiGameTipBox.uiDaily7Btn.onClick, On7DayClick);

		Messenger.AddListener("SelfAdIconRefresh", OnRefreshSelfAdIcon);
	}

	void Start()
	{
		OnShow();
		// OnShow has already shown the dev-ad fallback, and the poll swaps in a self-ad icon once
		// one is available.
		StartCoroutine(OnCheckSelfAd());
	}

	IEnumerator OnCheckSelfAd()
	{
		int times = 0;
		// Polls every 5 seconds and stops once an ad is available or after the 31st check, about
		// 155 seconds in all.
		while (!selfAdInit) 
		{
			yield return new WaitForSeconds(5f);
			selfAdInit = Singleton<SelfAd>.Instance.IsShowAd();
			times++;
			if(times > 30){
				break;
			}
		}
		// If the poll gave up, the icon from OnShow stays as it is.
		if(selfAdInit){
			ShowDevAdButton();
		}
	}

	protected override void OnShow()
	{
		SetLayout();
		ShowDevAdButton();
	}

	public void SetLayout()
	{
		//left handed
		if (Singleton<GameSetting>.Instance.leftHanded == 1)
		{
			// Left-handed players get the options and rank buttons in right slots 0 and 1, and
			// game, hint and undo in left slots 2, 1 and 0. The else branch mirrors this.
			uiOptionBtn.transform.localPosition = rightContainer[0];
			uiRankBtn.transform.localPosition = rightContainer[1];
			uiGameBtn.transform.localPosition = leftContainer[2];
			uiHintBtn.transform.localPosition = leftContainer[1];
			uiUndoBtn.transform.localPosition = leftContainer[0];
			// The dev-ad icon takes slot 2 of the side opposite the play buttons, and only in
			// portrait; in other orientations its position is left unchanged.
			if (Orientation.CurrentOrientation() == Orientation.portrait)
			{
				uiDevAdGo.transform.localPosition = rightContainer[2];
			}
		}
		else
		{
			uiOptionBtn.transform.localPosition = leftContainer[0];
			uiRankBtn.transform.localPosition = leftContainer[1];
			uiGameBtn.transform.localPosition = rightContainer[2];
			uiHintBtn.transform.localPosition = rightContainer[1];
			uiUndoBtn.transform.localPosition = rightContainer[0];
			if (Orientation.CurrentOrientation() == Orientation.portrait)
			{
				uiDevAdGo.transform.localPosition = leftContainer[2];
			}
		}
	}


	public bool IsCollapse()
	{
		return !menuShowing;
	}

	/// <summary>
	/// Sets the state outright, unlike ShowMenu, which toggles it; calling it twice with the same
	/// value replays the same tweens.
	/// </summary>
	public void CollapseMenu(bool collapse)
	{
		if (collapse) 
		{
			this.uiUpDownAni.PlayForward();
			this.uiTween.PlayForward();
			this.uiTweenUpdownBtn.PlayForward();
			this.menuShowing = false;
		}
		else
		{
			this.uiUpDownAni.PlayReverse();
			this.uiTween.PlayReverse();
			this.uiTweenUpdownBtn.PlayReverse();
			this.menuShowing = true;
		}
	}

	/// <summary>
	/// Closes only the first open panel, in this priority: tip box, options, daily, 7-day,
	/// statistics, self ad. It returns false when none was open, so the caller can handle Escape
	/// itself.
	/// </summary>
	public bool OnEscapeKeyDown()
	{
		bool handle = false;
		if (uiGameTipBox.IsShowing())
		{
            handle = true;
            uiGameTipBox.Show(false);
        }
        else if (this.uiOption.IsShowing()) 
		{
			this.uiOption.OnEscapeKeyDown();
			handle = true;
		}
        else if (this.uiDaily.IsShowing())
        {
            this.uiDaily.OnEscapeKeyDown();
            handle = true;
        }
        else if (this.ui7Day.IsShowing())
        {
            this.ui7Day.OnEscapeKeyDown();
            handle = true;
        }
        else if (this.uiStatistics.IsShowing())
        {
            this.uiStatistics.OnEscapeKeyDown();
            handle = true;
        }
		else if (this.uiSelfAd.IsShowing()) 
		{
			this.uiSelfAd.OnEscapeKeyDown();
			handle = true;
		}
        return handle;
	}

	public void ShowMenu(GameObject go) 
	{
		if (this.menuShowing == true) 
		{
			this.uiUpDownAni.PlayForward();
			this.uiTween.PlayForward();
			this.uiTweenUpdownBtn.PlayForward();
			this.menuShowing = false;
		} 
		else 
		{
			this.uiUpDownAni.PlayReverse();
			this.uiTween.PlayReverse();
			this.uiTweenUpdownBtn.PlayReverse();
			this.menuShowing = true;
		}
	}

	public void Show7DayWinCrownAni(int dailyStatus)
	{
        // The Messenger handlers return early while the bar is hidden, so events raised then play
        // no animation.
        if (!IsShowing()) 
			return;
		ui7Day.ShowUIDailyWinCrownAni(dailyStatus);
	}

	public void ShowUIDailyWinMedalAni(int days)
	{
        if (!IsShowing()) 
			return;
        // Passes an empty completion callback because nothing has to follow the animation here.
        uiDaily.ShowUIDailyWinMedalAni(days, delegate() {});
	}

	public void ShowUIDailyWinCrownAni(DateTime dt, bool topScore)
	{
        if (!IsShowing()) 
			return;
        uiDaily.ShowUIDailyWinCrownAni(dt, topScore, delegate() {});
	}

	public void ShowOptionTips(bool show)
	{
		uiOptionTipGo.SetActive(show);
	}

	public void ShowDailyTips(bool show) 
	{
		uiDailyTipGo.SetActive(show);
	}

	/// <summary>
	/// Hiding deactivates the object without reversing the tween, so the next show starts from
	/// wherever the tween left off.
	/// </summary>
	public void ShowFlashing(bool show) 
	{
		if (show) 
		{
			uiTweenFlashing.gameObject.SetActive(true);
			uiTweenFlashing.PlayForward();
		} 
		else 
		{
			uiTweenFlashing.gameObject.SetActive(false);
		}
	}

	private void ShowDialog(UIDialog dialog)
	{
		// Dialogs are blocked while the game plays itself.
		if (GameControl.gameControl.autoPlaying == true)
		{
			return;
		}
        // For non-game banner types, the banner is shown while the dialog is open and hidden again
        // in the dialog's close callback.
        if (Singleton<BannerController>.Instance.IsNonGameType()) 
		{
            GameControl.gameControl.ShowBanner(true);
        }
        dialog.Show(true, delegate()
        {
            if (Singleton<BannerController>.Instance.IsNonGameType())
            {
                GameControl.gameControl.ShowBanner(false);
            } 
        });
	}

	public void ShowDailyNoticeDailog()
	{
		uiDailyNotice.Show(true);
		// The callback is assigned after Show. A true answer goes through OnRankBtnClick, so it
		// gets the same interstitial and network-time check as tapping the button.
		uiDailyNotice.nyCallback = delegate (bool state) {
			if(state)
			{
				OnRankBtnClick();
			}
		};
	}
   
	void OnStatisticsClick()
	{
        ShowDialog(uiStatistics);
	}
	 

	void OnOptionBtnClick()
	{
		Singleton<InterstitialAdController>.Instance.ShowAd(1);
		ShowOptionTips(false);
		ShowDialog(uiOption);
	}

	void On7DayClick()
	{
		ui7Day.Show(true);
	}

	void OnRankBtnClick()
	{
		Singleton<InterstitialAdController>.Instance.ShowAd(1);
		// The daily dialog opens only when the time client's running value is 0. Otherwise a
		// no-network message appears and a new time sync starts, so a later tap can succeed.
		if(Singleton<NtpClient>.Instance.running == 0){
			Debug.Log(Singleton<NtpClient>.Instance.now.ToString());
			ShowDialog(uiDaily);	
		}else{
			GameControl.gameControl.ShowMessageBox(Utils.GetLocalizationValue(UIConstantString.DAILY_CHALLENGE_NO_NET));
            Singleton<NtpClient>.Instance.StartSyncTime();
		}
	}

	void OnGameBtnClick()
	{
		if (GameControl.gameControl.autoPlaying == true)
		{
			return;
		}
		// Toggles the tip box. The interstitial and the slide-in sound play only when it is
		// opening, and any flashing hint on the button stops either way.
		bool show = this.uiGameTipBox.IsShowing();
		this.ShowFlashing(false);
		if (!show)
		{
			Singleton<InterstitialAdController>.Instance.ShowAd(1);
			Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_in-wav");
        }
		this.uiGameTipBox.Show(!show);
    }

    void OnHintBtnClick()
    {
        GameControl.gameControl.ShowHint();
	}
    
	void OnUndoBtnClick()
	{
        GameControl.gameControl.UndoMove();
    }
	
	void OnShowFinishRateMessage()
	{
        if (!IsShowing()) 
			return;
		// Rate and invite events both light the options tip, but not while the options dialog is
		// already open.
		if (!uiOption.IsShowing())
		{
			this.ShowOptionTips(true);
		}
	}

	void OnShowFinishInviteMessage()
	{
        if (!IsShowing()) 
			return;
		if (!uiOption.IsShowing())
		{
			this.ShowOptionTips(true);
		}
	}

	void ShowDevAdButton() 
	{
		// A self-ad icon replaces the dev-ad button, and the new-game icon appears only if
		// GetRandomIcon returns data. Without self ads, the dev-ad button shows when
		// DevAdController's showIcon is set.
		if(selfAdInit)
		{
			uiDevAdGo.SetActive(false);
			SelfAdIconData data = Singleton<SelfAd>.Instance.GetRandomIcon();
			if(data != null){
				uiAdIconNewGame.Show();
				uiAdIconNewGame.SetData(data);
			}
		}
        else
		{
			uiAdIconNewGame.Hide();
            if (Singleton<DevAdController>.Instance.showIcon)
            {
                uiDevAdGo.SetActive(true);
                uiDevAdSprite.spriteName = Singleton<DevAdController>.Instance.GetIconName();
            }
            else
            {
                uiDevAdGo.SetActive(false);
            }
		}

	}

	void OnDevAdBtn(GameObject go) 
	{
		Singleton<DevAdController>.Instance.DevAdClick();
	}

	public void ShowSelfAdDialog(SelfAdIconData iconData)
	{
		SelfAdUnit ad = null;
		// Portrait asks for the portrait pictures and every other orientation for the landscape ones.
		if(Orientation.CurrentOrientation() == Orientation.portrait) {
			ad = Singleton<SelfAd>.Instance.GetAvaiableAd(iconData, true);
			
		} else {
			ad = Singleton<SelfAd>.Instance.GetAvaiableAd(iconData, false);
		}
		
		// If no ad matches the icon nothing opens. Otherwise the banner is hidden while the self
		// ad shows, and on close it comes back only if BannerController.ShowBanner() returns true.
		if(ad != null) {
			Singleton<ZJAndroid>.Instance.hideBanner();
			uiSelfAd.Show(delegate() {
				if(Singleton<BannerController>.Instance.ShowBanner()) {
					Singleton<ZJAndroid>.Instance.showBanner();
				}
			});
			uiSelfAd.SetAd(ad);
			
		}
	}

	void OnRefreshSelfAdIcon()
	{
		// Refreshes only while the bar is visible; a hidden bar picks up the current icon the next
		// time OnShow runs.
		if (IsShowing()) 
		{
			ShowDevAdButton();
		}
	}
}
