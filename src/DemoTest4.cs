/*
 * Runs the same three-state tool-on-dirt machine from device orientation: steer, press into the
 * dirt while pushbtn is held, then pull the dirt back. It adds ForceTouchMove, on by default,
 * which swaps tilt control in every state for keyboard keys or XTouch drag values. Entering and
 * leaving states still works as in LateUpdate, and EnterDrog still records gx even when the press
 * is then driven by drag. The touch paths bound the tool's z by checks before each step, while the
 * tilt paths compute z directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DemoTest4 : MonoBehaviour
{
    public Transform gtrans;
    public Transform center;
    public Transform niezi;
    public Animator niezi_ani;
    public OnPressBtn pushbtn;
    public Button resetbtn;
    public Dirt dirt;
    public AudioSource SoundPlayer;
    public GameObject enterani_go;
    /// <summary>
    /// Supplies the drag amounts TMoveX and TMoveY read by KeyMove, KeyDrog and KeyOut.
    /// </summary>
    public XTouchMove XTouch;
    public Text t1, t2, t3;

    bool ondirt = false;
    /// <summary>
    /// When true, each state's update takes keyboard and drag input and returns before the tilt
    /// method.
    /// </summary>
    public bool ForceTouchMove = true;
    // 0 : steering move
    // 1 : move down to keep the drog on the floor
    // 2 : drog dropped , waste aways
    int drogstate = 0;
    bool pushisdown = false;
    int dropIndex; // the control point index
    Vector3 dropStartPos;
    float dropStartGyroX;
    /// <summary>
    /// Lowest accepted gx in state 1; GyroDrog acts only when the tilt falls below it, so the press
    /// only deepens.
    /// </summary>
    float lastaz;
    // steering move
    float m_localmovez;
    float m_localrotz;
    /// <summary>
    /// Fixed base point for GyroMove's rotation about center, captured once in Start.
    /// </summary>
    Vector3 org_localmove_rot;
    Vector3 m_localmove_rot;
    float m_localdrogy;
    //down fixed
    float drogstarty;
    // out 
    float outstartz;
    float plus;
    bool onSound = false;
    const float lowPassFilterFactor = 0.2f;
    Gyroscope go;
    float lastrotz;
    /// <summary>
    /// Tilt span from the press start down to 40, the divisor that scales GyroDrog's depth onto
    /// 0..0.52.
    /// </summary>
    float drogratetotal;
    /// <summary>
    /// Pending StopSound coroutine, cancelled when state 1 ends.
    /// </summary>
    Coroutine ct;
    /// <summary>
    /// lastaz starts at 45, and the heading is zeroed by the reset button and again by ResetRot.
    /// </summary>
    void Start()
    {
        resetbtn.onClick.AddListener(() => { MSP_Input.OrientationSensors.SetHeading(0); });
        lastaz = 45;
        m_localmovez = niezi.localPosition.z;
        m_localmove_rot = org_localmove_rot = niezi.localPosition;
        m_localrotz = 0;
        StartCoroutine("ResetRot");
        StartCoroutine("EnterAniHide");
    }
    /// <summary>
    /// State changes are tested before the update, so the new state's update runs in the same
    /// frame. Release is tested before distance, so letting go always restores the tool.
    /// </summary>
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
        else if (drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)
        {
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
    void EnterDrog()
    {
        Debug.Log("EnterDrog");
        drogstate = 1;
        dropIndex = FindDropIndex();
        dropStartPos = niezi.localPosition;
        drogstarty = m_localdrogy = niezi.localPosition.y;
        // Starting with lastaz equal to the press tilt means GyroDrog moves nothing until the
        // device tilts further.
        lastaz = dropStartGyroX = gx;
        drogratetotal = dropStartGyroX - 40;
        // No smoothing during the press so tilt takes effect at once.
        MSP_Input.OrientationSensors.SetSmoothingTime(0);
        niezi_ani.Play("niezijia", 0, 0);
    }

    /// <summary>
    /// Cancels the sound and its pending pause, resets the dirt and returns the tool to
    /// dropStartPos.
    /// </summary>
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
        // Far limit for both KeyOut and GyroOut in state 2.
        outstartz = niezi.localPosition.z;
        if (onSound)
        {
            // Cancels the pending StopSound, whose Pause would also cut off the finishing sound.
            StopCoroutine(ct);
            onSound = false;
        }
        PlaySoundOver();
        drogstate = 2;
        // The dirt now follows the tool.
        dirt.transform.SetParent(niezi);
    }
    /// <summary>
    /// Entering any collider without "dirt" in its name clears the flag.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Contains("dirt"))
        {
            ondirt = true;
        }
        else
        {
            ondirt = false;

        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name.Contains("dirt"))
        {
            ondirt = false;
        }
    }
    /// <summary>
    /// Always control point 0.
    /// </summary>
    int FindDropIndex()
    {
        return 0;
    }
    void UpdateMove()
    {
        if (ForceTouchMove)
        {
            KeyMove();
            return;
        }
        GyroMove();
    }

    /// <summary>
    /// A drag beyond 3 in either axis counts as the matching key. The z limits 8 and 3.75 are
    /// tested before the step, so z can pass them by one frame's step. Turning is 200 degrees per
    /// second around center.
    /// </summary>
    private void KeyMove()
    {
        if (Input.GetKey(KeyCode.W) || XTouch.TMoveY > 3f)
        {
            if (niezi.transform.localPosition.z < 8)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * 8);
            }
        }
        else if (Input.GetKey(KeyCode.S) || XTouch.TMoveY < -3f)
        {
            if (niezi.transform.localPosition.z > 3.75f)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * -8);

            }
        }
        if (Input.GetKey(KeyCode.A) || XTouch.TMoveX < -3f)
        {
            niezi.RotateAround(center.position, Vector3.forward, -200 * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.D) || XTouch.TMoveX > 3f)
        {
            niezi.RotateAround(center.position, Vector3.forward, 200 * Time.deltaTime);
        }
    }
    /// <summary>
    /// gx in 20..70 maps to z 3.75..8.0 (gx 45 gives 5.875), and gy in -60..60 maps to a turn of
    /// +90..-90 about center (gy 30 gives -45).
    /// </summary>
    private void GyroMove()
    {
        float gxv = gx;
        if (gxv < 20)
        {
            gxv = 20;
        }
        else if (gxv > 70)
        {
            gxv = 70;
        }
        float gxp = (gxv - 20) / 50;
        float range = 4.25f;
        float z = 3.75f + (gxp * range);
        lastaz = gxv;
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, z);
        float gyv = gy;
        if (gyv < -60)
        {
            gyv = -60;
        }
        else if (gyv > 60)
        {
            gyv = 60;
        }
        float rz = 90 * (-gyv / 60);

        Vector3 p = RotatePointAroundPivot(org_localmove_rot, center.localPosition, new Vector3(0, 0, rz));
        niezi.localPosition = new Vector3(p.x, p.y, niezi.localPosition.z);
        niezi.rotation = Quaternion.Euler(0, 0, rz);
    }

    void UpdateDrog()
    {
        if (ForceTouchMove)
        {
            KeyDrog();
            return;
        }
        GyroDrog();
    }
    /// <summary>
    /// Without S or a drag, dir stays zero, so the dirt gets a zero offset and no sound starts.
    /// Otherwise, the control point moves by (-1, 0, 1) times 0.35 of the upward step.
    /// </summary>
    private void KeyDrog()
    {
        Vector3 dir = Vector3.zero;
        int updown = 0;
        if (Input.GetKey(KeyCode.S))
        {
            dir = Vector3.up * Time.deltaTime * 0.5f;
            updown = -1;
        }
        // Any upward drag does the same as the S key. Both set updown to -1 and move the tool up by
        // the same amount, and later checks win.
        if (XTouch.TMoveY > 0)
        {
            dir = Vector3.up * Time.deltaTime * 0.5f;
            updown = -1;
        }
        niezi.Translate(dir);
        Vector3 of = new Vector3(-1, 0, 1) * dir.y * 0.35f;
        dirt.MoveFFD(dropIndex, of);
        if (updown != 0)
        {
            if (!onSound)
            {
                PlaySound();
            }
        }

    }
    /// <summary>
    /// gv is clamped to 40..dropStartGyroX and used only when below lastaz. The depth is (start -
    /// gv) / drogratetotal * 0.52; a start of 60 and gv 50 give 0.26. A start at or under 40 always
    /// returns early, so the divisor is never zero or negative there.
    /// </summary>
    void GyroDrog()
    {
        // rotate z down
        float gv = gx;
        if (gv < 40)
        {
            gv = 40;
        }
        if (gv > dropStartGyroX)
        {
            gv = dropStartGyroX;
        }
        if (gv >= lastaz)
            return;
        lastaz = gv;


        float plus = (dropStartGyroX - gv) / drogratetotal * 0.52f;
        // The target height drogstarty + plus minus the current y sets the depth absolutely.
        Vector3 p = new Vector3(0, plus + drogstarty - niezi.localPosition.y, 0);
        niezi.Translate(p, Space.World);
        Vector3 of = new Vector3(-1, 0, 1) * p.y * 0.35f;
        dirt.MoveFFD(dropIndex, of);
        if (!onSound)
        {
            PlaySound();
        }
    }

    void UpdateOut()
    {
        if (ForceTouchMove)
        {
            KeyOut();
            return;
        }
        GyroOut();

    }
    /// <summary>
    /// Here any nonzero drag counts, unlike the threshold of 3 in KeyMove. z moves at 8 per second
    /// between 3.75 and outstartz, checked before each step.
    /// </summary>
    private void KeyOut()
    {
        if (Input.GetKey(KeyCode.W) || XTouch.TMoveY > 0)
        {
            if (niezi.transform.localPosition.z < outstartz)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * 8);
            }
        }
        else if (Input.GetKey(KeyCode.S) || XTouch.TMoveY < 0)
        {
            if (niezi.transform.localPosition.z > 3.75f)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * -8);
            }
        }

    }
    /// <summary>
    /// gx in 20..40 maps onto z from 3.75 to outstartz; with outstartz 7.75, gx 30 gives 5.75.
    /// </summary>
    private void GyroOut()
    {
        float gxv = gx;
        if (gxv < 20)
        {
            gxv = 20;
        }
        else if (gxv > 40)
        {
            gxv = 40;
        }
        float gxp = (gxv - 20) / 20;
        float range = outstartz - 3.75f;
        float z = 3.75f + (gxp * range);
        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, z);
    }
    /// <summary>
    /// Components of a world direction along the transform's right, up and forward axes, without
    /// scale.
    /// </summary>
    Vector3 VectorFromWorldToLocal(Vector3 worldDirection, Transform localCoord)
    {
        float wx = Vector3.Dot(worldDirection, localCoord.right);
        float wy = Vector3.Dot(worldDirection, localCoord.up);
        float wz = Vector3.Dot(worldDirection, localCoord.forward);
        return new Vector3(wx, wy, wz);
    }

    /// <summary>
    /// Plays for 0.7 seconds until StopSound pauses it; onSound keeps callers from restarting it
    /// meanwhile.
    /// </summary>
    public void PlaySound()
    {
        SoundPlayer.Play();
        onSound = true;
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
        // Assigning the clip makes later PlaySound calls use it too.
        SoundPlayer.clip = clip;
        SoundPlayer.PlayOneShot(clip);
    }

    /// <summary>
    /// Offsets from the pivot, rotates the offset, and adds the pivot back; (1,0,0) about the
    /// origin by (0,0,90) gives (0,1,0).
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 euler)
    {
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(euler) * dir;
        point = dir + pivot;
        return point;
    }
    Quaternion GyroRotation()
    {
        Quaternion q = Input.gyro.attitude;
        // The attitude with z and w negated.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }
    float gx, gy, gz;
    /// <summary>
    /// Angles above 180 become negative, for example 350 becomes -10, so the ranges used elsewhere
    /// are signed tilts. The values are also shown in t1, t2 and t3.
    /// </summary>
    void UpdateGyro()
    {
        gtrans.rotation = MSP_Input.OrientationSensors.GetRotation();

        gx = gtrans.rotation.eulerAngles.x;
        gy = gtrans.rotation.eulerAngles.y;
        gz = gtrans.rotation.eulerAngles.z;
        gx = gx > 180 ? (gx - 360) : gx;
        gy = gy > 180 ? (gy - 360) : gy;
        gz = gz > 180 ? (gz - 360) : gz;
        t1.text = "" + gx;
        t2.text = "" + gy;
        t3.text = "" + gz;
    }

    IEnumerator ResetRot()
    {
        yield return new WaitForSeconds(2.3f);
        MSP_Input.OrientationSensors.SetHeading(0);
    }

    IEnumerator EnterAniHide()
    {
        yield return new WaitForSeconds(3);
        enterani_go.SetActive(false);
    }
}
