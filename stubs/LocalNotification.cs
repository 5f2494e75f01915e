// Stands in for the local notification plug-in: prints what it schedules and cancels.
using System;
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message, int messageId)
    {
        Engine.Out.WriteLine("[notification] set " + id + " in " + (long)delay.TotalSeconds + " s: " + title + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        Engine.Out.WriteLine("[notification] cancel " + id);
    }
}
