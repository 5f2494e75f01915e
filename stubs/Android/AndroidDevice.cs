// Stands in for the Android phone: the game's activity, its package manager and the Umeng analytics agent.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidDevice
{
    public static int signedIn;
    public static Dictionary<string, string> onlineParams = new Dictionary<string, string>();
    public static List<string> installedPackages = new List<string>();

    const string Player = "com.unity3d.player.UnityPlayer";
    const string Activity = "com.unity3d.player.UnityPlayerActivity";
    const string PackageManager = "android.content.pm.PackageManager";
    const string AppList = "java.util.ArrayList";
    const string AppInfo = "android.content.pm.ApplicationInfo";
    const string Umeng = "com.umeng.analytics.MobclickAgent";

    static readonly Type[] none = new Type[0];
    static readonly Type[] text = { typeof(string) };
    static readonly Type[] number = { typeof(int) };

    // Parameter types by "[static ]class.method". The activity's methods not answered in Invoke
    // only print a line.
    static readonly Dictionary<string, Type[]> methods = new Dictionary<string, Type[]>
    {
        { Activity + ".showInterstitialBefore", none },
        { Activity + ".showInterstitialAfter", none },
        { Activity + ".showInterstitialOver", none },
        { Activity + ".showBanner", none },
        { Activity + ".hideBanner", none },
        { Activity + ".showAllLeaderboards", none },
        { Activity + ".submitScore", new Type[] { typeof(string), typeof(int) } },
        { Activity + ".showRate", none },
        { Activity + ".sendInvitation", new Type[] { typeof(string), typeof(string) } },
        { Activity + ".isSigned", none },
        { Activity + ".callUmeng", text },
        { Activity + ".getPackageManager", none },
        { PackageManager + ".getInstalledApplications", number },
        { AppList + ".size", none },
        { AppList + ".get", number },
        { "static " + Umeng + ".onEvent", new Type[] { typeof(AndroidJavaObject), typeof(string), typeof(string) } },
    };

    public static void Reset()
    {
        signedIn = 0;
        onlineParams = new Dictionary<string, string>();
        installedPackages = new List<string>();
    }

    internal static void FindClass(string className)
    {
        // Only UnityPlayer, PackageManager and MobclickAgent resolve here; any other class throws
        // ClassNotFoundException, whereas Unity's AndroidJavaClass reaches any class in the app.
        if (className != Player && className != PackageManager && className != Umeng)
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
    }

    internal static object GetField(AndroidJavaObject obj, bool isStatic, string field)
    {
        string name = (isStatic ? "static " : "") + obj.className + "." + field;
        switch (name)
        {
            case "static " + Player + ".currentActivity": return new AndroidJavaObject(Activity, null);
            case "static " + PackageManager + ".GET_META_DATA": return 128;
            case AppInfo + ".packageName": return obj.state;
        }
        throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
    }

    internal static object Invoke(AndroidJavaObject obj, bool isStatic, string method, object[] args)
    {
        string name = (isStatic ? "static " : "") + obj.className + "." + method;
        Type[] types;
        bool found = methods.TryGetValue(name, out types) && types.Length == args.Length;
        for (int i = 0; found && i < args.Length; i++)
        {
            found = args[i] == null ? !types[i].IsValueType : types[i].IsInstanceOfType(args[i]);
        }
        if (!found) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name + " with " + args.Length + " arguments");

        string value;
        switch (method)
        {
            case "isSigned": return signedIn;
            case "callUmeng": return onlineParams.TryGetValue((string)args[0], out value) ? value : "";
            case "getPackageManager": return new AndroidJavaObject(PackageManager, null);
            // The list holds bare package-name strings, and get wraps each one as an
            // ApplicationInfo whose only field is packageName, unlike Android's full
            // ApplicationInfo objects.
            case "getInstalledApplications": return new AndroidJavaObject(AppList, new List<string>(installedPackages));
            case "size": return ((List<string>)obj.state).Count;
            case "get": return new AndroidJavaObject(AppInfo, ((List<string>)obj.state)[(int)args[0]]);
            // onEvent only prints the key and value, while the real MobclickAgent.onEvent records
            // the event with Umeng.
            case "onEvent":
                Engine.Out.WriteLine("[analytics] " + args[1] + " " + args[2]);
                return null;
        }
        Engine.Out.WriteLine("[device] " + method + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
        return null;
    }
}
