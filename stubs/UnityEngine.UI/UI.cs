// Stand-in for Unity's UI (UnityEngine.UI): graphics keep their colour and image, a Button fires
// its onClick when the host presses it while it is interactable and active in the hierarchy, a
// ScrollRect moves its content with a finger that starts on it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image => GetComponent<Image>();
    }

    [RequireComponent(typeof(Image))]
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>A finger that begins inside its screen rect drags the content along the enabled
    /// axes, kept between the first and the last of the content.</summary>
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public RectTransform content { get; set; }

        bool dragging;
        Vector2 last;

        void Update()
        {
            if (content == null || Input.touchCount == 0) return;
            var touch = Input.GetTouch(0);
            var view = ((RectTransform)transform).sizeDelta;
            if (touch.phase == TouchPhase.Began)
            {
                var offset = touch.position - new Vector2(transform.position.x, transform.position.y);
                dragging = Math.Abs(offset.x) <= view.x / 2 && Math.Abs(offset.y) <= view.y / 2;
            }
            else if (dragging && touch.phase == TouchPhase.Moved)
            {
                var delta = touch.position - last;
                var pos = content.anchoredPosition;
                if (horizontal) pos.x = Mathf.Clamp(pos.x + delta.x, Math.Min(0, view.x - content.sizeDelta.x), 0);
                if (vertical) pos.y = Mathf.Clamp(pos.y + delta.y, 0, Math.Max(0, content.sizeDelta.y - view.y));
                content.anchoredPosition = pos;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) dragging = false;
            last = touch.position;
        }
    }
}
