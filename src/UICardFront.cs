/*
 * Lets the player choose between two card-front styles. Index 0 is the left option and index 1 the
 * right. The choice is saved at once through GameSetting, and the Done button applies it to the
 * game.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICardFront : UIDialog 
{
	public List<GameObject> uiCardFrontList;
	public GameObject 		uiSelect;
	public UIButton			uiDoneBtn;
	void Awake()
	{
		UIEventListener.Get(uiCardFrontList[0]).onClick = OnLeftCardFrontClick;
		UIEventListener.Get(uiCardFrontList[1]).onClick = OnRightCardFrontClick;
		EventDelegate.Add(uiDoneBtn.onClick, OnCloseBtn);
	}
	
	protected override void OnShow()
	{
		int style = Singleton<GameSetting>.Instance.style;
		// GameSetting's style value is used as an index, so it must be 0 or 1 to match the two
		// list entries.
		uiSelect.transform.localPosition = uiCardFrontList[style].transform.localPosition;
	}

	void OnLeftCardFrontClick(GameObject go)
	{
		uiSelect.transform.localPosition = uiCardFrontList[0].transform.localPosition;
		Singleton<GameSetting>.Instance.SetCardFront(0);
	}
	void OnRightCardFrontClick(GameObject go)
	{
		uiSelect.transform.localPosition = uiCardFrontList[1].transform.localPosition;
		Singleton<GameSetting>.Instance.SetCardFront(1);
	}

	/// <summary>
	/// The game redraws the fronts only when the dialog closes, not on each click.
	/// </summary>
	void OnCloseBtn()
	{
		GameControl.gameControl.ChangeCardFront();
		OnClose();
	}
}
