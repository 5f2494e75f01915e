/*
 * Builds one item per known language when the dialog wakes and marks the current language each
 * time it shows. A click reads the language back from the clicked item's countryName, sets it in
 * Localization and the game setting, re-marks the items, then calls onPick.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Language picker. Scene: uiGrid (holds a UILanguageItem per known language, made here and
/// named after it), uiDoneBtn.
/// </summary>
public class UILanguage : UIDialog
{
    public UIGrid uiGrid;
    public UIButton uiDoneBtn;
    // Told of each pick (the options relabel themselves).
    public Callback onPick;
    List<UILanguageItem> items = new List<UILanguageItem>();

    void Awake()
    {
        foreach (string language in Localization.knownLanguages)
        {
            UILanguageItem item = UILanguageItem.Create(uiGrid.transform, language, UIControl.uiControl.currentOrientation);
            item.gameObject.name = language;
            // Assigned rather than added, so this handler replaces any earlier click handler on
            // the item.
            UIEventListener.Get(item.gameObject).onClick = OnItemClick;
            items.Add(item);
        }
        uiGrid.repositionNow = true;
        EventDelegate.Add(uiDoneBtn.onClick, OnClose);
    }

    protected override void OnShow()
    {
        Select(Localization.language);
    }

    void Select(string language)
    {
        foreach (UILanguageItem item in items)
        {
            // Only items whose countryName equals the language are selected; none are if nothing
            // matches.
            item.SetSelected(item.countryName == language);
        }
    }

    void OnItemClick(GameObject go)
    {
        string language = go.GetComponent<UILanguageItem>().countryName;
        Localization.language = language;
        Singleton<GameSetting>.Instance.SetLanguage(language);
        Select(language);
        if (onPick != null)
        {
            onPick();
        }
    }
}
