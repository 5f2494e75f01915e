/// <summary>
/// Analytics events, each sent to Umeng as an event key and a value.
/// </summary>
public class TalkingGameStats : Singleton<TalkingGameStats>
{
    /// <summary>
    /// gameType is passed through unchanged as the event value.
    /// </summary>
    public void WinGame(string gameType)
    {
        Utils.UmengOnEvnet("win_game", gameType);
    }

    public void InviteGameWin()
    {
        // The value is always "open", so only the key tells this event apart from the others.
        Utils.UmengOnEvnet("invite_game_win", "open");
    }

    public void ChangeCardBack(string cardback)
    {
        Utils.UmengOnEvnet("change_card_back", cardback);
    }

    public void ChangeCardFront(string style)
    {
        Utils.UmengOnEvnet("change_card_front", style);
    }

    public void ChangeBackdrop(string backdrop)
    {
        Utils.UmengOnEvnet("change_backdrop", backdrop);
    }

    public void ChangeLanguage(string language)
    {
        Utils.UmengOnEvnet("change_language", language);
    }

    public void ChangeOrientation(string orientation)
    {
        Utils.UmengOnEvnet("change_orientation", orientation);
    }

    public void SetUnfinishGameNotice()
    {
        // The value is always "set"; the daily-game notice below sends the same value.
        Utils.UmengOnEvnet("notice_unfinish_game", "set");
    }

    public void SetDailyGameNotice()
    {
        Utils.UmengOnEvnet("notice_daily_game", "set");
    }

    public void SetBackToGameNotice()
    {
        // The value is UmengParams.wake_type converted with ToString, read at the moment of the
        // call.
        Utils.UmengOnEvnet("notice_back_to_game", Singleton<UmengParams>.Instance.wake_type.ToString());
    }
}
