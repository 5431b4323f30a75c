// Stand-in for Unity's UI packages (see README): Canvas, UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems and TextMeshPro, with the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        public List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_listeners.Add(call);
        public void RemoveListener(UnityAction call) => m_listeners.Remove(call);
        /// <summary>
        /// Only listeners added in code run here; Unity's UnityEvent also calls the persistent
        /// listeners set up in the Inspector, which this stub does not have.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in m_listeners.ToList()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        public List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_listeners.Remove(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in m_listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// This stub finds the Image with GetComponent, whereas Unity's Selectable.image returns
        /// the selectable's target graphic cast to Image.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        float m_value;
        /// <summary>Clamped to the range; onValueChanged runs when the value changes.</summary>
        public float value
        {
            get => m_value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
