/*
 * Shows or hides the shadow by toggling its whole GameObject.
 */
using UnityEngine;

namespace HomeScene
{
    public class PenguinShadow : MonoBehaviour
    {
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
