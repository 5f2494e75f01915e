/*
 * Highlight frame for hints: sized and placed by the caller, it can shine with an alpha tween and
 * hides itself once Utils.GetUnixTime has advanced by 8 or more since shining started.
 */
using UnityEngine;

public class UIHint : MonoBehaviour {
    public TweenAlpha uiTweenAlpha;
    public UISprite uiHintSprite;
    public bool show {
        get; private set;
    }

    public bool playAni;

    private int shiningTime;

    private void Awake() {
        playAni = false;
        show = false;
    }

    private void Update() {
        if(show && playAni) {
            if(Utils.GetUnixTime() - shiningTime >= 8) {
                Show(false);
            }
        }
    }

    public void SetSize(int width, int height) {
        // Pads by 20 on each axis: 100 by 140 becomes 120 by 160.
        uiHintSprite.width = width + 20;
        uiHintSprite.height = height + 20;
    }

    public void SetPosition(Vector3 pos) {
        transform.localPosition = pos;
    }

    public void Show(bool s) {
        gameObject.SetActive(s);
        show = s;
        // Show always stops shining, so PlayShiningAni(true) has to come after Show(true).
        PlayShiningAni(false);
    }

    public void PlayShiningAni(bool playAni) {
        this.playAni = playAni;
        uiTweenAlpha.enabled = playAni;
        if(playAni) {
            shiningTime = Utils.GetUnixTime();
        }else {
            shiningTime = 0;
        }
    }

    public bool IsShowing() {
        return gameObject.activeSelf;
    }
}
