using UnityEngine;
using UnityEngine.EventSystems;

public enum AnalogType
{
    Motion
}

[System.Serializable]
public class AnalogData
{
    public bool isActive;
    public Vector2 axes;
}

/// <summary>
/// The joystick. A touch (or one passed on by an AnalogField) starts it, a drag sets axes to the
/// offset from origin divided by radius, at most of length 1, and lifting the finger stops it. A
/// dynamic pad moves its origin to where the touch starts.
/// </summary>
public class AnalogController : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public delegate void AnalogstickValueChange(AnalogType type, AnalogData data);
    public static event AnalogstickValueChange OnAnalogstickValueChange;

    public AnalogType type;
    public AnalogData analogData = new AnalogData();
    public bool isDynamic;
    public Vector2 origin;
    public float radius = 100;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isDynamic)
            origin = eventData.position;
        analogData.isActive = true;
        OnDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerEnter(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        analogData.axes = (eventData.position - origin) / radius;
        if (analogData.axes.magnitude > 1)
            analogData.axes.Normalize();
        if (OnAnalogstickValueChange != null)
            OnAnalogstickValueChange(type, analogData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        analogData.isActive = false;
        analogData.axes = Vector2.zero;
        if (OnAnalogstickValueChange != null)
            OnAnalogstickValueChange(type, analogData);
    }
}
