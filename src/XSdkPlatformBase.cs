/*
 * Empty virtual hooks that a platform subclass overrides; XSdk adds the subclass through Reg and
 * then calls these.
 */
using System.Collections.Generic;
using UnityEngine;

public class XSdkPlatformBase : MonoBehaviour
{
    public virtual void Init()
    {

    }

    public virtual void GuangGao()
    {
    }

    public virtual void Log(string a_name, Dictionary<string, object> a_param_s)
    {
    }
}
