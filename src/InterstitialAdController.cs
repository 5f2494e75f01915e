/*
 * Decides whether a new game shows an interstitial ad and drives the ad hooks around a delay.
 * ShowAd starts a coroutine that asks ShowNewGameInterstitialAd once and calls the before hook. It
 * then waits, calls the after and over hooks, counts the pop and restores the banner. popTimes is
 * the shared counter the policies read and reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterstitialAdController : Singleton<InterstitialAdController>
{

    enum POP_TYPE
    {
        hide = 0,
        per_game = 1,
        two_games = 2,
        random = 3,
    }

    int popTimes;

    void Awake()
    {
        popTimes = 0;
    }

    public void IncresePopTimes()
    {
        popTimes++;
    }

    public void ShowAd(float delay = 1f)
    {
        // No ad is shown at all while the first-play flag is 1.
        if (Singleton<GameSetting>.Instance.firstPlay == 1)
        {
            return;
        }
        StartCoroutine(DoShowAd(delay));
    }

    IEnumerator DoShowAd(float delay)
    {
        // before ad
        bool showInterAd = Singleton<InterstitialAdController>.Instance.ShowNewGameInterstitialAd();
        if (showInterAd)
        {
            Singleton<ZJAndroid>.Instance.showInterstitialBefore();
        }
        
        yield return new WaitForSeconds(delay);

        // after ad
        if (showInterAd)
        {
            Singleton<ZJAndroid>.Instance.showInterstitialAfter();
        }

        // show interstitialAd
        if (showInterAd)
        {
            Singleton<ZJAndroid>.Instance.showInterstitialOver();
        }
        Singleton<InterstitialAdController>.Instance.IncresePopTimes();

        GameControl.gameControl.ShowBanner(Singleton<BannerController>.Instance.ShowBanner());
    }

    public bool ShowNewGameInterstitialAd()
    {
        // An int with no matching member falls through the switch, leaving show true.
        POP_TYPE p = (POP_TYPE)Singleton<UmengParams>.Instance.pop_type;
        bool show = true;
        switch (p)
        {
            case POP_TYPE.hide:
                show = false;
                break;
            case POP_TYPE.per_game:
                show = true;
                break;
            case POP_TYPE.two_games:
                // Shows on even counts: popTimes 0 shows, 1 skips and 2 shows.
                show = (popTimes % 2 == 0);
                break;
            case POP_TYPE.random:
                // Random mode resets the counter whenever it shows, so after a show popTimes
                // becomes 1. At 1 it shows on a coin flip, and a skip brings it to 2, which always
                // shows, so at most one game in a row is skipped.
                if (popTimes == 0)
                {
                    show = true;
                    break;
                }
                else if (popTimes == 2)
                {
                    popTimes = 0;
                    show = true;
                    break;
                }
                else if (Utils.GetRandomInt(2) == 0)
                {
                    popTimes = 0;
                    show = true;
                    break;
                }
                else
                {
                    show = false;
                    break;
                }
        }
        return show;
    }
}
