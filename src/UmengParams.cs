/*
 * Holds five integer settings read from online parameters, with built-in defaults. Awake sets the
 * defaults and then calls UpdateData. UpdateData fetches two parameter strings through
 * ZJAndroid.callUmeng and parses each one with Utils.ParseUmengParam. An absent key keeps its
 * current value, so a failed fetch leaves the defaults in place, and later calls never reset
 * values to the defaults.
 */
using UnityEngine;

public class UmengParams : Singleton<UmengParams> {

    public int wake_type { get; private set; }
    public int app_invite { get; private set; }
    public int show_type { get; private set; }
    public int back_game { get; private set; }
    public int pop_type { get; private set; }

    void Awake()
    {
        wake_type = 99;
        app_invite = 1;
        show_type = 1;
        back_game = 1;
        pop_type = 3;
        UpdateData();
    }

    public void UpdateData()
    {
        string output = ZJAndroid.Instance.callUmeng("notification_ctrl");
        var dic = Utils.ParseUmengParam(output);
        if (dic.ContainsKey("wake_type"))
        {
            // int.Parse throws on a non-numeric value, which stops the update before later keys
            // are read.
            wake_type = int.Parse(dic["wake_type"]);
        }
        if (dic.ContainsKey("app_invite"))
        {
            app_invite = int.Parse(dic["app_invite"]);
        }

        // The second parameter string carries the three banner-related keys.
        string output2 = ZJAndroid.Instance.callUmeng("in_app_banner_ctrl");
        var dic2 = Utils.ParseUmengParam(output2);
        if (dic2.ContainsKey("show_type"))
        {
            show_type = int.Parse(dic2["show_type"]);
        }
        if (dic2.ContainsKey("back_game"))
        {
            back_game = int.Parse(dic2["back_game"]);
        }
        if (dic2.ContainsKey("pop_type"))
        {
            pop_type = int.Parse(dic2["pop_type"]);
        }
    }

}
