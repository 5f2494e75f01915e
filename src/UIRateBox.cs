using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rate prompt. Scene: uiStarBtnList (five buttons, one to five stars), uiLaterBtn.
/// </summary>
public class UIRateBox : UIDialog
{
    public const int RATE_NOTICE_OFF = 0;
    public const int RATE_NOTICE_1 = 1;

    public List<UIButton> uiStarBtnList;
    public UIButton uiLaterBtn;

    void Awake()
    {
        for (int i = 0; i < uiStarBtnList.Count; i++)
        {
            int stars = i + 1;
            EventDelegate.Add(uiStarBtnList[i].onClick, delegate() { OnRate(stars); });
        }
        EventDelegate.Add(uiLaterBtn.onClick, OnClose);
    }

    /// <summary>
    /// Any rating ends the notice, which unlocks the rate-locked card backs; five stars also
    /// opens the store.
    /// </summary>
    void OnRate(int stars)
    {
        GameSetting setting = Singleton<GameSetting>.Instance;
        setting.rateNotice = RATE_NOTICE_OFF;
        setting.Save();
        foreach (UIOption option in UIControl.uiControl.uiOption)
        {
            if (option.uiCardBack.IsShowing())
            {
                option.uiCardBack.RefreshCardBack();
            }
        }
        OnClose();
        string tip = stars == 5 ? UIConstantString.RATE_5_STAR_TIP : UIConstantString.RATE_3_STAR_TIP;
        GameControl.gameControl.ShowMessageBox(Utils.GetLocalizationValue(tip));
        Messenger.Broadcast(MessageDefine.ShowFinishRateMessage);
        if (stars == 5)
        {
            Singleton<ZJAndroid>.Instance.showRate();
        }
    }
}
