// Stand-in for the ad and analytics SDK behind XSdkPlatformBase (an ad service, not rebuilt): init
// succeeds, no ad is served here, and each event is printed.
using System.Collections.Generic;
using UnityEngine;

public class XSdkPlatformStandIn : XSdkPlatformBase
{
    public override void Init()
    {
        XSdk.instance.OnInit();
    }

    public override void GuangGao()
    {
        XSdk.instance.OnGuangGaoFail();
    }

    public override void Log(string a_name, Dictionary<string, object> a_param_s)
    {
        Debug.Log("event " + a_name);
        foreach (var item in a_param_s)
        {
            Debug.Log("    " + item.Key + " = " + item.Value);
        }
    }
}
