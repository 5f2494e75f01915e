using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads self-ad pictures into persistentDataPath/selfad, one download per URL at a time:
/// a second request for a URL in flight waits for the same download.
/// </summary>
public class AssetDownloader : Singleton<AssetDownloader>
{
    Dictionary<string, Callback<string>> pending = new Dictionary<string, Callback<string>>();

    public string GetCachedAssetFilePath(string url)
    {
        // The URL's path is kept, so that an icon and a picture of one name don't meet.
        return Application.persistentDataPath + "/selfad" + new System.Uri(url).AbsolutePath;
    }

    public void StartDownload(string url, Callback<string> done)
    {
        if (pending.ContainsKey(url))
        {
            pending[url] += done;
            return;
        }
        pending[url] = done;
        StartCoroutine(Download(url));
    }

    IEnumerator Download(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Callback<string> done = pending[url];
        pending.Remove(url);
        // A failed download calls nobody back; the asset stays unloaded.
        if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
        {
            string path = GetCachedAssetFilePath(url);
            Utils.CreateFile(path, www.bytes);
            done(path);
        }
        else
        {
            Debug.Log("AssetDownloader failed url = " + url + ", error = " + www.error);
        }
        www.Dispose();
    }
}
