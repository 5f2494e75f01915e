/*
 * Shows the invite lock whenever GameSetting.inviteNotice differs from INVITE_NOTICE_OFF;
 * DidInvite sets it off and saves settings, hiding the lock from then on.
 */
using UnityEngine;
using Newtonsoft.Json;

public class DataInvite : Singleton<DataInvite>
{
    public static int INVITE_NOTICE_OFF = 0;
    public static int INVITE_NOTICE_1 = 1 ;
    public bool NeedShowInviteLock()
    {
        return ( Singleton<GameSetting>.Instance.inviteNotice != INVITE_NOTICE_OFF);
    }

    /*
     *  当去invite的时候调用
     */
    public void DidInvite()
    {
        Singleton<GameSetting>.Instance.inviteNotice = INVITE_NOTICE_OFF ;
        Singleton<GameSetting>.Instance.Save();
    }
}
