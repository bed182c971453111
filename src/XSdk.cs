/*
 * Routes SDK initialisation, rewarded-ad display and event logging through one persistent XSdk
 * component to an optional platform component added by Reg. Init and GuangGao first store their
 * callbacks. With no platform registered, the matching On* method is invoked by name after one
 * second. With a platform, the platform is expected to call OnInit, OnGuangGao or OnGuangGaoFail
 * itself. Reg must run before Init or GuangGao for the platform path to be taken, and Log is
 * dropped while no platform is registered.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class XSdk : MonoBehaviour
{

    static XSdk instance_;
    public static XSdk instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so a destroyed
            // instance is looked up or created again.
            if (instance_ == null)
            {
                instance_ = getInstance<XSdk>("Sdk");
            }
            return instance_;
        }
    }

    public static T getInstance<T>() where T : Component
    {
        return getInstance<T>("instance");
    }

    /// <summary>
    /// A scene object that already has this name is reused as it is; only a newly created one is
    /// marked DontDestroyOnLoad.
    /// </summary>
    public static T getInstance<T> (string a_name) where T : Component
    {
        GameObject go = GameObject.Find(a_name);
        if (go == null)
        {
            go = new GameObject(a_name);
            DontDestroyOnLoad(go);
        }

        T t = go.GetComponent<T>();
        if (t == null)
        {
            t = go.AddComponent<T>();
        }
        return t;
    }


    public void Reg<T>() where T :XSdkPlatformBase
    {
        // Each call adds another component and keeps only the newest reference; an earlier
        // platform component stays on the object.
        platform = gameObject.AddComponent<T>();
    }


    private XSdkPlatformBase platform;
    private Action init_cb;

    public void Init(Action cb)
    {
        Debug.Log("XSdk Init");
        init_cb = cb;

        if (platform != null)
        {
            platform.Init();
        }
        else
        {
            // Invoke looks the method up by its name string, so renaming OnInit stops this
            // fallback without any compile error.
            Invoke("OnInit", 1);
        }

    }

    public void OnInit()
    {
        Debug.Log("XSdk OnInit");
        if (init_cb != null)
        {
            init_cb.Invoke();
            // Cleared after use, so a second OnInit without a new Init does nothing.
            init_cb = null;
        }
    }

    Action guanggao_cb;
    Action guanggao_fail_cb;
    public void GuangGao(Action cb, Action fail_cb)
    {
        Debug.Log("XSdk GuangGao");
        guanggao_cb = cb;
        guanggao_fail_cb = fail_cb;

        if (platform != null)
        {
            platform.GuangGao();
        }
        else
        {
            Invoke("OnGuangGao", 1);
        }
    }

    public void OnGuangGao()
    {
        Debug.Log("XSdk OnGuangGao");
        if (guanggao_cb != null)
        {
            guanggao_cb.Invoke();
        }
        // Both callbacks are cleared, so a later success or failure report for the same request
        // finds nothing to call.
        guanggao_cb = null;
        guanggao_fail_cb = null;
    }

    public void OnGuangGaoFail()
    {
        Debug.Log("XSdk OnGuangGaoFail");
        if (guanggao_fail_cb != null)
        {
            guanggao_fail_cb.Invoke();
        }
        guanggao_cb = null;
        guanggao_fail_cb = null;
    }

    public void Log(string a_name, Dictionary<string, object> a_param_s)
    {
        if (platform != null)
        {
            platform.Log(a_name, a_param_s);
        }
    }
}
