using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Touch scroll area: how far, in screen pixels, the finger now is from where it went down on
/// the area; both 0 when no finger is on it.
/// </summary>
public class XTouchMove : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public float TMoveX = 0f;
    public float TMoveY = 0f;
    private Vector2 DownPos;

    public void OnPointerDown(PointerEventData eventData)
    {
        DownPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        TMoveX = eventData.position.x - DownPos.x;
        TMoveY = eventData.position.y - DownPos.y;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TMoveX = 0f;
        TMoveY = 0f;
    }
}
