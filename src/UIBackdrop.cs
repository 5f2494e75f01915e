/*
 * Builds the backdrop picker once in Awake: uiGrid gets one UISprite child per name in
 * DataBackdrop.backdrops. Each GameObject is named after its backdrop, and that name is the only
 * link between an item, its sprite and the setting. Every showing moves the uiSelect mark onto the
 * saved backdrop. A click marks the item, stores it in GameSetting and tells GameControl to change
 * the backdrop.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Backdrop picker. Scene: uiGrid (holds one sprite per backdrop, made here and named after it),
/// uiSelect (the mark, moved onto the current one), uiDoneBtn.
/// </summary>
public class UIBackdrop : UIDialog
{
    public UIGrid uiGrid;
    public GameObject uiSelect;
    public UIButton uiDoneBtn;
    List<GameObject> items = new List<GameObject>();

    void Awake()
    {
        foreach (string backdrop in Singleton<DataBackdrop>.Instance.backdrops)
        {
            GameObject go = new GameObject(backdrop);
            go.transform.parent = uiGrid.transform;
            go.transform.localScale = Vector3.one;
            go.AddComponent<UISprite>().spriteName = backdrop;
            UIEventListener.Get(go).onClick = OnItemClick;
            items.Add(go);
        }
        // The grid lays out the new children on its next update, not at once.
        uiGrid.repositionNow = true;
        EventDelegate.Add(uiDoneBtn.onClick, OnClose);
    }

    protected override void OnShow()
    {
        Select(Singleton<GameSetting>.Instance.backdrop);
    }

    void Select(string backdrop)
    {
        foreach (GameObject go in items)
        {
            // When no item has the given name, the mark stays where it was.
            if (go.name == backdrop)
            {
                uiSelect.transform.parent = go.transform;
                uiSelect.transform.localPosition = Vector3.zero;
            }
        }
    }

    void OnItemClick(GameObject go)
    {
        Select(go.name);
        Singleton<GameSetting>.Instance.SetBackdrop(go.name);
        GameControl.gameControl.ChangeBackdrop();
    }
}
