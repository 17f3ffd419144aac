using static CommonBratalia.PoolDefine;
using UnityEngine;

namespace HomeScene
{
    
    public class HatRotFixer : MonoBehaviour
    {

        void Start()
        {
            var penguin = GetComponentInParent<Penguin>();
            if (penguin != null)
            {
                switch (penguin.MyType)
                {
                    case PooledObjType.Penguin01:
                        // A zero-angle rotation about any axis is the identity, so this only
                        // clears the local rotation for the egg stage; other types keep theirs.
                        transform.localRotation = Quaternion.AngleAxis(0f, Vector3.one);
                        break;
                }
            }
        }
    }
}
