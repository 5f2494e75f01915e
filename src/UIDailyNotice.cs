/*
 * Notice dialog asking whether to play: Later and Close both start the close and then report false
 * to nyCallback, Play starts it and reports true, and a null callback is skipped.
 */
using UnityEngine;

public class UIDailyNotice : UIDialog {
    public UIButton uiLaterBtn;
    public UIButton uiPlayBtn;
    public UIButton uiCloseBtn;
    public Callback<bool> nyCallback;

    private void Start() {
        closeAniName = "AM_TipBox_CL";
        EventDelegate.Add(uiLaterBtn.onClick, OnLaterBtn);
        EventDelegate.Add(uiCloseBtn.onClick, OnLaterBtn);
        EventDelegate.Add(uiPlayBtn.onClick, OnPlayBtn);
    }

    private void OnLaterBtn() {
        OnClose();
        if(nyCallback != null) {
            nyCallback(false);
        }
    }

    private void OnPlayBtn() {
        OnClose();
        if(nyCallback != null) {
            nyCallback(true);
        }
    }
}
