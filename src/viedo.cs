/*
 * Runs a three-step cleaning sequence. Each step shows one tool and hides the dirt of earlier
 * steps. The player moves the tool to its target, holds the push button to play the drag
 * animations, then pulls the tool out past its finish depth. Update polls drogstate every frame,
 * and coroutines add the timed gaps between phases. step1..step3, gongjus and dirts are indexed by
 * step, so they need at least maxstep + 1 entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class viedo : MonoBehaviour
{
    /// <summary>
    /// Looked up with FindObjectOfType on first access, and null if the scene has no viedo.
    /// </summary>
    static viedo singleton;
    public static viedo Instance
    {
        get
        {
            if (singleton == null)
            {
                singleton = GameObject.FindObjectOfType<viedo>();
            }
            return singleton;
        }
    }

    /// <summary>
    /// Starts at -1 so that the first Nextstep, called from Start, moves to step 0.
    /// </summary>
    private int step = -1;
    private int maxstep = 2;

    public GameObject maincam;
    public GameObject enterani_go;
    public GameObject finish_go;

    public viedo_ui ui;

    public GameObject[] step1;
    public GameObject[] step2;
    public GameObject[] step3;
    private List<GameObject[]> stepobjs;

    public viedo_ctrl ctrl;

    public viedo_dirt[] dirts;
    public viedo_gongju[] gongjus;

    /// <summary>
    /// Shared phase flag: 0 waits for the tool to reach its target, 1 plays the drag animation, and
    /// 2 waits for the tool to be pulled out.
    /// </summary>
    private int drogstate; // 0=normal  1=indrog   2=outdrog

    void Start()
    {
        finish_go.SetActive(false);
        
        maincam.gameObject.SetActive(false);

        InitstepObjs();
        // Must follow InitstepObjs, because Nextstep reads stepobjs.
        Nextstep();
        StartCoroutine(EnterAniHide());
        StartCoroutine(showui());
        ui.gameObject.SetActive(false);
    }

    void Update()
    {
        if (drogstate == 0)
        {        
            CheckCanDrog();
            CheckEnterDrog();  
        }
        if (drogstate == 2)
        {         
            CheckIsFinish();
        }
    }

    void InitstepObjs()
    {

        stepobjs = new List<GameObject[]>();
        stepobjs.Add(step1);
        stepobjs.Add(step2);
        stepobjs.Add(step3);
    }

    void Nextstep()
    {

        int oldstep=step;
        step++;

        // 工具
        for (int i = 0; i < gongjus.Length; i++)
        {
            // Only the current step's tool is active.
            gongjus[i].gameObject.SetActive(i==step);
        }
        // 垃圾
        for (int i = 0; i < dirts.Length; i++)
        {
            // Dirt for the current and later steps stays visible; for example, at step 1 dirts[0]
            // is hidden while dirts[1] and dirts[2] are shown.
            dirts[i].gameObject.SetActive(i>=step);
        }

        // The range check skips the first call, where oldstep is -1.
        if (oldstep >= 0 && oldstep < stepobjs.Count)
        {
            foreach (var item in stepobjs[oldstep])
            {
                item.SetActive(false);
            }
        }

        // Step 3 means all three steps are done.
        if (step > maxstep)
        {
            ctrl.pushbtn.HideBtn();
            ui.gameObject.SetActive(false);
            finish_go.SetActive(true);
        }
        else
        {
            StepEnterMove();
            ui.Nextstep(step);          
        }

    }

    public void StepEnterMove()
    {
        drogstate = 0;
        // The rotation gesture now turns this step's tool center.
        ctrl.rotCenterObj = gongjus[step].center.gameObject;
        ctrl.EnterMove();
        dirts[step].EnterMove();
        gongjus[step].EnterMove();  
    }

    public void StepEnterDrog()
    {

        drogstate = 1;

        gongjus[step].MoveToAnipos();
        // The coroutine waits 0.3 seconds, the length of the tween in MoveToAnipos, before
        // starting the animations.
        StartCoroutine(WaitGongjuMove());

    }

    IEnumerator WaitGongjuMove()
    {
        yield return new WaitForSeconds(0.3f);
        // 动画
        ctrl.EnterDrog();
        dirts[step].EnterDrog();
        gongjus[step].EnterDrog();

        // The out phase begins once the dirt animation's configured length has passed.
        StartCoroutine(LaterEnterOut(dirts[step].ani_time));
    }

    public void StepEnterOut()
    {
        drogstate = 2;
        // 动画
        ctrl.EnterOut();
        dirts[step].EnterOut();
        gongjus[step].EnterOut();
    }


    void CheckCanDrog()
    {
        if (gongjus[step].CanDrog())
        {
            ctrl.pushbtn.ShowBtn();
        }
        else
        {
            ctrl.pushbtn.HideBtn();
        }

    }

    void CheckEnterDrog()
    {
        if (drogstate == 0 && ctrl.pushbtn.isOnLong)
        {
            StepEnterDrog();
        }
    }

    void CheckIsFinish()
    {
        if (gongjus[step].IsFinish())
        {
            Nextstep();
            // Controls are disabled for one second after each step change.
            StartCoroutine(LateCanCtrl());
        }
    }

    IEnumerator LaterEnterOut(float time)
    {
        yield return new WaitForSeconds(time);
        // Steps before maxstep go through the pull-out phase; the last step skips it and advances
        // straight to the finish.
        if (step < maxstep)
        {
            StepEnterOut();
        }
        else
        {
            Nextstep();
        }
    }

    IEnumerator LateCanCtrl()
    {
        ctrl.CantCtrl();
        yield return new WaitForSeconds(1f);
        ctrl.CanCtrl();
    }

    IEnumerator EnterAniHide()
    {
        yield return new WaitForSeconds(3f);
        enterani_go.SetActive(false);
    }

    IEnumerator showui()
    {
        yield return new WaitForSeconds(2.3f);
        maincam.gameObject.SetActive(true);
        ui.gameObject.SetActive(true);
    }

}
