// Stand-in for the player's hands and eyes on the UI: entries for the host only.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class StandIn
    {
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        static bool Named(Component c, string name) => c.name == name || PathOf(c.transform).EndsWith("/" + name);

        /// <summary>Presses the active button of that name (or path end); it fires only when
        /// interactable. Returns what happened.</summary>
        public static string Press(string name)
        {
            var buttons = Engine.Active<Button>().Where(b => Named(b, name)).ToList();
            if (buttons.Count == 0) return "no active button " + name;
            var button = buttons.FirstOrDefault(b => b.interactable);
            if (button == null) return name + " is not interactable";
            button.onClick.Invoke();
            return "pressed " + PathOf(button.transform);
        }

        /// <summary>The screen's stand-in: active buttons and texts.</summary>
        public static IEnumerable<string> Show()
        {
            foreach (var b in Engine.Active<Button>())
                yield return "button " + PathOf(b.transform) + (b.interactable ? "" : " (not interactable)");
            foreach (var t in Engine.Active<TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                yield return "text " + PathOf(t.transform) + ": " + t.text.Replace("\n", " ");
            foreach (var f in Engine.Active<TMP_InputField>())
                yield return "input " + PathOf(f.transform) + ": " + f.text;
        }

        /// <summary>Types into the open input field.</summary>
        public static string Type(string text)
        {
            var field = Engine.Active<TMP_InputField>().FirstOrDefault();
            if (field == null) return "no open input field";
            field.text = text;
            return "typed " + field.text;
        }

        /// <summary>The screen point of the active object of that name (its collider's centre); a UI
        /// object's position is already on the screen.</summary>
        public static Vector2? ScreenPointOf(string name)
        {
            var go = Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && Named(g.transform, name));
            if (go != null && go.transform is RectTransform) return new Vector2(go.transform.position.x, go.transform.position.y);
            if (go == null || Camera.main == null) return null;
            var col = go.GetComponent<Collider>();
            var p = Camera.main.WorldToScreenPoint(col != null ? col.World().Center : go.transform.position);
            return new Vector2(p.x, p.y);
        }
    }
}
