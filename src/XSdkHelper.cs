/*
 * Builds parameter dictionaries for init, ad-request and ad-send events and passes them to
 * XSdk.instance.Log. Each event starts from the shared fields returned by GetLogCommonParams, so
 * Log forwards them only when a platform is registered.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class XSdkHelper
{
    private static string k_app_id = "YOUR_APP_ID";
    private static string k_rit_id = "YOUR_RIT_ID";

    /// <summary>
    /// A new dictionary is built on every call, so callers can Add their own keys; adding a key
    /// that is already present throws.
    /// </summary>
    private static Dictionary<string, object> GetLogCommonParams()
    {
        var param_s = new Dictionary<string, object>();

        param_s.Add("app_id", k_app_id);
        param_s.Add("channel", "App Store");
        int level = 1; // 1=正式, 2=测试
        param_s.Add("level", level);

        return param_s;
    }

    public static void Log_init(int initid, string initname, int initresult, string initerror)
    {
        var param_s = GetLogCommonParams();
        param_s.Add("initid", initid);
        param_s.Add("initname", initname);
        param_s.Add("initresult" , initresult);
        param_s.Add("initerror", initerror);

        XSdk.instance.Log("ohayoo_game_init", param_s);
    }

    public static void Log_request()
    {
        var param_s = GetLogCommonParams();
        param_s.Add("ad_type", "激励视频");
        param_s.Add("rit_id", k_rit_id);

        XSdk.instance.Log("ohayoo_game_request", param_s);

        Debug.Log("Log_request");
    }
   

    public static void Log_send(string ad_code)
    {
        string result;
        // Only the exact code "2000" selects the first result label, and a null ad_code throws
        // here.
        if (ad_code.Equals("2000")) {
            result = "成功";
        } else {
            result = "失败";
        }

        var param_s = GetLogCommonParams();
        param_s.Add("ad_type", "激励视频");
        param_s.Add("rit_id", k_rit_id);
        param_s.Add("ad_code", ad_code);
        param_s.Add("result", result);

        XSdk.instance.Log("ohayoo_game_send", param_s);

        Debug.Log("Log_send : " + ad_code);
    }
}
