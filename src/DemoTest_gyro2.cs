/*
 * Turns device tilt into movement of the niezi transform through a three-state machine held in
 * drogstate. Each LateUpdate first reads the orientation sensor into gx and gy, then checks for a
 * state change, then runs the update for the current state. In state 0, gx slides niezi along
 * local z and gy swings it around center. Holding pushbtn while ondirt is set enters state 1,
 * where tilting back raises niezi and pushes lattice rows of dirt, with short sound bursts.
 * Releasing the button in state 1 returns to state 0, while moving more than 1.2 from the start
 * enters state 2, where gx slides niezi's z back toward -8.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MSP_Input;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using MegaFiers;

public class DemoTest_gyro2 : MonoBehaviour
{
    /// <summary>
    /// Receives the sensor rotation each frame, so that UpdateGyro can read its Euler angles back.
    /// </summary>
    public Transform gtrans;
    public Transform center;
    public Transform niezi,niezi_tar;
    public Animator niezi_ani;
    public OnPressBtn pushbtn;
    public Button resetbtn;
    public Dirt dirt;
    public AudioSource SoundPlayer;
    public Text t1, t2,t3;
    /// <summary>
    /// Set and cleared by the trigger callbacks below; state 1 can only be entered while it is
    /// true.
    /// </summary>
    bool ondirt;
    int drogstate;  // 0  漫游  1    浇筑    2    抹平
    bool pushisdown;
    #region  浇筑时
    int dropIndex;                  //  当前浇筑点
    Vector3 dropStartPos;           //  小车开始浇筑的坐标
    float dropStartGyroX;           //  小车开始浇筑时的陀螺仪角度
    #endregion

    #region  漫游时   
    float lastaz;     //  上一帧角度
    #endregion

    float m_localmovez=0;      //  y轴的位移控制
    float m_localrotz=0;       //  角度控制
    /// <summary>
    /// niezi's local position at Start, kept fixed as the point that GyroMove swings around center.
    /// </summary>
    Vector3 org_localmove_rot;
    Vector3 m_localmove_rot;
    float m_localdrogy;        //  浇筑时小车的y坐标
    float drogstarty;          //  浇筑开始的y坐标
    float outstartz;           //  抹平开始时z坐标
    float plus;                //  位置纠正，可要可不要,用在放大小车后
    #region  音效
    bool onSound;  //   是否在播放音效
    #endregion
    const float lowPassFilterFactor = 0.2f;
    float lastrotz;
    float drogratetotal;
    Coroutine ct;
    private void Start()
    {
        lastaz = 45f;
        m_localmovez = niezi.localPosition.z;
        org_localmove_rot = m_localmove_rot = niezi.localPosition;
        m_localrotz = 0f;
    }
    private void LateUpdate()
    {
        // Runs first so that the transition checks and the per-state update both see this frame's
        // angles.
        UpdateGyro();
        // Transitions are checked before the per-state update, so a newly entered state is updated
        // in the same frame.
        if (drogstate == 0)
        {
            if (pushbtn.IsDown && ondirt)
            {
                EnterDrog();
            }
        }
        else if (drogstate == 1)
        {
            if (!pushbtn.IsDown)
            {
                ExitDrog();
            }
            else if (Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 1.2f)
            {
                // GyroDrog caps the rise at 1.6, so only a rise past 1.2 ends pouring. Example:
                // with a tilt span of 20, that is reached after tilting back about 15 degrees.
                EnterOut();
            }
        }

        if (drogstate == 0)
            UpdateMove();
        else if (drogstate == 1)
            UpdateDrog();
        else if (drogstate == 2)
            UpdateOut();
    }

    void EnterDrog()
    {
        Debug.Log("EnterDrog");
        drogstate = 1;
        // FindDropIndex gives row 0, so GyroDrog's +1 and +2 sink rows 1 and 2.
        dropIndex = FindDropIndex();
        dropStartPos = niezi.localPosition;
        drogstarty = m_localdrogy = niezi.localPosition.y;
        // Starting lastaz at the entry angle means GyroDrog moves nothing until the device tilts
        // back below it.
        lastaz = dropStartGyroX = gx;
        // GyroDrog clamps the angle to 40 through dropStartGyroX, so this span maps the full
        // tilt-back to 0..1. Example: start 60 gives a span of 20.
        drogratetotal = dropStartGyroX - 40f;
        // Smoothing is off while in state 1, and ExitDrog and EnterOut set it back to 0.1.
        OrientationSensors.SetSmoothingTime(0f);
        niezi_ani.Play("niezijia", 0, 0);
    }
    void ExitDrog()
    {
        Debug.Log("ExitDrog");
        OrientationSensors.SetSmoothingTime(0.1f);
        if (onSound)
        {
            SoundPlayer.Stop();
            // ct is stopped only while onSound is set, and PlaySound sets onSound in the same step
            // that assigns ct.
            StopCoroutine(ct);
            onSound = false;
        }
        drogstate = 0;
        // Restores every lattice point saved by Dirt at Start and puts niezi back where pouring
        // began.
        dirt.ResetToOrg();
        niezi.localPosition = dropStartPos;
        niezi_ani.Play("niezikai", 0, 0);
    }
    void EnterOut()
    {
        Debug.Log("EnterOut");
        OrientationSensors.SetSmoothingTime(0.1f);
        outstartz = niezi.localPosition.z;
        t1.text= "" + outstartz;
        if (onSound)
        {
            // Cancels the pending StopSound, whose Pause would also cut off the finishing sound.
            StopCoroutine(ct);
            onSound = false;
        }
        PlaySoundOver();
        drogstate = 2;
        dirt.transform.SetParent(niezi);   //  输出时将该地皮坐标系设置为输出机的坐标系下，像之前的做法那样
    }
    private void OnTriggerEnter(Collider other)
    {
        // A collider whose name lacks "dirt" clears the flag, so the trigger entered last decides
        // it.
        if (other.gameObject.name.Contains("dirt"))
        {
            ondirt = true;
        }
        else
        {
            ondirt = false;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name.Contains("dirt"))
        {
            ondirt = false;
        }
    }

    /// <summary>
    /// 计算当前所在点
    /// </summary>
    /// <returns></returns>
    int FindDropIndex()
    {
        // Always returns 0, so pouring always starts at lattice row 0.
        return 0;
    }
    void UpdateMove()    //   漫游时
    {
        GyroMove();
    }

    /// <summary>
    /// 键盘移动
    /// </summary>
    void KeyMove()
    {
        if (Input.GetKey(KeyCode.W))
        {
            niezi.Translate(Vector3.forward * Time.deltaTime * 8f);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            niezi.Translate(Vector3.forward * Time.deltaTime * -8f);
        }
        if (Input.GetKey(KeyCode.A))
        {
            niezi.RotateAround(center.position, Vector3.forward, -100 * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            niezi.RotateAround(center.position, Vector3.forward, 100 * Time.deltaTime);
        }
    }

    /// <summary>
    /// 陀螺仪移动
    /// </summary>
    void GyroMove()
    {
        #region  控制向前
        // Forward tilt is clamped to 20..70, scaled to 0..1 and mapped to z between -6 and -2.3.
        // Example: 45 gives 0.5 and z -4.15.
        float az = gx;
        if (az < 20f)
            az = 20f;
        else if (az > 70f)
            az = 70f;

        float normalazc = (az - 20) / 50;
        float max = 3.7f;
        float m_localmovez = -6 + normalazc * max;

        lastaz = az;
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, m_localmovez);

        #endregion

        #region 控制旋转
        // Side tilt is clamped to 60..120 and flipped to 30..-30, then tripled into a z rotation
        // of ±90. Example: gy 80 gives 10 and a 30 degree turn.
        float ay = gy;
        if (ay < 60f) { ay = 60f; }
        else if (ay > 120f) { ay = 120f; }
        ay = 90 - ay;

        // 1.陀螺仪角度  -  作用与对象就是转动轴心点，所以等于对象角度
        float m_localrotz = 90 * (ay / 30);

        // Only x and y come from the swing around center, and z keeps the value set by the forward
        // tilt above.
        Vector3 p = RotatePointAroundPivot(org_localmove_rot, center.localPosition, new Vector3(0, 0, m_localrotz));
        niezi.localPosition = new Vector3(p.x, p.y, niezi.localPosition.z);
        niezi.rotation = Quaternion.Euler(0, 0, m_localrotz);
        #endregion
    }
    void UpdateDrog()      //   浇筑时
    {
        GyroDrog();

    }

    /// <summary>
    /// 键盘控制
    /// </summary>
    void KeyDrog()
    {
        Vector3 movea = Vector3.zero;
        int updown = 0;//    值>0 是上升浇筑   <0是下落浇筑   ，且值的大小控制速度

        if (Input.GetKey(KeyCode.W))
        {
            movea = Vector3.up * Time.deltaTime * 0.5f;
            updown = 1;

        }
        else if (Input.GetKey(KeyCode.S))
        {
            movea = Vector3.up * Time.deltaTime * -0.5f;
            updown = -1;
        }
        niezi.Translate(movea);

        Vector3 ffdmove = new Vector3(-1, 0, 1) * Time.deltaTime * updown * 0.0565f;
        dirt.MoveFFD(dropIndex, ffdmove);    //  小车所在点会下陷

        if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)  //  0.5为小车两个地皮格的距离
        {
            dirt.MoveFFD(dropIndex + 1, ffdmove);
        }
        if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.9f)
        {
            dirt.MoveFFD(dropIndex + 2, ffdmove);
        }
        if (updown != 0 && !onSound)
        {
            PlaySound();
        }
    }

    /// <summary>
    /// 陀螺仪控制
    /// </summary>
    void GyroDrog()
    {
        float az = gx;
        if (az < 40f) { az = 40f; }
        // If pouring started at 40 or less, this second clamp leaves az equal to lastaz, so the
        // method returns every frame before the division.
        if (az > dropStartGyroX) { az = dropStartGyroX; }

        // lastaz only ever falls, so the rise follows the furthest tilt back reached so far, and
        // tilting forward again never lowers niezi.
        if (az >= lastaz) return;
        lastaz = az;

        // Example: a start of 60 gives a span of 20; az 50 gives pnum 0.5, so py is 0.8 above
        // drogstarty.
        float pnum = (dropStartGyroX - az) / drogratetotal;
        t1.text = "" + pnum;

        float py = pnum * 1.6f + drogstarty;
        t2.text = "" + py;

        float moveval = py - niezi.localPosition.y;
        Vector3 movea = Vector3.up * moveval;

        t3.text = "" + movea.y;
        // The step is the gap between the target y and the current local y, so each call moves
        // niezi straight to py.
        niezi.Translate(movea, Space.World);

        {
            // The lattice points move by 0.09 of each rise along -x and +z. Example: a rise of 0.1
            // moves them by (-0.009, 0, 0.009).
            Vector3 ffdmove = new Vector3(-1, 0, 1) * movea.y * 0.09f;

            dirt.MoveFFD(dropIndex, ffdmove);    //  小车所在点会下陷

            // Rows 1 and 2 join in only after niezi has moved 0.3 and 0.5 from the start, so row 0
            // sinks furthest.
            if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.3f)
            {
                dirt.MoveFFD(dropIndex + 1, ffdmove);
            }
            if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)
            {
                dirt.MoveFFD(dropIndex + 2, ffdmove);
            }


            if (!onSound)
            {
                PlaySound();
            }
        }
    }
    void UpdateOut()     //   抹平时
    {
        GyroOut();
    }

    /// <summary>
    ///  键盘移动
    /// </summary>
    void KeyOut()
    {
        if (Input.GetKey(KeyCode.W))
        {
            niezi.Translate(Vector3.forward * Time.deltaTime * 4f);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            niezi.Translate(Vector3.forward * Time.deltaTime * -4f);
        }
        if (Input.GetKey(KeyCode.A))
        {
            niezi.RotateAround(center.position, Vector3.forward, -100 * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            niezi.RotateAround(center.position, Vector3.forward, 100 * Time.deltaTime);
        }
    }

    /// <summary>
    /// 陀螺仪输出机抹平
    /// </summary>
    void GyroOut()
    {
        float az = gx;
        if (az < 20)
            az = 20;
        else if (az > 40f)
            az = 40f;
        // The tilt is kept to 20..40 and scaled to 0..1, so anything at 20 or below holds z at -8.
        float normalazc = (az - 20) / 20;
        // The span runs from -8 up to outstartz, so at 40 degrees z equals outstartz. Example:
        // outstartz -4 and 30 degrees give z -6.
        float minz = outstartz - -8;
        float m_localmovez = -8 + normalazc * minz;
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, m_localmovez);
    }

    /// <summary>
    /// 将一个世界坐标系下的向量转换到一个本地的Transform坐标系下
    /// </summary>
    /// <param name="worldDirection"></param>
    /// <param name="localCoord"></param>
    /// <returns></returns>
    Vector3 VectorFromWorldToLocal(Vector3 worldDirection, Transform localCoord)
    {
        float x = Vector3.Dot(worldDirection, localCoord.right);
        float y = Vector3.Dot(worldDirection, localCoord.up);
        float z = Vector3.Dot(worldDirection, localCoord.forward);
        return new Vector3(x, y, z);
    }

    public void PlaySound()
    {
        SoundPlayer.Play();
        onSound = true;
        // onSound stays true for the 0.7 s until StopSound pauses the player, which stops GyroDrog
        // from restarting the sound every frame.
        ct = StartCoroutine(StopSound());
    }
    IEnumerator StopSound()
    {
        yield return new WaitForSeconds(0.7f);
        SoundPlayer.Pause();
        onSound = false;
    }

    public void PlaySoundOver()
    {
        // The loaded clip also replaces SoundPlayer's clip, so a later PlaySound plays this one.
        AudioClip clip = Resources.Load<AudioClip>("Sounds/2");
        SoundPlayer.clip = clip;
        SoundPlayer.PlayOneShot(clip);
    }

    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 euler)
    {
        // The offset from the pivot is rotated and added back. Example: point (1,0,0), pivot zero
        // and euler (0,0,90) give (0,1,0).
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(euler) * dir;
        point = dir + pivot;

        return point;
    }


    /// <summary>
    ///  获取手机陀螺仪数值
    /// </summary>
    /// <returns></returns>
    Quaternion GyroRotation()
    {
        Quaternion q = Input.gyro.attitude;

        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }
    #region   新插件
    Gyroscope go;
    float gx;
    float gy;
    float gz;
    void UpdateGyro()
    {
        // Each angle is read back from gtrans, so it comes in 0..360 before the wrap below.
        gtrans.rotation = OrientationSensors.GetRotation();
        gx = gtrans.rotation.eulerAngles.x;
        gy = gtrans.rotation.eulerAngles.y;
        gz = gtrans.rotation.eulerAngles.z;
        // Euler angles come in 0..360; values above 180 become negative, so 350 reads as -10.
        gx = gx > 180 ? gx - 360 : gx;
        gy = gy > 180 ? gy - 360 : gy;
        gz = gz > 180 ? gz - 360 : gz;
    }
    #endregion
}
