/*
 * One row of a language list: Create instantiates the prefab for the given orientation under a
 * parent, resets its transform, stores the language key and starts unselected.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UILanguageItem : MonoBehaviour {
	public UILabel uiCountry;
	public GameObject uiSelectedGo;

    public string countryName {
		get; private set;
	}
	
    /// <summary>
    /// Orientation.landscape selects the horizontal prefab; any other value uses the default one.
    /// </summary>
    public static UILanguageItem Create(Transform parent, string country, int orientation) {
        string objName = "Prefabs/UI_LanguageItem";
        if(orientation == Orientation.landscape) {
            objName = "Prefabs/UI_LanguageItem_Horizontal";
        }
		var go = Instantiate (Resources.Load (objName)) as GameObject;
		go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
		
		var item = go.GetComponent<UILanguageItem> ();
		item.SetLanguage (country);
		item.SetSelected (false);
		return item;
	}

	public void SetSelected(bool select) {		
		uiSelectedGo.SetActive (select);
	}

	public void SetLanguage(string country) {
		// countryName keeps the key as passed in, while the label shows the text
		// UIConstantString.GetCountyLanguage returns for it.
		countryName = country;
        uiCountry.text = UIConstantString.GetCountyLanguage(country);
	}
}
