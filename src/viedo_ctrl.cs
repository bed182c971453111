/*
 * Holds the input pieces shared by viedo and viedo_gongju: the camera reset button, a one-finger
 * rotate gesture that spins rotCenterObj, the push button and XTouchMove's vertical drag value.
 * viedo calls EnterMove, EnterDrog and EnterOut at each phase change, and CantCtrl and CanCtrl
 * around step changes.
 */
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;

public class viedo_ctrl : MonoBehaviour
{
    public viedo_camera cam;
    public XTouchMove XTouch;
    public OnPressBtn pushbtn;

    public Button resetbtn;
    [Tooltip("Rotate icon")]
    public GameObject RotateIcon;
    public GameObject forwardIcon;

    public GameObject rotCenterObj;

    public GameObject[] canctrls;
    void Start()
    {
        resetbtn.onClick.AddListener(() =>
        {
            cam.SetHeading();
        });
        // The field initialiser has already created the gesture; it only starts receiving touches
        // once added to FingersScript here.
        FingersScript.Instance.AddGesture(rotationGesture);
        rotationGesture.StateUpdated += RotationGestureUpdated;
        rotationGesture.PlatformSpecificView = RotateIcon;
    }

    void Update()
    {

    }

    void RotationGestureUpdated(GestureRecognizer gesture)
    {
        if (gesture.State == GestureRecognizerState.Executing && rotCenterObj != null)
        {
            // Applies the negated delta about local z on every executing update; nothing turns
            // while rotCenterObj is null.
            rotCenterObj.transform.Rotate(0f, 0f, -rotationGesture.RotationDegreesDelta);  
        }
    }

    OneTouchRotateGestureRecognizer rotationGesture = new OneTouchRotateGestureRecognizer();

    public void EnterMove()
    {
        pushbtn.HideBtn();
        // IsDown is reset at the start of each step, because viedo starts the drag from pushbtn's
        // state.
        pushbtn.IsDown = false;

        RotateIcon.SetActive(true);
        forwardIcon.SetActive(true);
    }
    public void EnterDrog()
    {
        RotateIcon.SetActive(false);
        forwardIcon.SetActive(false);
    }
    public void EnterOut()
    {
        pushbtn.HideBtn();
    }
    public void CantCtrl()
    {
        for (int i = 0; i < canctrls.Length; i++)
        {
            canctrls[i].SetActive(false);
        }
        // Zeroing TMoveY keeps viedo_gongju from moving the tool on a stale drag value.
        XTouch.TMoveY = 0;
    }
    public void CanCtrl()
    {
        for (int i = 0; i < canctrls.Length; i++)
        {
            canctrls[i].SetActive(true);
        }
        XTouch.TMoveY = 0;
    }


}
