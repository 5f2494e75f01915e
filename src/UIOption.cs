using UnityEngine;

/// <summary>
/// Options. Scene: the panels uiCardBack, uiCardFront, uiBackdrop, uiLanguage (dialogs shown over
/// this one) and their buttons uiCardBackBtn, uiCardFrontBtn, uiBackdropBtn, uiLanguageBtn; a
/// toggle button per setting, each with a UILabel on its own object that shows the state:
/// uiSoundBtn, uiCardModeBtn, uiHintBtn, uiTimeMovesBtn, uiScoringBtn, uiLeftHandedBtn,
/// uiOrientationBtn, uiNotifyBtn; uiCloseBtn.
/// </summary>
public class UIOption : UIDialog
{
    public UICardBack uiCardBack;
    public UICardFront uiCardFront;
    public UIBackdrop uiBackdrop;
    public UILanguage uiLanguage;

    public UIButton uiCardBackBtn;
    public UIButton uiCardFrontBtn;
    public UIButton uiBackdropBtn;
    public UIButton uiLanguageBtn;

    public UIButton uiSoundBtn;
    public UIButton uiCardModeBtn;
    public UIButton uiHintBtn;
    public UIButton uiTimeMovesBtn;
    public UIButton uiScoringBtn;
    public UIButton uiLeftHandedBtn;
    public UIButton uiOrientationBtn;
    public UIButton uiNotifyBtn;
    public UIButton uiCloseBtn;

    GameSetting setting
    {
        get { return Singleton<GameSetting>.Instance; }
    }

    void Awake()
    {
        EventDelegate.Add(uiCardBackBtn.onClick, delegate() { uiCardBack.Show(true); });
        EventDelegate.Add(uiCardFrontBtn.onClick, delegate() { uiCardFront.Show(true); });
        EventDelegate.Add(uiBackdropBtn.onClick, delegate() { uiBackdrop.Show(true); });
        // The labels are read again in the chosen language at once; a turn may carry the panel
        // to the other layout's options, without a close callback.
        uiLanguage.onPick = SetLabels;
        EventDelegate.Add(uiLanguageBtn.onClick, delegate() { uiLanguage.Show(true); });

        EventDelegate.Add(uiSoundBtn.onClick, delegate() { setting.sound = 1 - setting.sound; Apply(); });
        // The deck reads the draw mode when it deals, so it applies from the next game.
        EventDelegate.Add(uiCardModeBtn.onClick, delegate() { setting.cardMode = setting.cardMode == 1 ? 3 : 1; Apply(); });
        EventDelegate.Add(uiHintBtn.onClick, OnHintBtn);
        EventDelegate.Add(uiTimeMovesBtn.onClick, delegate() { setting.timeMoves = 1 - setting.timeMoves; Apply(); });
        EventDelegate.Add(uiScoringBtn.onClick, delegate() { setting.scoring = 1 - setting.scoring; Apply(); });
        EventDelegate.Add(uiLeftHandedBtn.onClick, OnLeftHandedBtn);
        EventDelegate.Add(uiOrientationBtn.onClick, OnOrientationBtn);
        EventDelegate.Add(uiNotifyBtn.onClick, delegate() { setting.notify = 1 - setting.notify; Apply(); });
        EventDelegate.Add(uiCloseBtn.onClick, OnClose);
    }

    protected override void OnShow()
    {
        SetLabels();
    }

    void Apply()
    {
        setting.Save();
        SetLabels();
    }

    void OnHintBtn()
    {
        setting.hint = 1 - setting.hint;
        Apply();
        GameControl.gameControl.ShowHintButtons();
    }

    void OnLeftHandedBtn()
    {
        setting.leftHanded = 1 - setting.leftHanded;
        Apply();
        UIControl.uiControl.ChangeHandedLayout();
    }

    /// <summary>
    /// Cycles portrait, landscape, auto. Auto follows the device as it is held now (the screen
    /// stays as it is while the device lies flat).
    /// </summary>
    void OnOrientationBtn()
    {
        int orientation = (setting.orientation + 1) % 3;
        setting.SetOrientation(orientation);
        SetLabels();
        if (orientation != Orientation.auto)
        {
            UIControl.uiControl.ChangeOrientation(orientation);
            return;
        }
        ScreenOrientation held = Orientation.DeviceOrientationToScreenOrientation(UIControl.uiControl.deviceEvent.orientation);
        if (held == ScreenOrientation.Unknown) return;
        if (!Orientation.IsSameLayout(Screen.orientation, held))
        {
            UIControl.uiControl.ChangeOrientation(Orientation.ScreentOrientationToMyOrientation(held));
        }
        Screen.orientation = held;
    }

    void SetLabels()
    {
        SetLabel(uiSoundBtn, "sound", OnOff(setting.sound));
        SetLabel(uiCardModeBtn, "draw", setting.cardMode.ToString());
        SetLabel(uiHintBtn, "hint", OnOff(setting.hint));
        SetLabel(uiTimeMovesBtn, "time and moves", OnOff(setting.timeMoves));
        SetLabel(uiScoringBtn, "scoring", OnOff(setting.scoring));
        SetLabel(uiLeftHandedBtn, "left handed", OnOff(setting.leftHanded));
        SetLabel(uiOrientationBtn, "orientation", Utils.GetLocalizationValue(Orientation.ToString(setting.orientation)));
        SetLabel(uiNotifyBtn, "notifications", OnOff(setting.notify));
    }

    static string OnOff(int value)
    {
        return Utils.GetLocalizationValue(value != 0 ? "on" : "off");
    }

    static void SetLabel(UIButton button, string key, string value)
    {
        button.GetComponent<UILabel>().text = Utils.GetLocalizationValue(key) + ": " + value;
    }

    /// <summary>
    /// An open panel closes first, then the options.
    /// </summary>
    public override void OnEscapeKeyDown()
    {
        UIDialog[] panels = { uiCardBack, uiCardFront, uiBackdrop, uiLanguage };
        foreach (UIDialog panel in panels)
        {
            if (panel.IsShowing())
            {
                panel.OnEscapeKeyDown();
                // As their Done buttons do, the card panels put the choice on every card.
                if (panel == uiCardBack || panel == uiCardFront)
                {
                    GameControl.gameControl.ChangeCardBack();
                }
                return;
            }
        }
        OnClose();
    }
}
