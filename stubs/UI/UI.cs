// Stand-in of Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events) and of TextMesh Pro (TMPro):
// the components keep their values; the host taps buttons, flips toggles, types text and prints what they hold.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        static Material defaultMaterial;
        Material mat;
        public virtual Color color { get; set; } = Color.white;
        public Material material { get { return mat ?? (defaultMaterial = defaultMaterial ?? new Material { name = "Default UI Material" }); } set { mat = value; } }
    }

    public class Image : Graphic { public Sprite sprite { get; set; } }

    public class RawImage : Graphic { public Texture texture { get; set; } }

    public class Text : Graphic { public string text { get; set; } = ""; }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool value;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get { return value; } set { if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        float current;
        /// <summary>
        /// The range is fixed at 0 to 1 here; Unity's Slider clamps to its own minValue and
        /// maxValue instead.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }

    /// <summary>
    /// Defaults to 1920 by 1080 here, while Unity's CanvasScaler starts at 800 by 600.
    /// </summary>
    public class CanvasScaler : MonoBehaviour { public Vector2 referenceResolution { get; set; } = new Vector2(1920, 1080); }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;
        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
