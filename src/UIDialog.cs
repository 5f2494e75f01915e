using UnityEngine;
using System.Collections;

/// <summary>
/// Base for dialogs that play a close animation, deactivate, then run closeCallback.
/// </summary>
public class UIDialog : UIBase {
    public Animation ani;
    public Callback closeCallback;
    protected string closeAniName = "AM_BoxClose";
    protected float closeWait = 0.5f;
    bool closing;

    /// <summary>
    /// Does nothing when already hidden or closing, so a second close neither replays the sound
    /// nor restarts the coroutine.
    /// </summary>
    public void OnClose() {
        if(!gameObject.activeSelf || closing) {
            return;
        }

        closing = true;
        Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_out-wav");
		StartCoroutine (DoClose ());
	}

    /// <summary>
    /// The callback is stored only when showing; hiding keeps the callback given at show time.
    /// </summary>
    public void Show(bool show, Callback callback = null) {
        if(show) {
            closeCallback = callback;
            gameObject.SetActive(true);
            OnShow();
            Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_in-wav");
        }else {
            OnClose();
        }
    }

    public virtual void OnEscapeKeyDown() {
        OnClose();
    }

    // Hiding ends the close, also when the dialog is hidden while its close animation plays.
    void OnDisable() {
        closing = false;
    }

    /// <summary>
    /// Without an Animation the dialog hides at once with no wait; otherwise it waits closeWait
    /// seconds, 0.5 by default.
    /// </summary>
    private IEnumerator DoClose() {
        if(ani != null) {
            ani.Play(closeAniName);
            yield return new WaitForSeconds(closeWait);
        }
        // Deactivates before the callback, so the callback sees the dialog already hidden.
        gameObject.SetActive(false);

        if(closeCallback != null) {
            closeCallback();
        }
    }
}
