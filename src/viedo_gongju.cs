/*
 * Moves one tool along its local forward axis from XTouchMove's vertical drag value during the
 * move and out phases. It tells viedo when it is near its target (CanDrog) or far enough along z
 * (IsFinish). viedo switches its phase through EnterMove, EnterDrog and EnterOut. In the drag
 * phase, a DOTween move and an animation place the tool instead.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class viedo_gongju : MonoBehaviour
{
    public float finish_pos_z = 2f;
    private float forwardspeed = 0.06f;

    public Transform trans_tar;
    public Transform center;
    public Animator ani_ctrl;
    public string ani_name;
    public float start_z;
    public float end_z;

    /// <summary>
    /// Uses the same phase numbering as viedo.drogstate and is kept in step by viedo's calls.
    /// </summary>
    private int drogstate; // 0=normal  1=indrog   2=outdrog

    void Start()
    {

    }

    void Update()
    {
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

    IEnumerator loglocalpos()
    {
        yield return new WaitForSeconds(2f);
        Debug.Log("===============");
        Debug.Log(transform.localPosition.x);
        Debug.Log(transform.localPosition.y);
        Debug.Log(transform.localPosition.z);
        StartCoroutine("loglocalpos");

    }

    public void EnterMove()
    {
        drogstate = 0;
    }

    public void EnterDrog()
    {
        drogstate = 1;
        if (ani_ctrl != null)
        {
            ani_ctrl.Play(ani_name, 0, 0.0f);
        }

    }

    public void EnterOut()
    {
        drogstate = 2;
        // Parents the target under the tool, so the target travels with the tool as it is pulled
        // out.
        trans_tar.SetParent(transform);
    }

    public void UpdateMove()
    {
        XTouchMove XTouch = viedo.Instance.ctrl.XTouch;
        // A dead zone of ±3 ignores small drags, and speed scales with TMoveY; for example, TMoveY
        // 10 at 60 fps moves 10 * 0.06 / 60 = 0.01 units per frame, and negative values move
        // backward.
        if (XTouch.TMoveY > 3)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * XTouch.TMoveY * forwardspeed, Space.Self);
        }
        else if (XTouch.TMoveY < -3)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * XTouch.TMoveY * forwardspeed, Space.Self);
        }
    }

    public void UpdateDrog()
    {

    }

    public void UpdateOut()
    {
        XTouchMove XTouch = viedo.Instance.ctrl.XTouch;
        if (XTouch.TMoveY > 3)
        {

            transform.Translate(Vector3.forward * Time.deltaTime * XTouch.TMoveY * forwardspeed, Space.Self);
        }
        else if (XTouch.TMoveY < -3)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * XTouch.TMoveY * forwardspeed, Space.Self);
        }
    }


    public void MoveToAnipos()
    {
        // Both tweens last 0.3 seconds, matching viedo's wait before the drag animations.
        transform.DOMove(trans_tar.position, 0.3f);
        transform.DORotate(trans_tar.rotation.eulerAngles, 0.3f);
    }
    public bool CanDrog()
    {
        bool candrog = false;
        // Being within 0.05 world units counts as reached; without a target the tool can never
        // drag.
        if (trans_tar != null && Vector3.Distance(transform.position, trans_tar.position) <= 0.05f)
        {
            candrog = true;
        }
        return candrog;
    }

    public bool IsFinish()
    {
        // Compares local z, so finish_pos_z is measured in the parent's space.
        return transform.localPosition.z >= finish_pos_z;
    }
}
