/*
 * Dialog that pages through a list of page objects with previous and next buttons, wrapping at
 * both ends, and closes through the base dialog's close on confirm; pageIndex is the state both
 * buttons change and ShowPage renders.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIDailyInfo : UIDialog {
    public List<GameObject> uiPageList;
    public UIButton uiPagePrevBtn;
    public UIButton uiPageNextBtn;
    public UIButton uiConfirmBtn;
    protected int pageIndex;

 	// Use this for initialization
	private void Awake() {
        closeAniName = "AM_UI_TipBox_Close2";

        EventDelegate.Add(uiPagePrevBtn.onClick, OnPagePrevBtn);
        EventDelegate.Add(uiPageNextBtn.onClick, OnPageNextBtn);
        EventDelegate.Add(uiConfirmBtn.onClick, OnConfirmBtn);
        pageIndex = 0;
    }

    private void OnPagePrevBtn() {
        pageIndex --;
        // Wraps below zero to the last page: with three pages, stepping back from 0 gives 2.
        if(pageIndex < 0) {
            pageIndex = uiPageList.Count - 1;
        }
        ShowPage();
    }

    private void OnPageNextBtn() {
        pageIndex ++;
        // Wraps past the last page to the first: with three pages, 2 steps to 3, which equals
        // Count, so it becomes 0.
        if(pageIndex == uiPageList.Count) {
            pageIndex = 0;
        }
        ShowPage();
    }

    private void OnConfirmBtn() {
        OnClose();
    }

    private void ShowPage() {
        for(int i = 0; i < uiPageList.Count; i ++) {
            if(i == pageIndex) {
                uiPageList[i].SetActive(true);
            }else {
                uiPageList[i].SetActive(false);
            }
        }
    }
}
