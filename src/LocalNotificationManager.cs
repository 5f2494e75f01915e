/*
 * Schedules local notifications under three fixed ids, with the localized game name as the title,
 * and logs each scheduling to TalkingGameStats. The ids let a notice be cancelled through
 * ClearNotification.
 */
using UnityEngine;
using System;

public class LocalNotificationManager {

    public const int DailyNotice = 1;
    public const int UnfinishNotice = 2;
    public const int BackToGameNotice = 3;

    public LocalNotificationManager() {}

    public static void ClearNotification (int id) {
        LocalNotification.CancelNotification(id);
    }

    public static void SetUnfinishGameNotice() {
        // Fires one hour (3600 seconds) after scheduling.
        SetNotification(UnfinishNotice, Utils.GetLocalizationValue(UIConstantString.GAME_NAME), Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_UNFINISH), 3600);
        Singleton<TalkingGameStats>.Instance.SetUnfinishGameNotice();
    }
    
    public static void SetDailyGameNotice() {
        // Targets noon of the next calendar day: at 20:00 the delay is 16 hours (57600 seconds),
        // and at 09:00 it is 27 hours.
        DateTime tomorrow = DateTime.Now.AddDays(1);
        DateTime t = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 12, 0, 0);
        TimeSpan span =  t - DateTime.Now;
        SetNotification(DailyNotice, Utils.GetLocalizationValue(UIConstantString.GAME_NAME), Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_DAILY_GAME), (int)span.TotalSeconds);
        Singleton<TalkingGameStats>.Instance.SetDailyGameNotice();
    }

    public static void SetBackToGameNotice()
    {
        int type = Singleton<UmengParams>.Instance.wake_type;
        // A wake_type of 0 disables this notice.
        if (type == 0)
        {
            return;
        }
        // A value of 99, or one past the message array, picks a random message. Otherwise
        // wake_type is 1-based, so 2 selects index 1.
        if (type==99 || type > UIConstantString.NOTIFICATION_BACK2GAME.Length)
        {
            type = Utils.GetRandomInt(UIConstantString.NOTIFICATION_BACK2GAME.Length);
        }
        else
        {
            type--;
        }

        // Three days ahead, which is 259200 seconds.
        DateTime three_day_later = DateTime.Now.AddDays(3);
        TimeSpan span = three_day_later - DateTime.Now;
        SetNotification(BackToGameNotice, Utils.GetLocalizationValue(UIConstantString.GAME_NAME), Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_BACK2GAME[type]), (int)span.TotalSeconds, type);
        Singleton<TalkingGameStats>.Instance.SetBackToGameNotice();
    }

    public static void SetNotification (int id, string title, string message, int seconds, int message_id = 0) {
        // The seconds become a TimeSpan delay measured from now.
        TimeSpan span = new TimeSpan(0, 0, seconds);
        LocalNotification.SendNotification(id, span, title, message, message_id);
    }
}
