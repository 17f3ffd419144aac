// Stand-in for TextMesh Pro: a UI text that keeps its string, and an input field.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>A text field; characterLimit 0 means no limit, as in TextMesh Pro.</summary>
    public class TMP_InputField : Selectable
    {
        string value = "";
        public int characterLimit { get; set; }
        public string text
        {
            get => value;
            set => this.value = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
        }
    }
}
