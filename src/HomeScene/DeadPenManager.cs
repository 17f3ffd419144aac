/*
 * Spawns DeadPen effects from a prefab; plain deaths pass no callback, while reincarnations pass
 * the one stored by Init.
 */
using UnityEngine;

namespace HomeScene
{
    public class DeadPenManager : MonoBehaviour
    {
        [SerializeField] private DeadPen deadPenPrefab = null;
        private System.Action<PenguinData, Vector3> cbRised = null;
        public void Init(System.Action<PenguinData, Vector3> cbRised)
        {
            this.cbRised = cbRised;
        }

        public void CreateDeadPen(Vector3 pos, PenguinData penguinData)
        {
            var obj = Instantiate(deadPenPrefab);
            obj.Init(pos, penguinData, null);
        }

        /// <summary>
        /// If Init has not run, cbRised is still null and the effect reports nothing.
        /// </summary>
        public void CreateDeadPenReincarnation(Vector3 pos, PenguinData penguinData)
        {
            var obj = Instantiate(deadPenPrefab);
            obj.Init(pos, penguinData, cbRised);
        }
    }
}
