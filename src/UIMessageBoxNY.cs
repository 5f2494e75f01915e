/*
 * Two-button message box: Show sets the text, activates the box and plays the open clip, and
 * either button reports its choice to callback, then plays the close clip and deactivates after
 * 0.25 seconds.
 */
using UnityEngine;
using System.Collections;

public class UIMessageBoxNY : MonoBehaviour {
    public UIButton uiCancel;
    public UIButton uiConfirm;
    public new Animation animation;
    public Callback<bool> callback;
    public string aniOpenName;
    public string aniCloseName;

    public UILabel uiText;

	// Use this for initialization
	private void Start () {
        EventDelegate.Set(uiCancel.onClick, OnCancelBtn);
        EventDelegate.Set(uiConfirm.onClick, OnConfirmBtn);
	}

    private void OnCancelBtn() {
        if(callback != null) {
            callback(false);
        }
        StartCoroutine(Close());
    }

    private void OnConfirmBtn() {
        // The callback runs before the close starts, so the box is still active while it runs.
        if(callback != null) {
            callback(true);
        }
        StartCoroutine(Close());
    }

    private IEnumerator Close() {
        animation.Play(aniCloseName);
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }

    public void Show(bool show, string text, Callback<bool> cb) {
        // The callback is replaced on every call, hiding included, so Show(false, text, null)
        // drops the earlier one.
        callback = cb;
        if(show) {
            uiText.text = text;
            gameObject.SetActive(show);
            animation.Play(aniOpenName);
        }else {
            StartCoroutine(Close());
        }
    }
}
