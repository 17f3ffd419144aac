/*
 * Two callbacks that an implementer supplies: one with no arguments, and one that receives an item
 * index together with the GameObject to update.
 */
using UnityEngine;

namespace CommonBratalia
{
    /// <summary>
    /// InfiniteScrollの初期化とノード更新を受け取る
    /// </summary>
    public interface IInfiniteScrollSetup
    {
        void OnPostSetupNodes();
        void OnUpdateNode(int itemIndex, GameObject obj);
    }
}
