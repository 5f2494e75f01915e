/*
 * Calendar day cell: Create instantiates it at a local position under a parent, Set fills in the
 * date and every marker, and later calls switch single markers. The two crown icons exclude each
 * other and hide the day number while shown. year, month and day keep the date last passed to Set,
 * which Equal compares against.
 */
using UnityEngine;
using System;

public class UIDate : MonoBehaviour {
    public bool clickable;
    public UILabel uiNumber;
    public GameObject uiIconCrown;
    public GameObject uiIconPlatinumCrown;
    public GameObject uiTodayIcon;
    public GameObject uiBefore;
    public GameObject uiNewTipGo;
    public int year;
    public int month;
    public int day;
    public Animation ani;


	public static UIDate Create(Transform parent, Vector3 position) {
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Date"));
        go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = position;
        return go.GetComponent<UIDate>();
    }

    public override string ToString() {
        return "[UIDate] year = " + year + ", month = " + month + ", day = " + day;
    }

    public bool IsShowCrown() {
        return uiIconCrown.activeSelf;
    }

    public bool IsShowPlatinumCrown() {
        return uiIconPlatinumCrown.activeSelf;
    }

    /// <summary>
    /// Clears the new-entry tip on every call, so ShowNewTip has to follow Set to stay visible.
    /// </summary>
    public void Set(int year, int month, int day, bool isCrown, bool isPlatinumCrown, bool isSelected, bool isBefore) {
        uiNumber.gameObject.SetActive(true);
        uiNumber.text = day.ToString();
		uiIconCrown.SetActive (isCrown);
        uiIconPlatinumCrown.SetActive(isPlatinumCrown);
		uiTodayIcon.SetActive (isSelected);
		uiBefore.SetActive (isBefore);
        uiNewTipGo.SetActive(false);

        this.day = day;
        this.year = year;
        this.month = month;
	}

    public void HideCrowns() {
        uiNumber.gameObject.SetActive(true);
        uiIconPlatinumCrown.SetActive(false);
        uiIconCrown.SetActive(false);
    }

    public void ShowCrown(bool isShow, bool playAni = false) {
        uiNumber.gameObject.SetActive(!isShow);
        uiIconPlatinumCrown.SetActive(false);
        // With playAni the number still follows isShow, but the crown icon is not activated here;
        // only the clip is played.
        if(playAni) {
            ani.Play("AM_DataGetCrown");
        }else {
            uiIconCrown.SetActive(isShow);
        }
    }

    public void ShowPlatinumCrown(bool isShow, bool playAni = false) {
        uiNumber.gameObject.SetActive(!isShow);
        uiIconCrown.SetActive(false);
        if(playAni) {
            ani.Play("AM_DataGetCrown2");
        }else {
            uiIconPlatinumCrown.SetActive(isShow);
        }
    }

    public void Show(bool show) {
		gameObject.SetActive (show);
	}

    public void SetClickable(bool clickable) {
        this.clickable = clickable;
    }

    public void SetSelected(bool selected) {
        uiTodayIcon.SetActive(selected);
    }

    public void ShowNewTip(bool show) {
        uiNewTipGo.SetActive(show);
    }

	public bool Equal(DateTime dt) {

        // An inactive cell never matches, even when its year, month and day equal the given ones.
        if(!gameObject.activeSelf) {
            return false;
        }

		if (year != dt.Year || month != dt.Month || day != dt.Day) {
			return false;
		}

		return true;
	}


}
