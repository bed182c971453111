/*
 * Drives niezi through a three-state machine each LateUpdate. In state 0 it moves along local z,
 * in state 1 it is lifted while Dirt.MoveFFD deforms the dirt, and in state 2 the dirt is parented
 * to it and it can be pulled back. State 1 starts when pushbtn is held while the trigger touches
 * an object whose name contains "dirt". Releasing the button there restores dirt and position, and
 * moving more than 0.5 units from the start enters state 2. ForceTouchMove selects key/XTouch
 * input; otherwise the angles that UpdateGyro reads from OrientationSensors drive movement.
 */
using MSP_Input;
using System.Collections;
using UnityEngine;

public class DemoCtrl1 : MonoBehaviour
{
    public Transform gtrans;
    public Transform center;
    public Transform niezi;
    public Animator niezi_ani;
    public OnPressBtn pushbtn;
    public UnityEngine.UI.Button resetbtn;
    public Dirt dirt;

    public AudioSource  SoundPlayer;

    public GameObject enterani_go;

    public bool ForceTouchMove = true;

    public XTouchMove XTouch;

  
    public UnityEngine.UI.Text t1;
    public UnityEngine.UI.Text t2;
    public UnityEngine.UI.Text t3;



    bool ondirt;
    int drogstate = 0;
    bool pushisdown = false;

    int dropIndex;
    /// <summary>
    /// Set in EnterDrog; LateUpdate measures the 0.5 distance for entering state 2 from it, and
    /// ExitDrog puts niezi back there.
    /// </summary>
    Vector3 dropStartPos;
    float dropStartGyroX;
    /// <summary>
    /// Lowest clamped pitch seen since EnterDrog; GyroDrog only lifts when pitch drops below it.
    /// </summary>
    float lastaz;

    private float m_localmovez;
    private float m_localrotz;
    private Vector3 org_localmove_rot;
    private Vector3 m_localmove_rot;

    private float m_localdrogy;
    private float drogstarty;

    private float outstartz;

    private float plus;

    bool onSound;
    /// <summary>
    /// Starts two one-shot timers by name: ResetRot zeroes the heading after 2.3 s, and
    /// EnterAniHide hides enterani_go after 3 s.
    /// </summary>
    void Start()
    {      
        lastaz = 45;
        m_localmovez = niezi.localPosition.z;
        m_localmove_rot = org_localmove_rot = niezi.localPosition;
        m_localrotz = 0;

        StartCoroutine("ResetRot");
        StartCoroutine("EnterAniHide");
    }
    const float lowPassFilterFactor = 0.2f;
    Gyroscope go;

    float lastrotz;
    float drogratetotal;

    // Update is called once per frame
    void LateUpdate()
    {
        UpdateGyro();

        // Transitions run before the dispatch below, so a newly entered state is updated in the
        // same frame; the else-if chain allows one transition per frame, and in state 1 a released
        // button wins over the distance check.
        if(drogstate == 0 && pushbtn.IsDown && ondirt)
        {
            EnterDrog();
        }else if(drogstate == 1 && !pushbtn.IsDown)
        {
            ExitDrog();
        }else if(drogstate == 1 && Vector3.Distance(dropStartPos, niezi.transform.localPosition) > 0.5f)
        {
            EnterOut();
        }

        if(drogstate == 0)
        {
            UpdateMove();
        }else if(drogstate == 1)
        {
            UpdateDrog();
        }else if(drogstate == 2)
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
        dropStartGyroX = gx;

        lastaz = dropStartGyroX;
        // Pitch span that GyroDrog maps to the full lift: starting at 60 degrees gives 20, so
        // pitch 40 means full lift.
        drogratetotal = dropStartGyroX - 40;

        MSP_Input.OrientationSensors.SetSmoothingTime(0);


        niezi_ani.Play("niezijia", 0, 0);
    }
    void ExitDrog()
    {
        Debug.Log("ExitDrog");

        MSP_Input.OrientationSensors.SetSmoothingTime(0.1f);

        // Stops the clip and the pending StopSound together, so that coroutine's later Pause
        // cannot hit the next sound.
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
        // Upper z bound for KeyOut and GyroOut, so niezi can be pulled back but not pushed past
        // where the lift ended.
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

    /// <summary>
    /// Entering any trigger whose name lacks "dirt" clears ondirt, even while niezi is still inside
    /// a dirt trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.name.Contains("dirt"))
        {


            ondirt = true;
            return;
        }


        ondirt = false;
    }
    void OnTriggerExit(Collider other)
    {

        if (other.gameObject.name.Contains("dirt"))
        {
        
            ondirt = false;
        }
    }


    int FindDropIndex()
    {

        return 0;
    }

    void UpdateMove()
    {
        if(ForceTouchMove)   
        {
            KeyMove();
        }else 
        { 
            GyroMove();
        }
    }

    /// <summary>
    /// W moves forward at 8 units/s while z is below 5.5, and S moves back while z is above 2.2;
    /// the bound is checked before the step, so z can pass it by one frame's move.
    /// </summary>
    void KeyMove()
    {
        if (Input.GetKey(KeyCode.W))
        {
            if (niezi.transform.localPosition.z < 5.5f)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * 8f);
            }

        }else if (Input.GetKey(KeyCode.S))
        {
            if (niezi.transform.localPosition.z > 2.2f)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * (-8f));
            }
        }
    }

    /// <summary>
    /// Clamps pitch to [20, 70] and maps it linearly onto z in [2.2, 5.5], setting z outright each
    /// frame: pitch 45 gives zs 0.5 and z 3.85.
    /// </summary>
    void GyroMove()
    {

        float gx = this.gx;

        if (gx < 20)
        {
            gx = 20;
        }
        else if (gx > 70)
        {
            gx = 70;
        }

        float zs = (gx - 20) / 50;


        float scale = 3.3f;

        float newz = 2.2f + zs * scale;


        lastaz = gx;

        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, newz);
    }

    void UpdateDrog()
    {
        if (ForceTouchMove)
            KeyDrog();
        else
            GyroDrog();
    }

    /// <summary>
    /// S or an upward XTouch drag lifts niezi 0.5 units/s along its local up, and the dirt moves by
    /// 0.35 of that lift along (-1,0,1): a 0.01 lift moves it (-0.0035, 0, 0.0035).
    /// </summary>
    void KeyDrog()
    {

        Vector3 dir = Vector3.zero;
        int playsoundif = 0;

        if (Input.GetKey(KeyCode.S))
        {

            dir = Vector3.up * Time.deltaTime;
            dir *= 0.5f;
            playsoundif = -1;
        }

      
        {
            // Assigns the same value as the S branch, so key and touch together do not lift
            // faster.
            if (XTouch.TMoveY > 0)
            {
            

                dir = Vector3.up * Time.deltaTime;
                dir *= 0.5f;
                playsoundif = -1;
            }
          
        }

        niezi.Translate(dir);
        Vector3 dir2 = new Vector3(-1, 0, 1) * dir.y * 0.35f;

        dirt.MoveFFD(dropIndex, dir2);
        
        if (playsoundif != 0 && !onSound)
        {
            PlaySound();
        }
    }

    /// <summary>
    /// Maps pitch falling from dropStartGyroX toward 40 onto a target lift of 0 to 0.52 and moves
    /// niezi by the difference between that target and the current lift. Start 60, pitch 50: rate
    /// 0.5, target 0.26; at a lift of 0.1 niezi moves up 0.16.
    /// </summary>
    void GyroDrog()
    {
        float gx = this.gx;
        if(gx < 40)
            gx = 40;
        if (gx > dropStartGyroX)
            gx = dropStartGyroX;

        if(gx < lastaz)
        {
            lastaz = gx;

            float rate = (dropStartGyroX - gx) / drogratetotal;
            float setfac = rate * 0.52f;


            float t = niezi.localPosition.y - drogstarty;
            Vector3 dir = Vector3.up * (setfac - t);


            niezi.Translate(dir, Space.Self);

            Vector3 dir2 = new Vector3(-1, 0, 1) * dir.y * 0.35f;

            dirt.MoveFFD(dropIndex, dir2);

            if (!onSound)
                PlaySound();
        }

    }

    void UpdateOut()
    {
        if (ForceTouchMove)
            KeyOut();
        else
            GyroOut();
    }

    void KeyOut()
    {
        if (Input.GetKey(KeyCode.W) || XTouch.TMoveY > 0.0f)
        {
            if (niezi.transform.localPosition.z < outstartz)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * 8f);
            }

        }
        else if (Input.GetKey(KeyCode.S) || XTouch.TMoveY < 0.0f)
        {
            if (niezi.transform.localPosition.z > 3.75f)
            {
                niezi.Translate(Vector3.forward * Time.deltaTime * (-8f));
            }
        }
    }
    /// <summary>
    /// Maps pitch clamped to [20, 40] onto z from 3.75 to outstartz: with outstartz 5.75, pitch 30
    /// gives z 4.75.
    /// </summary>
    void GyroOut()
    {
        float gx = this.gx;
        if (gx < 20)
        {
            gx = 20;
        }
        else if (gx > 40)
        {
            gx = 40;
        }

        float zs = (gx - 20) / 20;

        float scale = outstartz - 3.75f;

        float newz = 3.75f + zs * scale;

        niezi.localPosition = new Vector3(niezi.localPosition.x, niezi.localPosition.y, newz);
    }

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
        ct = StartCoroutine(StopSound());

    }

    Coroutine ct;
    IEnumerator StopSound()
    {
        yield return new WaitForSeconds(0.7f);

        SoundPlayer.Pause();
        onSound = false;
    }

    /// <summary>
    /// Also assigns the clip to SoundPlayer.clip, so later PlaySound calls play it instead of the
    /// earlier clip.
    /// </summary>
    public void PlaySoundOver()
    {
        AudioClip audioClip = Resources.Load<AudioClip>("Sounds/2");
        SoundPlayer.clip = audioClip;
        SoundPlayer.PlayOneShot(audioClip);
    }

    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 euler)
    {
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(euler) * dir;
        return dir + pivot;
    }


        Quaternion GyroRotation()
    {
        Quaternion orientation = Input.gyro.attitude;
        return new Quaternion(orientation.x, orientation.y, -orientation.z, -orientation.w);
    }

    float gx;
    float gy;
    float gz;

    /// <summary>
    /// Copies the OrientationSensors rotation onto gtrans and wraps each Euler angle from [0, 360)
    /// to (-180, 180], so 350 becomes -10 and the clamps elsewhere see signed values.
    /// </summary>
    void UpdateGyro()
    {
        gtrans.rotation = OrientationSensors.GetRotation();

        gx = gtrans.rotation.eulerAngles.x;
        gy = gtrans.rotation.eulerAngles.y;
        gz = gtrans.rotation.eulerAngles.z;

        gx = gx > 180f ? gx-360f :gx;
        gy = gy > 180f ? gy-360f : gy;
        gz = gz > 180f ? gz-360f : gz;
    }


    IEnumerator ResetRot()
    {
        yield return new WaitForSeconds(2.3f);

        OrientationSensors.SetHeading(0);
    }

    IEnumerator EnterAniHide()
    {
        yield return new WaitForSeconds(3f);
        enterani_go.SetActive(false);
    }
}
