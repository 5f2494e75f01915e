/*
 * Static helpers used across the game. They cover random shuffling and numbers from one shared
 * System.Random, Unix time and mm:ss formatting, localization with a fallback to the key, and
 * parsing of brace-delimited key=value strings. They also provide MD5 hex digests, file and folder
 * helpers, a coroutine that loads a local image into a UITexture, and Android calls through the
 * current Unity activity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class Utils
{
    /// <summary>
    /// One generator, created once in the static initializer, is shared by Shuffle and
    /// GetRandomInt.
    /// </summary>
    private static System.Random rng = new System.Random();
    /// <summary>
    /// The Unix epoch. GetUnixTime measures DateTime.UtcNow from this point.
    /// </summary>
    private static DateTime startTime = new DateTime(1970, 1, 1);

    // Knuth Shuffle
    public static void Shuffle<T>(ref List<T> list)
    {
        int n = list.Count;
        // Each pass swaps position n with a random index k from 0 to n, which fixes the last
        // unfixed slot. For 3 items, n=2 picks k from 0 to 2, then n=1 picks k from 0 to 1. A list
        // of 0 or 1 items is left unchanged.
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static int GetRandomInt(int max)
    {
        // Returns a value from 0 to max-1. A max of 0 returns 0, and a negative max throws.
        return rng.Next(max);
    }

    public static int GetUnixTime()
    {
        // Whole seconds since the epoch; the cast to int drops the fraction.
        return (int)(DateTime.UtcNow - startTime).TotalSeconds;
    }

    /// <summary>
    /// Format as mm:ss
    /// </summary>
    /// <param name="time"> seconds </param>
    /// <returns></returns>
    public static string FormatTime(int time)
    {
        // An input of 125 gives m=2 and s=5, so the result is "02:05". Minutes are not wrapped
        // into hours, so 3725 gives "62:05".
        int m = time / 60;
        int s = time % 60;
        return string.Format("{0:D2}:{1:D2}", m, s);
    }

	public static string GetLocalizationValue( string key )
	{
		string str = Localization.Get (key);
		// Falls back to the key itself when the lookup returns null or empty, so an untranslated
		// key shows as its name.
		return string.IsNullOrEmpty (str) ? key : str;
	}

    public static Dictionary<string, string> ParseUmengParam(string umengStr)
    {
        Dictionary<string, string> umengDic = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(umengStr))
        {
            Debug.LogError("Utils::ParseUmengParam umengStr == null");
            return umengDic;
        }

        while (true)
        {
            // Each pass takes the first '{' and the first '}', so segments must not nest. For
            // example, "{a=1}{b=2}" yields a=1 and is cut to "{b=2}", which yields b=2; the loop
            // stops once no braces remain.
            int indexStart = umengStr.IndexOf('{');
            int indexEnd = umengStr.IndexOf('}');
            if (indexStart == -1 || indexEnd == -1) break;
            string str = umengStr.Substring(indexStart, indexEnd - indexStart + 1);
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Substring(1);
                str = str.Substring(0, str.Length - 1);
                // Only segments with exactly one '=' are kept, so "{a=b=c}" and "{}" are skipped.
                // Text outside the braces is ignored.
                string[] array = str.Split(new char[] { '=' });
                if (array.Length == 2)
                {
                    string key = array[0];
                    string value = array[1];
                    // Dictionary.Add throws on a repeated key.
                    umengDic.Add(key, value);
                }
            }
            // Removing the handled segment is what moves the loop forward.
            umengStr = umengStr.Remove(indexStart, indexEnd - indexStart + 1);
        }

        return umengDic;
    }

    public static int ParserInt(string text, int defVal)
    {
        int val = 0;
        // Null, empty, non-numeric or out-of-range text returns defVal.
        if (!int.TryParse(text, out val))
        {
            val = defVal;
        }
        return val;
    }

    #region md5 File
    public static string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // The MD5 hash is 16 bytes long.
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits; for example, 10 becomes "a" and is
            // padded to "0a". The 16 bytes therefore give 32 characters.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    #endregion

    public string GetDataPath()
    {
        return Application.persistentDataPath;
    }

    public static void CreateFolder(string path)
    {
        if (!System.IO.Directory.Exists(path))
            System.IO.Directory.CreateDirectory(path);
    }

    public static void CreateFile(string filePath, byte[] content)
    {
        Debug.Log("CreateFile file path = " + filePath);
        // The folder is everything before the last '/'. A path with no '/' makes LastIndexOf
        // return -1, and Substring then throws.
        string folder = filePath.Substring(0, filePath.LastIndexOf("/"));
        Debug.Log("CreateFile folder = " + folder);
        CreateFolder(folder);
        // Writes the whole content, replacing any existing file.
        System.IO.File.WriteAllBytes(filePath, content);
    }

    public static bool isFileExists(string path)
    {
        System.IO.FileInfo file = new System.IO.FileInfo(path);
        // Returns false for a directory path as well as for a missing one.
        return file.Exists;
    }

    public static void DeleteFile(string fileName)
    {
        // A missing file is ignored and raises no error.
        if (!System.IO.File.Exists(fileName))
            return;

        System.IO.File.Delete(fileName);
    }

    /// <summary>
    /// 设置Texture
    /// </summary>
    /// <param name="uiImage"></param>
    /// <param name="textureLocalUrl">本地Texture路径</param>
    /// <returns></returns>
    public static IEnumerator SetTexture(UITexture uiImage, string textureLocalUrl)
    {
        string localUrl = textureLocalUrl;
        if (!localUrl.Contains("file:///"))
        {
            localUrl = "file:///" + localUrl;
        }
        WWW www = new WWW(localUrl);

        // Polls once per frame, so this method has to run as a coroutine.
        while (!www.isDone)
            yield return null; //wait for the download completes

        Debug.Log("OnSetTexture www.error = " + www.error);
        // On an error or a null texture, the image keeps its current texture.
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            uiImage.mainTexture = www.texture;
        }
    }
    //true if packageName is installed. Otherwise false. 
    public static bool IsPackageInstalled(string packageName)
    {
        // Asks the current activity's PackageManager for every installed application and compares
        // each packageName exactly. The scan is linear and stops at the first match.
        AndroidJavaClass packageManager = new AndroidJavaClass("android.content.pm.PackageManager");
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManagerObject = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        int GET_META_DATA = packageManager.GetStatic<int>("GET_META_DATA");
        AndroidJavaObject appList = packageManagerObject.Call<AndroidJavaObject>("getInstalledApplications", GET_META_DATA);
        int num = appList.Call<int>("size");
        for (int i = 0; i < num; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string appPackageName = appInfo.Get<string>("packageName");
            if (appPackageName == packageName)
            {
                return true;
            }
        }

        return false;
    }

    public static void UmengOnEvnet(String eventKey, String eventValue)
    {
        //增加统计一个使用的事件
        AndroidJavaClass javaclass = new AndroidJavaClass("com.umeng.analytics.MobclickAgent");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Calls the static MobclickAgent.onEvent with the current activity, the key and the value.
        javaclass.CallStatic("onEvent", jo, eventKey, eventValue);
    }
}
