/*
 * Base class for backgrounds that fills a two-color gradient from serialized day or night color
 * arrays. Per ColorPos, index 0 of each array is the top color and index 1 is the bottom color, so
 * each array needs at least two entries.
 */
using UiEffect = Coffee.UIEffects;
using UnityEngine;

/// <summary>
/// 背景用のBase
/// </summary>
public class BgBase : MonoBehaviour
{
    [SerializeField] private UiEffect.GradientColor gradientColor;
    [SerializeField] private Color[] dayColors;
    [SerializeField] private Color[] nightColors;

    public enum ColorPos {
        Top = 0,
        Bottom = 1
    }
    
    protected void setDayGradColor() {
        gradientColor.colorTop = dayColors[(int)ColorPos.Top];
        gradientColor.colorBottom = dayColors[(int)ColorPos.Bottom];
        
    }

    protected void setNightGradColor() {
        gradientColor.colorTop = nightColors[(int)ColorPos.Top];
        gradientColor.colorBottom = nightColors[(int)ColorPos.Bottom];
    }

    protected void setActiveGradient(bool isActive) {
        gradientColor.gameObject.SetActive(isActive);
    }
}
