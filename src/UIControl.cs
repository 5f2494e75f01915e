/*
 * Switches the game's UI between a portrait layout and a landscape layout, each with its own
 * instance of every panel in the public lists. Init registers the device-orientation callback and
 * applies the stored preference. ChangeOrientation sets the screen and then rebuilds, while device
 * turns arrive through OnOrientationChange, which may rebuild through ChangeUILayout. A rebuild
 * sets the UIRoot reference size, records currentOrientation, moves any open panels to the other
 * layout's instances and then asks GameControl to lay out again. uiControl is assigned in Awake,
 * so it is null before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIControl : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this with the instance being woken, and other code reaches the UI
    /// through it.
    /// </summary>
    public static UIControl uiControl;
    public UIRoot uiRoot;

    /// <summary>
    /// Every per-layout list uses the same indexing: HideAndShowDialogs shows index 0 for portrait
    /// and index 1 for landscape.
    /// </summary>
    public List<UIBottom> uiBottom;
    public List<UIGameTipBox> uiGameTipBox;
    public List<UIOption> uiOption;
	public List<UIStatistics> uiStatistics;
    public List<UIDaily> uiDaily;
    public List<UIDaily3> ui7Day;
    public UIGameWin uiGameWin;
    public List<UISelfAd> uiSelfAd;
    public DeviceEvent deviceEvent;

    /// <summary>
    /// bottom uses this value as its index into uiBottom. Inside this class, only the two layout
    /// methods write it.
    /// </summary>
    public int currentOrientation { get; private set; }

    public UIBottom bottom
    {
        get
        {
            return uiBottom[currentOrientation];
        }
    }

    void Awake()
    {
        uiControl = this;
    }

    public void Init()
    {
        // Registers OnOrientationChange as the callback for device turns before the first layout
        // is applied.
        deviceEvent.Init(OnOrientationChange, false);
        // A stored setting of auto starts in portrait. ChangeOrientation ignores any value other than
        // landscape or portrait, so no layout gets applied for one.
        int orientation = GameSetting.Instance.orientation == Orientation.auto ? Orientation.portrait : GameSetting.Instance.orientation;
        ChangeOrientation(orientation);
    }

    void HideAndShow(UIBase[] uiBaseList, int from, int to)
    {
        // The showing state is read before the source is hidden. The target is shown only if the
        // source was open, and the source is hidden in either case.
        if (uiBaseList[from].IsShowing())
            uiBaseList[to].Show(true);
        uiBaseList[from].Show(false);
    }

    public bool OnEscapeKeyDown()
    {
        // An open win dialog takes the key first and is confirmed, and true tells the caller the
        // key was handled. Otherwise the current bottom bar decides the result.
        if (uiGameWin.IsShowing())
        {
            uiGameWin.OnConfrimBtn();
            return true;
        }
        return bottom.OnEscapeKeyDown();
    }

    // layout for oneHanded style
    public void ChangeHandedLayout()
    {
        // Reads the live screen orientation rather than currentOrientation, and any value that
        // does not map to portrait takes the landscape path. Only the bottom bar is laid out again
        // here; the dialogs are not moved.
        int Orient = Orientation.ScreentOrientationToMyOrientation(Screen.orientation);
        if (Orient == Orientation.portrait)
        {
            GameControl.gameControl.ChangePortraitLayout();
        }
        else
        {
            GameControl.gameControl.ChangeLandscapeLayout();
        }
        bottom.SetLayout();
    }

    void HideAndShowDialogs(int from, int to)
    {
        // The collapse state is read before the old bar is hidden, so the new bar opens with the
        // same collapsed or expanded menu. Unlike the other panels, the new bar is always shown.
        bool isCollapse = uiBottom[from].IsCollapse();

        uiBottom[from].Show(false);
        uiBottom[to].Show(true);
        uiBottom[to].CollapseMenu(isCollapse);
        Debug.Log("HideAndShowDialogs CollapseMenu = " + isCollapse);

        HideAndShow(uiGameTipBox.ToArray(), from, to);
        HideAndShow(uiOption.ToArray(), from, to);

        // The option sub-panels are moved one at a time: the old one is deactivated directly, and
        // the new one is shown with no callback.
        if (uiOption[from].uiCardBack.IsShowing())
        {
            uiOption[from].uiCardBack.gameObject.SetActive(false);
            uiOption[to].uiCardBack.Show(true, null);
        }
        if (uiOption[from].uiCardFront.IsShowing())
        {
            uiOption[from].uiCardFront.gameObject.SetActive(false);
            uiOption[to].uiCardFront.Show(true, null);
        }
        if (uiOption[from].uiBackdrop.IsShowing())
        {
            uiOption[from].uiBackdrop.gameObject.SetActive(false);
            uiOption[to].uiBackdrop.Show(true, null);
        }
        if (uiOption[from].uiLanguage.IsShowing())
        {
            uiOption[from].uiLanguage.gameObject.SetActive(false);
            uiOption[to].uiLanguage.Show(true, null);
        }
        // An open self-ad is closed rather than moved, so it does not appear in the new layout.
        if (uiSelfAd[from].IsShowing())
        {
            uiSelfAd[from].OnClose();
        }
        HideAndShow(uiStatistics.ToArray(), from, to);
        HideAndShow(uiDaily.ToArray(), from, to);
        HideAndShow(ui7Day.ToArray(), from, to);
    }

    void ChangePortraitLayout()
    {
        // The portrait reference size is 720 by 1280 and scaling fits the height. The landscape
        // layout swaps both.
        uiRoot.manualWidth = 720;
        uiRoot.manualHeight = 1280;
        uiRoot.fitWidth = false;
        uiRoot.fitHeight = true;

        // currentOrientation changes before the panels move and before GameControl lays out again,
        // so any read of bottom from this point returns the new layout's bar.
        currentOrientation = Orientation.portrait;
        // Moves open panels from the landscape instances (index 1) to the portrait ones (index 0).
        HideAndShowDialogs(1, 0);

        GameControl.gameControl.ChangePortraitLayout();
        GameControl.gameControl.SetLayout();
    }

    void ChangeLandscapeLayout()
    {
        uiRoot.manualWidth = 1280;
        uiRoot.manualHeight = 720;
        uiRoot.fitWidth = true;
        uiRoot.fitHeight = false;

        currentOrientation = Orientation.landscape;
        // The reverse move, from the portrait instances (index 0) to the landscape ones (index 1).
        HideAndShowDialogs(0, 1);

        GameControl.gameControl.ChangeLandscapeLayout();
        GameControl.gameControl.SetLayout();
    }
    /// <summary>
    /// Rebuilds the UI without touching Screen.orientation. Values other than landscape or portrait
    /// do nothing.
    /// </summary>
    void ChangeUILayout(int myOrientation)
    {
        if (myOrientation == Orientation.landscape)
        {
            ChangeLandscapeLayout();
            return;
        }
        if (myOrientation == Orientation.portrait)
        {
            ChangePortraitLayout();
            return;
        }
    }

    public void ChangeOrientation(int myOrientation)
    {
        Debug.Log("ChangeOrientation to myOrientation = " + myOrientation);
        switch (myOrientation)
        {
            // The screen orientation is set before the UI is rebuilt, and landscape always means
            // LandscapeRight. Any value other than landscape or portrait is only logged.
            case Orientation.landscape:
                Screen.orientation = ScreenOrientation.LandscapeRight;
                ChangeLandscapeLayout();
                break;
            case Orientation.portrait:
                Screen.orientation = ScreenOrientation.Portrait;
                ChangePortraitLayout();
                break;
        }
    }

    public void SetLockOrientation(bool lockit)
    {
        deviceEvent.SetLocked(lockit);
    }

    /// <summary>
    /// Ignored during auto play. In auto mode, a turn to the other layout rebuilds the UI, and a
    /// turn within the same layout only flips the screen. With a fixed preference, only turns
    /// within the current layout are followed.
    /// </summary>
    void OnOrientationChange(DeviceOrientation deviceOrient)
    {
        if (GameControl.gameControl.autoPlaying) return;

        int prefOrient = GameSetting.Instance.orientation;
        ScreenOrientation newOrient = Orientation.DeviceOrientationToScreenOrientation(deviceOrient);

        if (prefOrient == Orientation.auto)
        {
            if (newOrient != Screen.orientation)
            {
                if (!Orientation.IsSameLayout(Screen.orientation, newOrient))
                {
                    Screen.orientation = newOrient;
                    // Screen.orientation is set before ChangeUILayout, which does not set it
                    // again.
                    ChangeUILayout(Orientation.ScreentOrientationToMyOrientation(newOrient));
                }
                else
                {
                    Screen.orientation = newOrient;
                }
            }
        }
        else
        {
            if (Orientation.IsSameLayout(Screen.orientation, newOrient))
            {
                Screen.orientation = newOrient;
            }
        }
    }
}    
