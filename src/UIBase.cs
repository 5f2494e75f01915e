using UnityEngine;

/// <summary>
/// Base of the screens and dialogs: a dialog is showing while its object is active.
/// </summary>
public class UIBase : MonoBehaviour
{
    public void Show(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            OnShow();
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    protected virtual void OnShow()
    {
    }
}
