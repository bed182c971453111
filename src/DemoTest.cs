/*
 * Runs a three-phase tool control with motion driven only by orientation. Each LateUpdate reads
 * the sensor into signed angles, tests for a phase change, then runs the placing, pulling or
 * withdrawing update for drogstate. While placing, pitch sets depth and yaw sets the angle around
 * center; while pulling, a falling pitch lifts the tool; while withdrawing, pitch draws it back.
 * The pull deforms up to three Dirt points, adding more the farther the tool gets from the grip
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DemoTest : MonoBehaviour
{
    public Transform gtrans;
    public Transform center, niezi, niezi_tar;
    public Animator niezi_ani;
    public OnPressBtn pushbtn;
    public Button resetbtn;
    public Dirt dirt;
    public AudioSource SoundPlayer;

    private void Start()
    {
        resetbtn.onClick.AddListener(() => {
            MSP_Input.OrientationSensors.SetHeading(0);
        });
        lastaz = 45;
        m_localmovez = niezi.localPosition.z;
        // org_localmove_rot holds the starting position that GyroMove turns around center every
        // frame.
        m_localmove_rot = org_localmove_rot = niezi.localPosition;
        m_localrotz = 0;
        StartCoroutine("ResetRot");
    }

    bool ondirt;
    int drogstate;
    bool pushisdown;
    int dropIndex;
    Vector3 dropStartPos;
    float dropStartGyroX;
    float lastaz;

    void LateUpdate()
    {
        UpdateGyro();
        if (drogstate == 0 && pushbtn.IsDown && ondirt)
        {
            EnterDrog();
        }
        else if (drogstate == 1 && !pushbtn.IsDown)
        {
            ExitDrog();
        }
        else if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 1.2f)
        {
            // Release is tested first, so letting go before the tool is 1.2 local units from the
            // grip position restores it; state 2 has no exit here.
            EnterOut();
        }

        if (drogstate == 0)
        {
            UpdateMove();
        }
        else if (drogstate == 1)
        {
            UpdateDrog();
        }
        else if (drogstate == 2)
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
        lastaz = dropStartGyroX = gx;
        // drogratetotal is the pitch span from the grip down to 40 degrees, the divisor in
        // GyroDrog; lastaz starts at the grip pitch, so nothing moves until it drops.
        drogratetotal = dropStartGyroX - 40;
        MSP_Input.OrientationSensors.SetSmoothingTime(0);
        niezi_ani.Play("niezijia", 0, 0);
    }
    void ExitDrog()
    {
        Debug.Log("ExitDrog");
        MSP_Input.OrientationSensors.SetSmoothingTime(0.1f);
        if (onSound)
        {
            SoundPlayer.Stop();
            StopCoroutine(ct);
            onSound = false;
        }
        drogstate = 0;
        dirt.ResetToOrg();
        niezi.localPosition = dropStartPos;
        niezi_ani.Play("niezikai", 0, 0);
    }
    void EnterOut()
    {
        Debug.Log("EnterOut");
        MSP_Input.OrientationSensors.SetSmoothingTime(0.1f);
        // Records the depth at the moment the pull ends. GyroOut draws the tool back from it.
        outstartz = niezi.localPosition.z;
        if (onSound)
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
        if (other.gameObject.name.Contains("dirt"))
        {
            ondirt = true;
        }
        else
        {
            // Any other collider clears ondirt on entry, even while the tool is still inside a
            // dirt object.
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

    int FindDropIndex()
    {
        // Always 0, so the pull deforms points 0, 1 and 2.
        return 0;
    }
    #endregion


    #region Move

    void UpdateMove()
    {
        GyroMove();
    }

    private void KeyMove()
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
            // Rotates about world forward through center at 100 degrees per second.
            niezi.RotateAround(center.position, Vector3.forward, -100 * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            niezi.RotateAround(center.position, Vector3.forward, 100 * Time.deltaTime);
        }
    }

    private void GyroMove()
    {
        float _gx = gx;
        if(_gx < 20)
        {
            _gx = 20;
        }
        else if(_gx > 70)
        {
            _gx = 70;
        }

        // Pitch 20 to 70 maps depth -6 to -2.3: pitch 45 gives rate 0.5 and z = -4.15.
        float rate = (_gx - 20) / (70-20);
        float len = 3.7f;
        float z = -6 + rate*len;
        // lastaz is written here too, but EnterDrog replaces it before GyroDrog reads it.
        lastaz = _gx;
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, z);

        float _gy = gy;
        if(gy < -60)
        {
            _gy = -60;
        }
        else if(gy > 60)
        {
            _gy = 60;
        }

        // gy clamped to ±60 becomes up to ±90 degrees of roll with the sign flipped, so gy = -60
        // gives 90; only x and y come from the rotated start position.
        float z1 = 90 * (-_gy/60);
        var p = RotatePointAroundPivot(org_localmove_rot, center.localPosition, new Vector3(0,0,z1));
        niezi.localPosition = new Vector3(p.x, p.y, niezi.localPosition.z);
        niezi.rotation = Quaternion.Euler(0, 0, z1);
    }

    #endregion

    #region Drog
    void UpdateDrog()
    {
        GyroDrog();
    }

    private void KeyDrog()
    {
        int updown = 0; // 标记 up or down
        Vector3 move_dv = Vector3.zero;
        if (Input.GetKey(KeyCode.W))
        {
            move_dv = Vector3.up*Time.deltaTime*0.5f;
            updown = 1;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            move_dv = Vector3.up*Time.deltaTime*-0.5f;
            updown = -1;
        }
        niezi.Translate(move_dv);
        var xyz = new Vector3(-1,0,1);
        // Unlike GyroDrog, the dirt step here depends only on time and direction: 0.0565 per
        // second along (-1, 0, 1).
        Vector3 lastmove = xyz * Time.deltaTime * updown * 0.0565f;//垂直方向的 垂直方向
        dirt.MoveFFD(dropIndex, lastmove);
        // Points 1 and 2 join once the tool is 0.5 and 0.9 units from the grip position.
        if(drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)
        {
            dirt.MoveFFD(dropIndex+1, lastmove); 
        }
        if(drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.9f)
        {
            dirt.MoveFFD(dropIndex+2, lastmove); 
        }

        if (updown != 0)
        {
            if (!onSound)
            {
                PlaySound();
            }
        }
    }
    void GyroDrog()
    {
        // Clamped between 40 and the grip pitch; only a new lowest pitch moves the tool, so the
        // lift never reverses, and a grip at or below 40 never reaches the division.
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
        // The target height rises 1.6 over the full span: a grip at 60 with _gx at 50 gives
        // drogstarty + 0.8, and moveval is the step to it.
        float moveval = ((dropStartGyroX - _gx) / drogratetotal) * 1.6f + drogstarty - niezi.localPosition.y;
        Vector3 move_dv = Vector3.up * moveval;
        niezi.Translate(move_dv, Space.World);
        // A 0.1 lift moves each dirt point by (-0.009, 0, 0.009).
        Vector3 lastmove = new Vector3(-1, 0, 1) * move_dv.y * 0.09f;//垂直方向的 垂直方向
        dirt.MoveFFD(dropIndex, lastmove);
        // Points 1 and 2 follow once the tool is more than 0.3 and 0.5 units from the grip
        // position.
        if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.3f)
        {
            dirt.MoveFFD(dropIndex+1, lastmove); 
        }
        if(drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)
        {
            dirt.MoveFFD(dropIndex+2, lastmove); 
        }
        if (!onSound)
        {
            PlaySound();
        }
    }

    #endregion

    #region Out
    void UpdateOut()
    {
        GyroOut();
    }

    private void KeyOut()
    {
        if (Input.GetKey(KeyCode.W))
        {
            // Moves at 4 units per second, half the speed KeyMove uses.
            niezi.Translate(Vector3.forward * Time.deltaTime * 4);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            niezi.Translate(Vector3.forward * Time.deltaTime * -4);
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

        // With outstartz -3 and pitch 30, len is 5 and z = -5.5.
        float rate = (_gx - 20) / (40 - 20);
        // Pitch from 20 to 40 degrees maps depth from -8 up to outstartz, since -8 + (outstartz +
        // 8) = outstartz.
        float len = outstartz + 8;
        float z = -8 + rate * len;
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, z);
    }

    #endregion

    #region Sound
    bool onSound;
    public void PlaySound()
    {
        SoundPlayer.Play();
        onSound = true;
        // After 0.7 seconds StopSound pauses the clip and clears onSound, so steady movement plays
        // in bursts; ct lets ExitDrog and EnterOut cancel it.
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
        // The clip also becomes the source's main clip, which later PlaySound calls play.
        SoundPlayer.PlayOneShot(clip);
    }
    #endregion


    /// <summary>
    /// 全局方向坐标转换到指定类局部坐标
    /// </summary>
    Vector3 VectorFromWorldToLocal(Vector3 worldDirection, Transform localCoord)
    {
        float x = Vector3.Dot(worldDirection, localCoord.right);
        float y = Vector3.Dot(worldDirection, localCoord.up);
        float z = Vector3.Dot(worldDirection, localCoord.forward);
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// 围绕欧拉角旋转
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 euler)
    {
        var dir = point - pivot;
        // Rotates the offset from pivot and adds pivot back: (1, 0, 0) about the origin by z = 90
        // gives about (0, 1, 0).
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

    #region GyroMove
    float lastrotz;
    float drogratetotal;
    Coroutine ct;
    #endregion

    IEnumerator ResetRot()
    {
        // Zeroes the heading once, 2.3 seconds after Start.
        yield return new WaitForSeconds(2.3f);
        MSP_Input.OrientationSensors.SetHeading(0);
    }
    //陀螺仪数据
    float gx, gy, gz;
    public Text t1, t2, t3;
    void UpdateGyro()
    {
        gtrans.rotation = MSP_Input.OrientationSensors.GetRotation();
        gx = gtrans.rotation.eulerAngles.x;
        gy = gtrans.rotation.eulerAngles.y;
        gz = gtrans.rotation.eulerAngles.z;
        // Values above 180 drop by 360, so 350 becomes -10 and the clamps work on signed angles;
        // the Text fields must be assigned.
        gx = gx > 180 ? gx - 360 : gx;
        gy = gy > 180 ? gy - 360 : gy;
        gz = gz > 180 ? gz - 360 : gz;
        t1.text = gx + "";
        t2.text = gy + "";
        t3.text = gz + "";
    }


}
