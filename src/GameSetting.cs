/*
 * Holds the player's settings and notice flags in memory and mirrors them to PlayerPrefs, one key
 * per value. Awake fills every value from PlayerPrefs, using defaults for keys never written, so
 * reads work before any Save. Save rewrites all keys at once and flushes. Each Set method changes
 * one appearance or locale value, saves only when the value differs, then reports the new value to
 * TalkingGameStats.
 */
using UnityEngine;

public class GameSetting : Singleton<GameSetting> {

	/// <summary>
	/// Flags are stored as ints, and Load's defaults use 1 for on and 0 for off: hint defaults to
	/// 1, leftHanded to 0.
	/// </summary>
	public int hint;
	public int sound;
    public int cardMode;
    public int timeMoves;
    public int leftHanded;
    public int scoring;
    public int googleSigned;
    public int notify;
    public int rateNotice;
    public int newCardbackNotice;
    public int newInviteCardbackNotice;
    public int firstPlay;
    public string lastDailyNotice;
    public int inviteNotice;

	public GameSetting() {}

	/// <summary>
	/// Private setters force changes through the Set methods below, so each change is persisted and
	/// reported.
	/// </summary>
	public string backdrop { get; private set; }
	public string cardback { get; private set; }
	public int style { get; private set; }
    public string language { get; private set; }
    public int orientation { get; private set; }

	void Awake () {
		Load ();
	}

	/// <summary>
	/// Writes every setting, not just changed ones. A field added here must also be read in Load
	/// with the same key, or it resets to its default on the next launch.
	/// </summary>
	public void Save () {
		PlayerPrefs.SetInt ("hint", hint);
		PlayerPrefs.SetInt ("sound", sound);
        PlayerPrefs.SetInt("cardMode", cardMode);
        PlayerPrefs.SetInt("timeMoves", timeMoves);
        PlayerPrefs.SetInt("leftHanded", leftHanded);
        PlayerPrefs.SetInt("scoring", scoring);
        PlayerPrefs.SetString("backdrop", backdrop);
        PlayerPrefs.SetString("cardback", cardback);
        PlayerPrefs.SetInt("style", style);
        PlayerPrefs.SetInt("googleSigned", googleSigned);
        PlayerPrefs.SetInt("notify", notify);
        PlayerPrefs.SetInt("rateNotice", rateNotice);
        PlayerPrefs.SetInt("newCardbackNotice", newCardbackNotice);
        PlayerPrefs.SetInt("firstPlay", firstPlay);
        PlayerPrefs.SetString("lastDailyNotice", lastDailyNotice);
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.SetInt("inviteNotice", inviteNotice);
        PlayerPrefs.SetInt("newInviteCardbackNotice", newInviteCardbackNotice);
        PlayerPrefs.SetInt("orientation", orientation);
        PlayerPrefs.Save ();
	}

	/// <summary>
	/// The second argument of each Get is the value used when the key is absent, so a fresh install
	/// gets these defaults until Save runs.
	/// </summary>
	public void Load () {
        bool hasSave = false;
		hint = PlayerPrefs.GetInt ("hint", 1);
		sound = PlayerPrefs.GetInt ("sound", 1);
        cardMode = PlayerPrefs.GetInt("cardMode", 1);
        timeMoves = PlayerPrefs.GetInt("timeMoves", 1);
        leftHanded = PlayerPrefs.GetInt("leftHanded", 0);
        scoring = PlayerPrefs.GetInt("scoring", 1);
        backdrop = PlayerPrefs.GetString("backdrop", "BG01");
        cardback = PlayerPrefs.GetString("cardback", "Card-Back-BG-01");
        style = PlayerPrefs.GetInt("style", 0);
        googleSigned = PlayerPrefs.GetInt("googleSigned", 0);
        notify = PlayerPrefs.GetInt("notify", 1);
        rateNotice = PlayerPrefs.GetInt("rateNotice", UIRateBox.RATE_NOTICE_1);
        newCardbackNotice = PlayerPrefs.GetInt("newCardbackNotice", 1);
        firstPlay = PlayerPrefs.GetInt("firstPlay", 1);
        lastDailyNotice = PlayerPrefs.GetString("lastDailyNotice", string.Empty);
        language = PlayerPrefs.GetString("language", string.Empty);
        inviteNotice = PlayerPrefs.GetInt("inviteNotice", DataInvite.INVITE_NOTICE_1);
        newInviteCardbackNotice = PlayerPrefs.GetInt("newInviteCardbackNotice", 1);
        orientation = PlayerPrefs.GetInt("orientation", Orientation.auto);
        if (hasSave)
        {
            Save();
        }
	}

	public void SetCardback (string cardback) {
        // The inequality check skips both the write and the analytics call when the same cardback
        // is chosen again.
        if (this.cardback != cardback) {
            this.cardback = cardback;
            Save();
            Singleton<TalkingGameStats>.Instance.ChangeCardBack(this.cardback);
        }
    }

    public void SetCardFront (int style)
    {
        if (this.style != style) {
            this.style = style;
            Save ();
            // Style is an int, so it is converted to a string for the stats call.
            Singleton<TalkingGameStats>.Instance.ChangeCardFront (this.style.ToString ());
        }
	}
	
	public void SetBackdrop (string backdrop) {
        if (this.backdrop != backdrop)
        {
            this.backdrop = backdrop;
            Save();
            Singleton<TalkingGameStats>.Instance.ChangeBackdrop(this.backdrop);
        }
    }

    public void SetLanguage(string language)
    {
        if (this.language != language)
        {
            this.language = language;
            Save();
            Singleton<TalkingGameStats>.Instance.ChangeLanguage(this.language);
        }
    }

    public void SetOrientation(int orientation)
    {
        if (this.orientation != orientation)
        {
            this.orientation = orientation;
            Save();
            // Orientation is stored as an int but reported in the string form returned by
            // Orientation.ToString.
            Singleton<TalkingGameStats>.Instance.ChangeOrientation(Orientation.ToString(orientation));
        }
    }
}
