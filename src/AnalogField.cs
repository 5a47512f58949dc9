/*
 * Lets a wider field area start and steer the analog control: on pointer entry it re-targets the
 * event to the controller's object when the controller is inactive, and it redirects drags to the
 * controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnalogField : MonoBehaviour, IPointerEnterHandler, IDragHandler
{

    public AnalogController analogController;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!analogController.analogData.isActive)
        {
            eventData.pointerEnter = analogController.gameObject;
            analogController.OnPointerEnter(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        eventData.pointerDrag = this.analogController.gameObject;
    }
}
