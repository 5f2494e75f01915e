/*
 * Drives the game's ads through the Game harness: Game.Start starts a fresh game, optionally with
 * a saved data folder and a hook that sets up the device first, and Game.Do runs a command and
 * returns what it printed, where device calls appear as "[device]" lines. The in_app_banner_ctrl
 * online parameter chooses when interstitials and banners show. The self-ad tests send the game's
 * HTTP requests to a local SelfAdServer over a folder of files, run frames until a picture
 * arrives, and restart on Game.Data to check what was kept.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// The folder of self-ad files served by default, found relative to the build output.
    /// </summary>
    static readonly string served = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/selfad");

    /// <summary>
    /// Only proxied requests reach the local server, so the proxy stays in place until the wait
    /// ends and downloads have run; the finally block puts the old proxy back even when the start
    /// throws.
    /// </summary>
    static void StartWithSelfAd(string folder, string data = null, Action device = null, Func<bool> ready = null)
    {
        IWebProxy before = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + SelfAdServer.Start(folder));
        try
        {
            Game.Start(data, device);
            if (ready == null) WaitForIcon(0);
            else Wait(ready);
        }
        finally
        {
            HttpClient.DefaultProxy = before;
        }
    }

    /// <summary>
    /// Index 0 is the portrait bar and 1 the landscape one, as the test that turns the device
    /// shows.
    /// </summary>
    static UIBottom Bottom(int i)
    {
        return UIControl.uiControl.uiBottom[i];
    }

    // Downloads finish in real time, and the bar gives up its checks after 155 simulated seconds.
    static void WaitForIcon(int bottom)
    {
        Wait(() => Icon(bottom) != null);
        Assert.NotNull(Icon(bottom));
    }

    /// <summary>
    /// Gives up after 20 seconds of real time without failing, so callers assert afterwards, as
    /// WaitForIcon does.
    /// </summary>
    static void Wait(Func<bool> ready)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!ready() && watch.ElapsedMilliseconds < 20000)
        {
            Engine.Frame();
            System.Threading.Thread.Sleep(2);
        }
    }

    static string Icon(int bottom)
    {
        UIAdIconNewGame icon = Bottom(bottom).uiAdIconNewGame;
        // Null both while the icon is hidden and while it has no texture, which is what Wait polls
        // for.
        return icon.gameObject.activeSelf ? icon.uiTexture.mainTexture?.name : null;
    }

    static string Picture(int bottom)
    {
        return Bottom(bottom).uiSelfAd.uiTexture.mainTexture.name;
    }

    // Ads show only once the first game is over (firstPlay 0).
    static void Start(string banner, bool played = true)
    {
        // The hook runs before startup, so the ad parameter is in place when the game reads it.
        Game.Start(null, () => AndroidDevice.onlineParams["in_app_banner_ctrl"] = banner);
        // Set after the start, so only this game counts as played.
        if (played) Singleton<GameSetting>.Instance.firstPlay = 0;
    }

    /// <summary>
    /// Four openings of the game menu, giving for example "x-x-" when every other opening shows an
    /// interstitial.
    /// </summary>
    static string Ads(int popType)
    {
        Start("{pop_type=" + popType + "}");
        // One mark per opening of the menu; the New Game that closes it asks for no ad of its own.
        return string.Concat(Enumerable.Range(0, 4).Select(i =>
        {
            string menu = Game.Do("click uiGameBtn");
            Assert.DoesNotContain("Interstitial", Game.Do("click uiNewGameBtn"));
            return menu.Contains("[device] showInterstitialOver") ? "x" : "-";
        }));
    }

    static string Banner(string command)
    {
        // The banner calls in order of output, for example "showBanner hideBanner".
        return string.Join(" ", Regex.Matches(Game.Do(command), @"\w+Banner").Select(m => m.Value));
    }

    [Fact]
    public void PopTypeDecidesTheInterstitials()
    {
        // On the first play the game menu shows no interstitial, yet the option button still does,
        // in the order Before, After, Over.
        Start("{pop_type=1}", false);
        Assert.DoesNotContain("Interstitial", Game.Do("click uiGameBtn") + Game.Do("click uiNewGameBtn"));
        Assert.Matches(@"showInterstitialBefore\n(.*\n)*\[device\] showInterstitialAfter\n\[device\] showInterstitialOver\n", Game.Do("click uiOptionBtn"));
        // pop_type 0 never shows, 1 shows on every opening, and 2 on every other one, starting
        // with the first.
        Assert.Equal("----", Ads(0));
        Assert.Equal("xxxx", Ads(1));
        Assert.Equal("x-x-", Ads(2));
        // pop_type 3 is random, but the first opening shows one and two misses never come in a
        // row.
        string random = Ads(3);
        Assert.StartsWith("x", random);
        Assert.DoesNotContain("--", random);
    }

    [Fact]
    public void ShowTypeDecidesTheBanner()
    {
        // Indexed by show_type: what opening the options does to the banner; on closing, only
        // show_type 2 hides it.
        string[] open = { "hideBanner", "showBanner", "showBanner hideBanner" };
        for (int kind = 0; kind < 3; kind++)
        {
            Start("{show_type=" + kind + "}");
            Assert.Equal(open[kind], Banner("click uiOptionBtn"));
            Assert.Equal(kind == 2 ? "hideBanner" : "", Banner("click uiOption/uiCloseBtn"));
        }
        // The game menu takes its banner away however it is closed.
        Assert.StartsWith("showBanner", Banner("click uiGameBtn"));
        // The loop's last start leaves show_type 2 in place here.
        Assert.Equal("hideBanner", Banner("click uiGameTipBox/uiCancelBtn"));
    }

    [Fact]
    public void SelfAdIsFetchedCachedAndOffered()
    {
        StartWithSelfAd(served);
        // The developer ad stays hidden while the self-ad icon is offered.
        Assert.False(Bottom(0).uiDevAdGo.activeSelf);
        Assert.Contains(Icon(0), new[] { "a.png", "b.png" });
        Assert.Contains("[device] hideBanner", Game.Do("click uiAdIconNewGame"));
        Assert.Matches(@"^(other|puzzle)_portrait", Picture(0));
        // The picture's name goes into the URL-encoded referrer after the bundle identifier.
        Assert.Contains("&referrer=utm_source%3Dcom.example.solitaire%26utm_campaign%3D" + Picture(0), Game.Do("click uiSelfAd/uiTexture"));
        Assert.Contains("[device] showBanner", Game.Do("click uiSelfAd/uiCloseBtn"));
        Assert.False(Bottom(0).uiSelfAd.gameObject.activeSelf);
        // Turning the device switches to the landscape bar, which loads its own icon and picture.
        Game.Do("turn landscape");
        WaitForIcon(1);
        Game.Do("click uiAdIconNewGame");
        Assert.Matches(@"^(other|puzzle)_landscape", Picture(1));

        // The next start finds the pictures kept, on a server that has only the config.
        string conf = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(conf + "/remote_config/conf");
        // Only the config is served, so a picture can come only from the copy kept under
        // Game.Data.
        File.Copy(served + "/remote_config/conf/com.example.solitaire.conf", conf + "/remote_config/conf/com.example.solitaire.conf");
        StartWithSelfAd(conf, Game.Data);
        Game.Do("click uiAdIconNewGame");
        Assert.NotNull(Bottom(0).uiSelfAd.uiTexture.mainTexture);
    }

    [Fact]
    public void IconIsOfferedOnlyOnceItsPictureIsDownloaded()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // Every file but the icons is served, so pictures download and the icon never does.
        foreach (string file in Directory.GetFiles(served, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/icon/")))
        {
            string copy = folder + file.Substring(served.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Ready once the five pictures are in the data folder.
        StartWithSelfAd(folder, null, null, () => Directory.Exists(Game.Data + "/selfad/remote_config/pic") && Directory.GetFiles(Game.Data + "/selfad/remote_config/pic").Length == 5);
        // More frames after the pictures are in, to show the icon still does not appear.
        Engine.Run(6);
        Assert.False(Bottom(0).uiAdIconNewGame.gameObject.activeSelf);
        Assert.True(Bottom(0).uiDevAdGo.activeSelf);
    }

    [Fact]
    public void InstalledAppIsLeftOutOfTheSelfAd()
    {
        // With the "other" app installed, only the puzzle ad and its icon a.png remain.
        StartWithSelfAd(served, null, () => AndroidDevice.installedPackages.Add("com.example.other"));
        Assert.Equal("a.png", Icon(0));
        Game.Do("click uiAdIconNewGame");
        Assert.Equal("puzzle_portrait.png", Picture(0));
        Assert.Contains("[url] market://details?id=com.example.puzzle&", Game.Do("click uiSelfAd/uiTexture"));
    }

    [Fact]
    public void DevAdIconIsTheFirstAppNotInstalled()
    {
        Game.Start();
        // Spider, then FreeCell, is offered: the first app in that order that is not installed.
        Assert.Equal("DevAd_Spider", Bottom(0).uiDevAdSprite.spriteName);

        Game.Start(null, () => AndroidDevice.installedPackages.Add("com.example.spider"));
        Assert.Equal("DevAd_FreeCell", Bottom(0).uiDevAdSprite.spriteName);
        Assert.Contains("[url] market://details?id=com.example.freecell", Game.Do("click uiDevAdSprite"));

        Game.Start(null, () => AndroidDevice.installedPackages.AddRange(new[] { "com.example.spider", "com.example.freecell", "com.example.pyramid" }));
        // With all three installed, the developer ad is hidden.
        Assert.False(Bottom(0).uiDevAdGo.activeSelf);
    }
}
