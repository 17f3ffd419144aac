/*
 * Forwards physics collisions on a penguin to a callback that its owner assigns, and passes
 * touch-bounce requests on to the PenguinBehavior set in Init.
 */
using System;
using UnityEngine;
using CommonBratalia;

namespace HomeScene
{
    /// <summary>
    /// ペンギンの衝突絡みの挙動を行う
    /// </summary>
    public class PenguinCollision : MonoBehaviour
    {
        /// <summary>
        /// The owner assigns this to receive each collision; while it is null, collisions are
        /// ignored.
        /// </summary>
        public Action<Collision> cbOnCollisionEnter;

        /// <summary>ペンギンの挙動を司る本体スクリプト</summary>
        PenguinBehavior penguinBehavior;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="penguinBehavior">Penguin behavior.</param>
        public void Init(PenguinBehavior penguinBehavior)
        {
            this.penguinBehavior = penguinBehavior;
        }

        /// <summary>
        /// タッチされた時、跳ねる動き
        /// </summary>
        public void BoundByTouch()
        {
            // penguinBehavior is set only by Init, so Init must run before a touch reaches here.
            penguinBehavior.BoundByTouch();
        }

        /// <summary>
        /// ペンギンが他のオブジェクトと衝突した時
        /// </summary>
        /// <param name="collision">Collision.</param>
        private void OnCollisionEnter(Collision collision)
        {
            if(cbOnCollisionEnter != null)
            {
                cbOnCollisionEnter(collision);
            }
        }
    }
}
