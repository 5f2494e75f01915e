/*
 * Forwards the game's requests to Java methods of the same names on the current Unity activity.
 * These cover ads, leaderboards, rating, invitations, sign-in state, version name and online
 * parameters. Both SafeCall overloads look up the activity on first use and cache it in sdk. If
 * the activity is null, the call is skipped and the typed overload returns the default value.
 */
using UnityEngine;

public class ZJAndroid : Singleton<ZJAndroid> {
    /// <summary>
    /// The cached current activity, which stays null until the first SafeCall.
    /// </summary>
    AndroidJavaObject sdk;

    // The ids of the three leaderboards that a won game's score, moves and time go to.
    public string scoreLeaderBoard = "leaderboard_score";
    public string movesLeaderBoard = "leaderboard_moves";
    public string timeLeaderBoard = "leaderboard_time";

    void SafeCall(string method, params object[] args)
    {
        if (sdk == null)
        {
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            sdk = player.GetStatic<AndroidJavaObject>("currentActivity");
        }
        // When the activity is null, the call does nothing and reports nothing.
        if (sdk != null)
        {
            sdk.Call(method, args);
        }
    }

    T SafeCall<T>(string method, params object[] args)
    {
        if (sdk == null)
        {
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            sdk = player.GetStatic<AndroidJavaObject>("currentActivity");
        }
        if (sdk != null)
        {
            return sdk.Call<T>(method, args);
        }
        // Without an activity, callers get null for a string result and 0 for an int result.
        return default(T);
    }


	public void showInterstitialBefore() //插屏广告
	{
		SafeCall("showInterstitialBefore");
	}

	public void showInterstitialAfter() //插屏广告
	{
		SafeCall("showInterstitialAfter");
	}

	public void showInterstitialOver() //插屏广告
	{
		SafeCall("showInterstitialOver");
	}

	public void showBanner() //横幅广告
	{
		SafeCall("showBanner");
	}

	public void hideBanner() //隐藏横幅广告
	{
		SafeCall("hideBanner");
	}

	public string getVersionName() //获取版本信息
	{
		return SafeCall<string>("getVersionName");
	}
		
	public void switchQuitViewInUIThread() //关闭游戏界面
	{
		SafeCall("switchQuitViewInUIThread");
	}

	public void showAllLeaderboards()
	{
		SafeCall("showAllLeaderboards");
	}
		
	public void submitScore(string id, int score) //提交积分
	{
        // The score is passed to Java as an int. The id is typically one of the three leaderboard
        // fields.
        SafeCall("submitScore", id, score);
    }
		
	public void showRate()
	{
		SafeCall("showRate");
	}

	public void sendInvitation(string title, string message) //邀请好友
	{
		SafeCall("sendInvitation", title, message);
	}
		
	public int isSigned() //是否已经登录
	{
		// Returns 0 whenever the activity could not be obtained.
		return SafeCall<int>("isSigned");
	}

	public string callUmeng(string key) //在线参数
	{
		// UmengParams.UpdateData uses this. A null result there is parsed into an empty
		// dictionary, so the current values are kept.
		return SafeCall<string>("callUmeng", key);
	}
}
