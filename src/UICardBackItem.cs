/*
 * A single card-back tile in the picker. It holds its sprite name and a lock state that shows the
 * rate or invite lock icon, along with a new badge.
 */
using UnityEngine;

public class UICardBackItem : MonoBehaviour {
	
	

	public UISprite		uiTexture;
	public GameObject	uiLockIconGo;
	public UISprite		uiLockIcon;
	public GameObject	uiNewIconGo;

	public string	textureName{
		get;
		private set;
	}

    public LOCK_TYPE lockType
    {
        get;
        private set;
    }

	public static UICardBackItem Create(Transform parent)
	{
		// Loads the tile prefab and resets its local position and scale under the new parent, so
		// the grid alone decides where it sits.
		GameObject go = Instantiate(Resources.Load("Prefabs/UI_CardBackItem")) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<UICardBackItem>();
	}

    public bool Locked()
    {
		return lockType != LOCK_TYPE.none;
    }

    public enum LOCK_TYPE
    {
        none,
        rate_lock,
        invite_lock,
    }

    /// <summary>
    /// Each lock type has its own icon sprite; none hides the icon.
    /// </summary>
    public void SetLock(LOCK_TYPE lockIt)
	{
        lockType=lockIt;
		switch(lockType)
		{
			case LOCK_TYPE.rate_lock:
				uiLockIconGo.SetActive(true);
				uiLockIcon.spriteName = "Card-Lock";
				break;
			case LOCK_TYPE.invite_lock:
				uiLockIconGo.SetActive(true);
				uiLockIcon.spriteName = "Card-Lock2";
				break;
			case LOCK_TYPE.none:
				uiLockIconGo.SetActive(false);
				break;
		}
	}

	public void SetTexture(string name)
	{
		textureName = name;
		uiTexture.spriteName = name;
	}

	public void SetNew(bool isNew)
	{
		uiNewIconGo.SetActive(isNew);
	}
}
