/*
 * Init hides the cursor. ResetParent moves it back under the Transform set in the inspector.
 */
using UnityEngine;
namespace HomeScene
{
    public class Cursor : MonoBehaviour
    {
        [SerializeField] Transform defaultParent;
        public void Init()
        {
            SetActive(false);
        }
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void ResetParent(){
            transform.SetParent(defaultParent);
        }
    }

}
