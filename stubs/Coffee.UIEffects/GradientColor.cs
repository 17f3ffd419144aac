// Stand-in for Coffee.UIEffects' GradientColor: a two-colour gradient that keeps its colours.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Coffee.UIEffects
{
    public class GradientColor : UIBehaviour
    {
        public Color colorTop { get; set; } = Color.white;
        public Color colorBottom { get; set; } = Color.white;
    }
}
