using UnityEngine;

/// <summary>
/// The developer's own icon in the bottom bar, shown until the self ad is ready: the first of its
/// other apps that the device has not installed, none when it has them all.
/// </summary>
public class DevAdController : Singleton<DevAdController>
{
    // Icon sprite name and package id of each app.
    static readonly string[,] apps = {
        { "DevAd_Spider", "com.example.spider" },
        { "DevAd_FreeCell", "com.example.freecell" },
        { "DevAd_Pyramid", "com.example.pyramid" },
    };
    int app = -1;

    public bool showIcon
    {
        get { return app >= 0; }
    }

    void Awake()
    {
        for (int i = 0; i < apps.GetLength(0) && app < 0; i++)
        {
            if (!Utils.IsPackageInstalled(apps[i, 1]))
            {
                app = i;
            }
        }
    }

    public string GetIconName()
    {
        return apps[app, 0];
    }

    public void DevAdClick()
    {
        if (showIcon)
        {
            Application.OpenURL("market://details?id=" + apps[app, 1]);
        }
    }
}
