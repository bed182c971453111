/*
 * Tracks whether a UI element is being held, using pointer down, up and exit events, and exposes
 * this through IsDown. While the element is held, Update raises isOnLong for a single frame each
 * 0.2 s. Example: a press at 1.0 s raises it on the first frame at or after 1.2 s, then again 0.2
 * s after that frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnPressBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public bool IsDown = false;
    private float LastDownTime = 0f;
    private float Delay = 0.2f;
    public bool isOnLong = false;

    private void Update()
    {
        if (IsDown && Time.time - LastDownTime >= Delay)
        {
            LastDownTime = Time.time;
            isOnLong = true;
        }
        else
        {
            isOnLong = false;
        }
    }

    #region Event Listener

    public void OnPointerDown(PointerEventData eventData)
    {
        IsDown = true;
        LastDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsDown = false;
    }

    /// <summary>
    /// Moving the pointer off the element counts as a release.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        IsDown = false;
    }

    #endregion Event Listener

    public void ShowBtn()
    {
        if (!gameObject.activeSelf)
        {
            // Clears IsDown whenever visibility changes, so a hold does not carry over.
            IsDown = false;
            gameObject.SetActive(true);
        }
    }

    public void HideBtn()
    {
        if (gameObject.activeSelf)
        {
            IsDown = false;
            gameObject.SetActive(false);
        }
    }
}
