/*
 * Drives a tool through three phases from orientation and touch input: placing it, gripping and
 * pulling, then drawing it back. Each LateUpdate reads the sensor into the signed angles gx, gy
 * and gz, turns the camera, tests drogstate for a phase change and then runs that phase's update.
 * Trigger callbacks track contact with objects whose names contain "dirt" and show the push
 * button; holding the button during that contact starts the grip. While pulling, Dirt.MoveFFD
 * receives a displacement tied to the tool's lift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DigitalRubyShared;

public class DemoCtrl3 : MonoBehaviour
{
    public Transform gtrans;
    public Camera cam;
    public bool ForceTouchMove = true;
    public Transform center, niezi;
    public Animator niezi_ani;
    public OnPressBtn pushbtn;
    public Button resetbtn;
    [Tooltip("Rotate icon")]
    public GameObject RotateIcon;
    private OneTouchRotateGestureRecognizer rotationGesture = new OneTouchRotateGestureRecognizer();
    
    public GameObject forwardIcon;

    public GameObject niezicenterobj;
    public Dirt dirt;
    public AudioSource SoundPlayer;
    public GameObject enterani_go;

    public XTouchMove XTouch;

    /// <summary>
    /// Fires on every state change but turns niezicenterobj about z by the frame's
    /// RotationDegreesDelta only while the gesture is Executing.
    /// </summary>
    private void RotationGestureUpdated(GestureRecognizer gesture)
    {
        if (gesture.State == GestureRecognizerState.Executing)
        {
            niezicenterobj.transform.Rotate(0, 0, rotationGesture.RotationDegreesDelta);
        }
    }

    private void Start()
    {
        resetbtn.onClick.AddListener(() => {
            MSP_Input.OrientationSensors.SetHeading(0);
        });
        lastaz = 45;
        m_localmovez = niezi.localPosition.z;
        // org_localmove_rot keeps the starting position that GyroMove rotates from each frame, so
        // yaw sets an absolute angle rather than adding up.
        m_localmove_rot = org_localmove_rot = niezi.localPosition;
        m_localrotz = 0;
        StartCoroutine("ResetRot");
        StartCoroutine("EnterAniHide");
        FingersScript.Instance.AddGesture(rotationGesture);
        rotationGesture.StateUpdated += RotationGestureUpdated;
        rotationGesture.PlatformSpecificView = RotateIcon;
        // Hidden until OnTriggerEnter reports contact with dirt.
        pushbtn.gameObject.SetActive(false);
    }

    bool ondirt;
    int drogstate;
    bool pushisdown;
    int dropIndex;
    Vector3 dropStartPos;
    float dropStartGyroX;
    float lastaz;

    /// <summary>
    /// 更新屏幕自身旋转
    /// </summary>
    void UpdateGyroRotCam()
    {
        // Keeps the camera's current world pitch, written back as a local angle, and takes yaw and
        // roll from gy and gz, so UpdateGyro must run first.
        cam.transform.localEulerAngles = new Vector3(cam.transform.eulerAngles.x,gy,gz);
    }

    void LateUpdate()
    {
        UpdateGyro();
        UpdateGyroRotCam();
        // A grip starts only when the push button is held while the tweezers touch the dirt;
        // letting go before the pull-out puts everything back.
        if(drogstate == 0 && pushbtn.IsDown && ondirt)
        {
            EnterDrog();
        }
        else if(drogstate == 1 && !pushbtn.IsDown)
        {
            // Release is tested before distance, so letting go always returns to state 0 even if
            // the tool has also moved past 0.5.
            ExitDrog();
        }
        else if(drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)
        {
            // Nothing in LateUpdate leaves state 2 once the tool is more than 0.5 local units from
            // the grip position.
            EnterOut();
        }
        if(drogstate == 0)
        {
            UpdateMove();
        }
        else if(drogstate == 1)
        {
            UpdateDrog();
        }
        else if(drogstate == 2)
        {
            UpdateOut();
        }
    }

    #region Drog

    void EnterDrog()
    {
        Debug.Log("EnterDrog");
        drogstate = 1;
        
        dropIndex = FindDropIndex();
        dropStartPos = niezi.localPosition;
        drogstarty = m_localdrogy = niezi.localPosition.y;
        // lastaz starts at the grip pitch, so GyroDrog moves nothing until the pitch drops below
        // it; drogratetotal is the span down to 40 degrees, 20 for a grip at 60.
        lastaz = dropStartGyroX = gx;
        drogratetotal = dropStartGyroX - 40;
        // No smoothing while pitch drives the pull; ExitDrog and EnterOut set it back to 0.1.
        MSP_Input.OrientationSensors.SetSmoothingTime(0);
        niezi_ani.Play("niezijia",0,0);
        RotateIcon.SetActive(false);
        forwardIcon.SetActive(false);
    }
    void ExitDrog()
    {
        Debug.Log("ExitDrog");
        MSP_Input.OrientationSensors.SetSmoothingTime(0.1f);
        if(onSound)
        {
            SoundPlayer.Stop();
            StopCoroutine(ct);
            onSound = false;
        }
        drogstate = 0;
        // Undoes the dirt deformation and returns the tool to where the grip began, so the next
        // grip starts from the same state.
        dirt.ResetToOrg();
        niezi.localPosition = dropStartPos;
        niezi_ani.Play("niezikai",0,0);
    }
    void EnterOut()
    {
        Debug.Log("EnterOut");
        MSP_Input.OrientationSensors.SetSmoothingTime(0.1f);
        outstartz = niezi.localPosition.z;
        if(onSound)
        {
            // Cancels the pending StopSound, whose Pause would also cut off the finishing sound.
            StopCoroutine(ct);
            onSound = false;
        }
        PlaySoundOver();
        drogstate = 2;
        dirt.transform.SetParent(niezi);
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name.Contains("dirt"))
        {
            ondirt = true;
            pushbtn.gameObject.SetActive(true);
        }
        else
        {
            // Entering any collider whose name lacks "dirt" clears ondirt but leaves the push
            // button as it is.
            ondirt = false;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.name.Contains("dirt"))
        {
            ondirt = false;
            pushbtn.gameObject.SetActive(false);
        }
    }

    int FindDropIndex()
    {
        return 0;
    }
    
    #endregion

    #region Move

    void UpdateMove()
    {
        if (ForceTouchMove)
        {
            KeyMove(); // 长按屏幕滚轴移动
        }
        else
        {
            GyroMove();
        }
    }

    private void KeyMove()
    {
        // A touch drag must pass 3 either way to count; depth is checked before each step of 8
        // units per second, so it can pass 0 or 5 by one frame's step.
        if (Input.GetKey(KeyCode.W) || XTouch.TMoveY>3f)
        {
            if (niezi.transform.localPosition.z < 5)
                niezi.Translate(Vector3.forward * Time.deltaTime * 8f);
        }
        else if (Input.GetKey(KeyCode.S) || XTouch.TMoveY<-3f)
        {
            if (niezi.transform.localPosition.z > 0)
                niezi.Translate(Vector3.forward * Time.deltaTime * -8f);
        }
    }

    /// <summary>
    /// 全局方向坐标转换到指定类局部坐标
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
    private void GyroMove()
    {
        if (Input.GetKey(KeyCode.W) || XTouch.TMoveY > 3f)
        {
            if (niezi.transform.localPosition.z < 8)
                niezi.Translate(Vector3.forward * Time.deltaTime * 8f);
        }
        else if (Input.GetKey(KeyCode.S) || XTouch.TMoveY < -3f)
        {
            if (niezi.transform.localPosition.z > 3.75f)
                niezi.Translate(Vector3.forward * Time.deltaTime * -8f);
        }
        float _gy = gy;
        if(gy < -60)
        {
            _gy = -60;
        }
        else if(gy > 60)
        {
            _gy = 60;
        }
        // Yaw clamped to ±60 degrees becomes ±90 degrees of roll with the sign flipped: gy = 30
        // gives z = -45.
        float z = 90 * (-_gy/60);
        var p = RotatePointAroundPivot(org_localmove_rot, center.localPosition, new Vector3(0,0,z));
        // Only x and y come from the rotated start position; depth is left to the key or touch
        // input above.
        niezi.localPosition = new Vector3(p.x, p.y, niezi.localPosition.z);
        niezi.rotation = Quaternion.Euler(0, 0, z);
    }

    #endregion

    #region Drog
    void UpdateDrog()
    {
        if (ForceTouchMove)
        {
            KeyDrog(); // 长按屏幕滚轴移动
        }
        else
        {
            GyroDrog();
        }
    }

    private void KeyDrog()
    {
        int updown = 0; // 标记 up or down
        Vector3 move_dv = Vector3.zero;
        if (Input.GetKey(KeyCode.S))
        {
            move_dv = Vector3.up*Time.deltaTime*0.5f;
            updown = -1;
        }
        if(XTouch.TMoveY > 0 && pushbtn.IsDown)
        {
            move_dv = Vector3.up*Time.deltaTime * XTouch.TMoveY * 0.1f;
            updown = -1;
        }
        niezi.Translate(move_dv);
        var xyz = new Vector3(-1,0,1);
        // The dirt point moves along (-1, 0, 1) by 0.35 of the lift: a 0.1 lift gives (-0.035, 0,
        // 0.035).
        Vector3 lastmove = xyz * move_dv.y * 0.35f; //垂直方向的 垂直方向
        dirt.MoveFFD(dropIndex, lastmove);
        if (updown != 0)
        {
            // onSound stays true for 0.7 seconds after each start, so steady movement plays the
            // sound in bursts instead of restarting it every frame.
            if(!onSound)
            {
                PlaySound();
            }
        }
    }


    void GyroDrog()
    {
        // Pitch is clamped between 40 and the grip pitch, and the tool moves only when it falls
        // below the lowest value seen, so the lift never reverses. With a grip at or below 40, _gx
        // always equals lastaz and the method returns before dividing by drogratetotal.
        float _gx = gx;
        if (_gx < 40)
        {
            _gx = 40;
        }
        if (_gx > dropStartGyroX)
        {
            _gx = dropStartGyroX;
        }
        if (_gx >= lastaz)
        {
            return;
        }
        
        lastaz = _gx;
        // The step runs from the current height to a target 0.52 higher at 40 degrees: with a grip
        // at 60 and _gx at 50 the target is drogstarty + 0.26.
        float moveval = ((dropStartGyroX - _gx)/drogratetotal)*0.52f + drogstarty - niezi.localPosition.y;
        Vector3 move_dv = Vector3.up * moveval;
        niezi.Translate(move_dv, Space.World);
        var xyz = new Vector3(-1,0,1);
        Vector3 lastmove = xyz * move_dv.y * 0.35f; //垂直方向的 垂直方向
        dirt.MoveFFD(dropIndex, lastmove);
        
        if(!onSound)
        {
            PlaySound();
        }
    }

    #endregion

    #region Out
    
    void UpdateOut()
    {
        if (ForceTouchMove)
        {
            KeyOut(); // 长按屏幕滚轴移动
        }
        else
        {
            GyroOut();
        }
    }

    private void KeyOut()
    {
        // && binds tighter than ||, so W passes alone while touch needs the held button; speed is
        // TMoveY * 0.5, so its sign sets the direction.
        if (Input.GetKey(KeyCode.W) || XTouch.TMoveY > 0 && pushbtn.IsDown)
        {
            if (niezi.transform.localPosition.z < outstartz)
                niezi.Translate(Vector3.forward * Time.deltaTime * XTouch.TMoveY * 0.5f);
        }
        else if (Input.GetKey(KeyCode.S) || XTouch.TMoveY < 0 && pushbtn.IsDown)
        {
            if (niezi.transform.localPosition.z > -3)
                niezi.Translate(Vector3.forward * Time.deltaTime * XTouch.TMoveY * 0.5f);
        }
    }

    private void GyroOut()
    {
        float _gx = gx;
        if (_gx < 20)
        {
            _gx = 20;
        }
        else if (_gx > 40)
        {
            _gx = 40;
        }

        float rate = (_gx - 20) / (40 - 20);
        float len = outstartz - 3.75f;
        // Pitch 20 to 40 maps depth 3.75 to outstartz: with outstartz 7 and pitch 30, z = 3.75 +
        // 0.5 * 3.25 = 5.375.
        float z = 3.75f + rate * len;
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, z);
    }

    #endregion

    #region Sound
    bool onSound;
    public void PlaySound()
    {
        SoundPlayer.Play();
        onSound = true;
        // The handle in ct lets ExitDrog and EnterOut cancel the pending pause.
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
        AudioClip clip = Resources.Load<AudioClip>("Sounds/2");
        SoundPlayer.clip = clip;
        SoundPlayer.PlayOneShot(clip);
    }
    #endregion

    /// <summary>
    /// 围绕欧拉角旋转
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 euler)
    {
        var dir = point - pivot;
        // With the pivot at the origin, (1, 0, 0) turned by z = 90 gives about (0, 1, 0).
        return Quaternion.Euler(euler) * dir + pivot;
    }

    Quaternion GyroRotation()
    {
        var r = Input.gyro.attitude;
        return new Quaternion(r.x, r.y, -r.z, -r.w);
    }

    private const float lowPassFilterFactor = 0.2f;
    float m_localmovez;
    float m_localrotz;
    Vector3 org_localmove_rot;
    Vector3 m_localmove_rot;
    float m_localdrogy; 
    float drogstarty;
    float outstartz;
    float plus;
    Gyroscope go;

    IEnumerator EnterAniHide()
    {
        yield return new WaitForSeconds(3);
        enterani_go.SetActive(false);
    }

    #region GyroMove
    float lastrotz;
    float drogratetotal;
    Coroutine ct;
    #endregion

    IEnumerator ResetRot()
    {
        yield return new WaitForSeconds(3.1f);
        MSP_Input.OrientationSensors.SetHeading(0);
    }
    //陀螺仪数据
    float gx,gy,gz;
    public Text t1, t2, t3;
    void UpdateGyro()
    {
        gtrans.rotation = MSP_Input.OrientationSensors.GetRotation();
        gx = gtrans.rotation.eulerAngles.x;
        gy = gtrans.rotation.eulerAngles.y;
        gz = gtrans.rotation.eulerAngles.z;
        // eulerAngles lie in 0 to 360, so values above 180 drop by 360: 350 becomes -10, the
        // signed form the clamps in the phase updates expect.
        gx = gx > 180 ? gx - 360 : gx;
        gy = gy > 180 ? gy - 360 : gy;
        gz = gz > 180 ? gz - 360 : gz;
        t1.text = gx + "";
        t2.text = gy + "";
        t3.text = gz + "";
    }
}
