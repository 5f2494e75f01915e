using UnityEngine;

/// <summary>
/// The self-ad icon of the bottom bar. Scene: this object (clicked) with uiTexture, its picture.
/// </summary>
public class UIAdIconNewGame : MonoBehaviour
{
    public UITexture uiTexture;
    SelfAdIconData data;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetData(SelfAdIconData data)
    {
        this.data = data;
        StartCoroutine(Utils.SetTexture(uiTexture, data.iconUrl));
    }

    void OnClick()
    {
        if (data != null)
        {
            UIControl.uiControl.bottom.ShowSelfAdDialog(data);
        }
    }
}
