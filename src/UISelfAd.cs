using UnityEngine;

/// <summary>
/// The self-ad picture. Scene: uiTexture (the picture, clicked to open the ad), uiCloseBtn.
/// </summary>
public class UISelfAd : UIDialog
{
    public UITexture uiTexture;
    public UIButton uiCloseBtn;
    SelfAdUnit ad;

    void Awake()
    {
        UIEventListener.Get(uiTexture.gameObject).onClick = OnPictureClick;
        EventDelegate.Add(uiCloseBtn.onClick, OnEscapeKeyDown);
    }

    public void Show(Callback onClose)
    {
        Show(true, onClose);
    }

    public void SetAd(SelfAdUnit ad)
    {
        this.ad = ad;
        StartCoroutine(Utils.SetTexture(uiTexture, ad.texutre));
    }

    void OnPictureClick(GameObject go)
    {
        Application.OpenURL(ad.url);
    }

    /// <summary>
    /// Closing asks the bottom bar for another random icon.
    /// </summary>
    public override void OnEscapeKeyDown()
    {
        OnClose();
        Messenger.Broadcast(MessageDefine.SelfAdIconRefresh);
    }
}
