/*
 * Loads a remote JSON configuration for house ads and picks an icon, then a picture and a link, by
 * weighted random draw. Start runs FetchConfig once. It reads the show flag, builds a
 * SelfAdIconData from each icon string, and builds a portrait and a landscape SelfAdUnitData from
 * each app entry. Each of these starts caching its images through AssetDownloader right away.
 * Callers check IsShowAd, take an icon from GetRandomIcon, then pass it to GetAvaiableAd for the
 * chosen orientation, which returns a SelfAdUnit with a local texture path and a click URL. Units
 * whose package is already installed never count as loaded, so they are never chosen.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// conf_url + {packageName}.conf is json
/// </summary>
public class SelfAdDefine
{
    public const string conf_url = "http://ads.example/remote_config/conf/";

    public const string icon_url = "http://ads.example/remote_config/icon/";

    public const string pic_url = "http://ads.example/remote_config/pic/";
}

/// <summary>
/// Result of one selection: the chosen picture's name, the click URL with a referrer added, and in
/// texutre the local file path of the picture.
/// </summary>
public class SelfAdUnit
{
    public string assetName;
    public string url;
    public string texutre;
}

public class SelfAd : Singleton<SelfAd> {

    /// <summary>
    /// Stays false until a configuration arrives whose show value is exactly the string "true".
    /// </summary>
    bool showAd;

    List<SelfAdIconData> selfAdIconList = new List<SelfAdIconData>();
    List<SelfAdUnitData> portraitSelfAdUnitList = new List<SelfAdUnitData>();
    List<SelfAdUnitData> landscapeSelfAdUnitList = new List<SelfAdUnitData>();    
	// Use this for initialization
	void Start () {
        showAd = false;
        StartCoroutine(FetchConfig());
    }

    IEnumerator FetchConfig()
    {
        // Adds the current Unix time as a query value, so each request has a different URL.
        string url = SelfAdDefine.conf_url + Application.bundleIdentifier + ".conf?r=" + Utils.GetUnixTime();
        Debug.Log("FetchConfig url = " + url);

        WWW www = new WWW(url);
        // Polls every 0.1 seconds until the request finishes. On an error or an empty body, every
        // list stays as it was and showAd stays false.
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
        {
            Debug.Log("www.text = " + www.text);

            JsonSelfAd jsonObject = JsonConvert.DeserializeObject<JsonSelfAd>(www.text);
            if (jsonObject != null)
            {
                showAd = jsonObject.show == "true";

                selfAdIconList.Clear();
                foreach (string iconStr in jsonObject.icon)
                {
                    // Each icon string is "name[,priority[,bundleId]]". For example, "a.png,3"
                    // gives priority 3 and no bundle id, and a bare name gets priority 1. A
                    // priority that is not an integer makes int.Parse throw, which ends the
                    // coroutine.
                    string[] iconKV = iconStr.Split(',');
                    string dataIcon = iconKV[0];
                    int dataPriority = iconKV.Length > 1 ? int.Parse(iconKV[1]) : 1;
                    string bundleId = iconKV.Length > 2 ? iconKV[2] : string.Empty;

                    Debug.Log("FetchConfig jsonObject dataIcon = " + dataIcon + ", dataPriority = " + dataPriority);
                    var selfAdIcon = new SelfAdIconData(dataIcon, dataPriority, bundleId);
                    selfAdIcon.FetchPicture();
                    selfAdIconList.Add(selfAdIcon);            
                }

                // Each app entry gives two units with the same url, priority and id, one per
                // orientation, so the two lists line up entry for entry.
                foreach (JsonSelfAdJsonApp japp in jsonObject.app)
                {
                    Debug.Log("FetchConfig JsonSelfAdJsonApp japp.portrait_pic.Count = " + japp.portrait_pic.Count + ", japp.url = " + japp.url + ", japp.priority = " + japp.priority + ", japp.id = " + japp.id);
                    var adUnitPortrait = new SelfAdUnitData(japp.portrait_pic, japp.url, japp.priority, japp.id);
                    portraitSelfAdUnitList.Add(adUnitPortrait);


                    var adUnitLandscape = new SelfAdUnitData(japp.lanscape_pic, japp.url, japp.priority, japp.id);
                    landscapeSelfAdUnitList.Add(adUnitLandscape);
                }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// True only when the flag is on and at least one icon, one portrait unit and one landscape
    /// unit are loaded. If any one of these lists has nothing loaded, the result is false.
    /// </summary>
    public bool IsShowAd()
    {
        if (showAd)
        {
            bool iconReady = false;
            foreach (SelfAdIconData data in selfAdIconList)
            {
                if (data.isLoaded)
                {
                    iconReady = true;
                    break;
                }
            }

            bool portraitReady = false;
            foreach (SelfAdUnitData data in portraitSelfAdUnitList)
            {
                if (data.IsLoaded())
                {
                    portraitReady = true;
                    break;
                }
            }

            bool landscapeReady = false;
            foreach (SelfAdUnitData data in landscapeSelfAdUnitList)
            {
                if (data.IsLoaded())
                {
                    landscapeReady = true;
                    break;
                }
            }

            Debug.Log("SelfAd IsShowAd iconReady = " + iconReady + ", portraitReady = " + (portraitReady) + ", landscapeReady = " + (landscapeReady));
            return iconReady && portraitReady && landscapeReady;
        }
        return false;
    }

    public SelfAdIconData GetRandomIcon()
    {
        SelfAdIconData target = null;

        // Each eligible icon gets a key equal to the running sum of priorities, so its share of
        // the range [0, total) equals its priority. An icon tied to a bundle id is eligible only
        // when a loaded unit for that id exists in both orientations, so GetAvaiableAd can serve
        // it either way.
        List<KeyValuePair<int, SelfAdIconData>> list = new List<KeyValuePair<int, SelfAdIconData>>();
        int total = 0;
        foreach (var data in selfAdIconList)
        {
            Debug.Log("SelfAd GetRandomIcon item.IsLoaded() = " + data.IsLoaded() + ", total = " + total);
            if (data.IsLoaded())
            {
                if (string.IsNullOrEmpty(data.id))
                {
                    total += data.priority;
                    list.Add(new KeyValuePair<int, SelfAdIconData>(total, data));
                }
                else
                {
                    var portraitUnit = GetAdUnitByBundleId(data.id, portraitSelfAdUnitList);
                    var landscapeUnit = GetAdUnitByBundleId(data.id, landscapeSelfAdUnitList);
                    if (portraitUnit != null && landscapeUnit != null)
                    {
                        total += data.priority;
                        list.Add(new KeyValuePair<int, SelfAdIconData>(total, data));
                    }
                }
            }
        }

        // After reversing, keys run from highest to lowest, and the walk keeps the last key that
        // is still above the draw. Example: priorities 1, 3 and 2 give keys 1, 4 and 6. A draw of
        // 3 passes 6 and 4 and stops at 1, so the icon with key 4 wins, as it does for draws 1 to
        // 3.
        list.Reverse();

        if (list.Count > 0)
        {
            // Range with integer bounds excludes total, so the draw lies from 0 to total − 1.
            int random = UnityEngine.Random.Range(0, total);

            foreach (var item in list)
            {
                if (item.Key > random)
                {
                    target = item.Value;
                }
                else
                {
                    break;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Returns the first loaded unit whose id matches, or null.
    /// </summary>
    SelfAdUnitData GetAdUnitByBundleId(string bundleId, List<SelfAdUnitData> selfAdUnitList)
    {
        SelfAdUnitData selfAdUnitData = null;
        foreach (var unitData in selfAdUnitList)
        {
            if (unitData.IsLoaded() && unitData.id == bundleId)
            {
                selfAdUnitData = unitData;
                return selfAdUnitData;
            }
        }

        return selfAdUnitData;
    }

    /// <summary>
    /// An icon without a bundle id gets any unit by weighted draw, and an icon with an id gets that
    /// app's unit. Null comes back when no unit is found or the unit has no loaded picture.
    /// </summary>
    public SelfAdUnit GetAvaiableAd(SelfAdIconData iconData, bool portrait)
    {
        SelfAdUnitData selfAdUnitData = null;

        if (portrait)
        {
            if (string.IsNullOrEmpty(iconData.id))
            {
                selfAdUnitData = GetRandomAdUnit(portraitSelfAdUnitList);
            }
            else
            {
                selfAdUnitData = GetAdUnitByBundleId(iconData.id, portraitSelfAdUnitList);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(iconData.id))
            {
                selfAdUnitData = GetRandomAdUnit(landscapeSelfAdUnitList);
            }
            else
            {
                selfAdUnitData = GetAdUnitByBundleId(iconData.id, landscapeSelfAdUnitList);
            }
        }

        return ((selfAdUnitData != null) ? selfAdUnitData.GetAdAsset(iconData) : null);
    }

    /// <summary>
    /// Same weighted draw as GetRandomIcon, but over loaded units only; returns null when none is
    /// loaded.
    /// </summary>
    SelfAdUnitData GetRandomAdUnit(List<SelfAdUnitData> selfAdUnitList)
    {
        SelfAdUnitData target = null;

        List<KeyValuePair<int, SelfAdUnitData>> list = new List<KeyValuePair<int, SelfAdUnitData>>();
        int total = 0;
        foreach (var data in selfAdUnitList)
        {
            Debug.Log("SelfAd GetRandomAdUnit SelfAdUnitData.IsLoaded() = " + data.IsLoaded() + ", total = " + total);
            if (data.IsLoaded())
            {

                total += data.priority;
                list.Add(new KeyValuePair<int, SelfAdUnitData>(total, data));
            }
        }

        list.Reverse();

        if (list.Count > 0)
        {
            int random = UnityEngine.Random.Range(0, total);

            foreach (var item in list)
            {
                if (item.Key > random)
                {
                    target = item.Value;
                }
                else
                {
                    break;
                }
            }
        }

        return target;
    }

    public class JsonSelfAdJsonApp
    {
        public List<string> portrait_pic;
        public List<string> lanscape_pic;
        public string url;
        public int priority;
        public string id;
    }

    public class JsonSelfAd
    {
        public string show;
        public List<string> icon;
        public List<JsonSelfAdJsonApp> app;
    }
}

/// <summary>
/// SelfAd icon data
/// </summary>
public class SelfAdIconData
{
    public string icon;
    public string iconUrl;
    public int priority;
    public string id;
    /// <summary>
    /// FetchPicture sets this once a local copy exists. IsShowAd reads it directly, and
    /// GetRandomIcon reads it through IsLoaded.
    /// </summary>
    public bool isLoaded;

    public SelfAdIconData(string icon, int priority, string id)
    {
        this.icon = icon;
        this.priority = priority;
        this.iconUrl = SelfAdDefine.icon_url + this.icon;
        this.id = id;

        isLoaded = false;
    }

    /// <summary>
    /// Uses the cached file when its path is known and the file exists, and downloads it otherwise.
    /// In both cases iconUrl is then overwritten with the local path. Until the download callback
    /// runs, the icon counts as not loaded.
    /// </summary>
    public void FetchPicture()
    {
        string cachedPath = Singleton<AssetDownloader>.Instance.GetCachedAssetFilePath(iconUrl);
        if (string.IsNullOrEmpty(cachedPath) || !Utils.isFileExists(cachedPath))
        {

            Singleton<AssetDownloader>.Instance.StartDownload(iconUrl, delegate (string localSavePath) {
                Debug.Log("FetchPicture _picture = " + iconUrl + ", localSavePath = " + localSavePath);

                iconUrl = localSavePath;
                isLoaded = true;

            });
        }
        else
        {
            iconUrl = Singleton<AssetDownloader>.Instance.GetCachedAssetFilePath(iconUrl);
            Debug.Log("SelfAdIconData FetchPicture cached path = " + iconUrl);
            isLoaded = true;
        }
    }

    public bool IsLoaded()
    {
        return isLoaded;
    }
}

public class SelfAdUnitAsset
{
    public string assetName;
    public string assetUrl;
    public int priority;

    public SelfAdUnitAsset()
    {
        isLoaded = false;
    }

    /// <summary>
    /// Has a private setter, so only FetchPicture marks the picture as loaded.
    /// </summary>
    public bool isLoaded { get; private set; }

    /// <summary>
    /// Same cache-or-download steps as SelfAdIconData.FetchPicture. Afterwards assetUrl holds a
    /// local file path, which GetAdAsset hands out as the texture.
    /// </summary>
    public void FetchPicture()
    {
        string cachedPath = Singleton<AssetDownloader>.Instance.GetCachedAssetFilePath(assetUrl);
        if (string.IsNullOrEmpty(cachedPath) || !Utils.isFileExists(cachedPath))
        {
            Singleton<AssetDownloader>.Instance.StartDownload(assetUrl, delegate (string localSavePath) {
                Debug.Log("FetchPicture _picture = " + this.assetUrl + ", localSavePath = " + localSavePath);

                assetUrl = localSavePath;
                isLoaded = true;
            });
        }
        else
        {
            assetUrl = Singleton<AssetDownloader>.Instance.GetCachedAssetFilePath(assetUrl);
            Debug.Log("SelfAdUnitAsset FetchPicture cached path = " + assetUrl);
            isLoaded = true;
        }
    }
}

class SelfAdUnitData
{
    public string url;
    public int priority;
    public string id;
    /// <summary>
    /// Checked once when the unit is built, so an app installed later is not noticed by this unit.
    /// </summary>
    public bool packageInstalled;
    public List<SelfAdUnitAsset> assets = new List<SelfAdUnitAsset>();

    public SelfAdUnitData(List<string> picList, string url, int priority, string id)
    {
        this.url = url;
        this.priority = priority;
        this.id = id;

        packageInstalled = Utils.IsPackageInstalled(id);

        // Each picture string is "name[,priority]", with priority 1 by default, and every picture
        // starts its fetch right here.
        foreach (string picStr in picList)
        {
            string[] kv = picStr.Split(',');
            string p = kv[0];
            int pri = kv.Length > 1 ? int.Parse(kv[1]) : 1;

            var asset = new SelfAdUnitAsset();
            asset.assetName = p;
            asset.assetUrl = SelfAdDefine.pic_url + p;
            asset.priority = pri;

            asset.FetchPicture();

            assets.Add(asset);
        }
    }

    public SelfAdUnit GetAdAsset(SelfAdIconData iconData)
    {
        SelfAdUnit selfAdUnit = null;

        SelfAdUnitAsset selfAdUnitAsset = null;

        List<KeyValuePair<int, SelfAdUnitAsset>> list = new List<KeyValuePair<int, SelfAdUnitAsset>>();
        int total = 0;
        // Weighted draw over loaded pictures, done the same way as in GetRandomIcon.
        foreach (var asset in assets)
        {
            if (asset.isLoaded)
            {
                total += asset.priority;
                list.Add(new KeyValuePair<int, SelfAdUnitAsset>(total, asset));
            }
        }

        list.Reverse();

        if (list.Count > 0)
        {
            int random = UnityEngine.Random.Range(0, total);

            foreach (var item in list)
            {
                if (item.Key > random)
                {
                    selfAdUnitAsset = item.Value;
                }
                else
                {
                    break;
                }
            }
        }

        if (selfAdUnitAsset != null)
        {
            selfAdUnit = new SelfAdUnit();

            selfAdUnit.assetName = selfAdUnitAsset.assetName;

            // The referrer is escaped as a whole and added with "&", so the configured url is
            // expected to already contain a query string. Its campaign part names both the picture
            // and the icon that led to it.
            var referStr = "utm_source=" + Application.bundleIdentifier + "&utm_campaign=" + selfAdUnitAsset.assetName + "," + iconData.icon;
            var referrerString = Uri.EscapeDataString(referStr);
            selfAdUnit.url = this.url + "&referrer=" + referrerString;

            selfAdUnit.texutre = selfAdUnitAsset.assetUrl;
        }

        return selfAdUnit;
    }

    /// <summary>
    /// False for an installed package no matter what its pictures are; otherwise true once any one
    /// picture is loaded.
    /// </summary>
    public bool IsLoaded()
    {
        bool ready = false;
        if (!this.packageInstalled)
        {
            foreach (var asset in this.assets)
            {
                if (asset.isLoaded)
                {
                    ready = true;
                    break;
                }
            }
        }
        return ready;
    }
}
