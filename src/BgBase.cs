using UiEffect = Coffee.UIEffects;
using UnityEngine;

/// <summary>
/// 背景用のBase
/// </summary>
public class BgBase : MonoBehaviour
{
    /// <summary>
    /// Each color array needs at least two entries, with Top at index 0 and Bottom at index 1, as
    /// ColorPos shows.
    /// </summary>
    [SerializeField] private UiEffect.GradientColor gradientColor;
    [SerializeField] private Color[] dayColors;
    [SerializeField] private Color[] nightColors;

    public enum ColorPos {
        Top = 0,
        Bottom = 1
    }
    
    protected void setDayGradColor() {
        gradientColor.colorTop = dayColors[0];
        gradientColor.colorBottom = dayColors[1];
        
    }

    protected void setNightGradColor() {
        gradientColor.colorTop = nightColors[0];
        gradientColor.colorBottom = nightColors[1];
    }

    /// <summary>
    /// Switches the GameObject of the gradient, so anything else on that object turns on and off
    /// with it.
    /// </summary>
    protected void setActiveGradient(bool isActive) {
        gradientColor.gameObject.SetActive(isActive);
    }
}
