/*
 * Builds the card-back picker. Awake makes one UICardBackItem per atlas sprite named
 * Card-Back-BG-NN, counting up from 01 until the first missing sprite. Each item object is then
 * renamed with its rank in sortedCardBack. OnShow sets each item's rate or invite lock and its new
 * badge from GameSetting and DataInvite, then moves the selection marker onto the saved card back
 * one frame later. Clicking an unlocked item saves it through GameSetting, and the Done button
 * applies it to the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICardBack : UIDialog 
{
	public List<UICardBackItem>	itemList = new List<UICardBackItem>();
	
	public UIScrollView	uiScrollView;
	public UITable		uiGrid;
	protected			UICardBackItem	currentSelected;
	public UIButton		uiDoneBtn;

	public GameObject	uiSelect;
	public GameObject	uiSelectParent;
	public UIAtlas		uiCardBackAtlas;
	
	/// <summary>
	/// Card backs shown rate-locked while the rate notice is still on.
	/// </summary>
	public List<string> lockCardBack;
	/// <summary>
	/// Display order for the grid; card backs not listed are placed after these.
	/// </summary>
	public List<string> sortedCardBack;
	public List<string> inviteCardBack;

	void Awake()
	{
		sortedCardBack = new List<string> { 
			"Card-Back-BG-01", "Card-Back-BG-02", "Card-Back-BG-03", "Card-Back-BG-04","Card-Back-BG-27","Card-Back-BG-28","Card-Back-BG-29","Card-Back-BG-30",
			"Card-Back-BG-05", "Card-Back-BG-06", "Card-Back-BG-07", "Card-Back-BG-08","Card-Back-BG-09", "Card-Back-BG-26"
		};
		lockCardBack = new List<string>{ "Card-Back-BG-03", "Card-Back-BG-04","Card-Back-BG-05", "Card-Back-BG-06", "Card-Back-BG-07", "Card-Back-BG-08","Card-Back-BG-09" };
		inviteCardBack = new List<string>{ "Card-Back-BG-26" };
	
		// Counting stops at the first number with no sprite, so a gap in the atlas numbering hides
		// every later card back.
		int index = 1;
		uiSelect.SetActive(false);
		Transform parent = uiGrid.transform;
		while (true)
		{
			string texName = string.Format("Card-Back-BG-{0:D2}", index);
			if (uiCardBackAtlas.GetSprite(texName) == null)
			{
				break;
			}
			UICardBackItem item = UICardBackItem.Create(parent);
			item.SetTexture(texName);
			item.SetLock(UICardBackItem.LOCK_TYPE.none);
			UIEventListener.Get(item.gameObject).onClick = OnItemClick;
			itemList.Add(item);
			index++;
		}
		//now we have sortedCardBack and itemList, resort itemList
		int invalidCount = sortedCardBack.Count;
		for (int i = 0; i < itemList.Count; i++)
		{
			var item = itemList[i];
			int pos = sortedCardBack.FindIndex(obj => obj == item.textureName);
			if (pos == -1)
			{
				pos = invalidCount;
				invalidCount++;
			}
			item.gameObject.name = string.Format("{0:D2}", pos);
		}
		EventDelegate.Add(uiDoneBtn.onClick,  OnCloseBtn);
	}

	void Start()
	{
		this.uiGrid.repositionNow = true;
		this.uiScrollView.ResetPosition();
	}

	bool IsInInviteLockList(string textName)
	{
		foreach (var name in inviteCardBack)
		{
			if (name == textName)
			{
				return true;
			}
		}
		return false;
	}

	bool IsInLockList(string textName)
	{
		foreach (var name in lockCardBack)
		{
			if (name == textName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The new badge is tied to the lock group: lock-list items follow newCardbackNotice and invite
	/// items follow newInviteCardbackNotice.
	/// </summary>
	bool IsShowNew(string textName)
	{
		if (IsInLockList(textName))
		{
			return Singleton<GameSetting>.Instance.newCardbackNotice == 1;
		}
		else if(IsInInviteLockList(textName))
		{
			return Singleton<GameSetting>.Instance.newInviteCardbackNotice == 1;
		}
		return false;
	}

	public void RefreshCardBack()
	{
		OnShow();
	}

	protected override void OnShow()
	{
		bool canShowRate = Singleton<GameSetting>.Instance.rateNotice != 0;
		bool canShowInviteLock = Singleton<DataInvite>.Instance.NeedShowInviteLock();
		foreach (var item in itemList)
		{
			// A rate lock takes precedence over an invite lock, and locked items never show the
			// new badge.
			if (canShowRate && IsInLockList(item.textureName))
			{
				item.SetLock(UICardBackItem.LOCK_TYPE.rate_lock);
				item.SetNew(false);
			}else if (canShowInviteLock && IsInInviteLockList(item.textureName))
			{
				item.SetLock(UICardBackItem.LOCK_TYPE.invite_lock);
				item.SetNew(false);
			}
			else
			{
				item.SetLock(UICardBackItem.LOCK_TYPE.none);	
				item.SetNew(IsShowNew(item.textureName));
			}
			
		}
        StartCoroutine(DoSetSelectedItem());
    }

    private IEnumerator DoSetSelectedItem()
    {
        // Waits one frame so that item positions from the grid's repositioning are in place before
        // they are copied.
        yield return null;
		// Aligns the marker's parent with the grid, so item local positions can be used directly
		// for the marker.
		uiSelectParent.transform.localPosition = this.uiGrid.transform.localPosition;
        var cardback = Singleton<GameSetting>.Instance.cardback;
        foreach (var item in this.itemList)
        {
            // If no item matches the saved card back, the marker keeps its last state.
            if (cardback == item.textureName)
                SetSelect(item);
        }
    }

	private void OnCloseBtn()
	{
		GameControl.gameControl.ChangeCardBack();
		OnClose();
	}

	void SetSelect(UICardBackItem item)
	{
		uiSelect.SetActive(true);
		currentSelected = item;
		uiSelect.transform.localPosition = item.transform.localPosition;
	}

	void OnItemClick(GameObject go)
	{
		var item = go.GetComponent<UICardBackItem>();
        // A locked item opens the matching unlock prompt, rate or invite, and is not selected.
        if (item.Locked())
        {
			if (item.lockType == UICardBackItem.LOCK_TYPE.rate_lock)
			{
				GameControl.gameControl.ShowRate2Unlock();
			}else if (item.lockType == UICardBackItem.LOCK_TYPE.invite_lock)
			{
				GameControl.gameControl.ShowInvite2Unlock(true);
			}
		}
        else
		{
			// Clicking the item that is already selected does nothing. A new choice clears the
			// new-notice flag of its group and saves the choice.
			if (currentSelected == null || currentSelected.textureName != item.textureName)
			{
                SetSelect(item);
				if (Singleton<GameSetting>.Instance.newCardbackNotice == 1
					&& IsInLockList(item.textureName))
				{
					Singleton<GameSetting>.Instance.newCardbackNotice = 0;
				}
				if (Singleton<GameSetting>.Instance.newInviteCardbackNotice == 1
					&& IsInInviteLockList(item.textureName))
				{
					Singleton<GameSetting>.Instance.newInviteCardbackNotice = 0;
				}
				Singleton<GameSetting>.Instance.SetCardback(item.textureName);
			}
		}
	}
}
