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
                        // Clears the local rotation for the egg stage; other types keep theirs.
                        transform.localRotation = Quaternion.identity;
                        break;
                }
            }
        }
    }
}
