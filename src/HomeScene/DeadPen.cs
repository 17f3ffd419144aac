/*
 * Plays a one-shot death effect for a penguin: Init places the object, may mirror the sprite and
 * starts corMove, which bobs the sprite, then fades it while the whole object rises, and finally
 * hands the penguin data and final position to the optional callback before destroying itself.
 */
using CommonBratalia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HomeScene
{
    public class DeadPen : MonoBehaviour
    {
        [SerializeField] private Transform spriteTran = null;

        private Transform mTran = null;

        private PenguinData penguinData = default;

        private System.Action<PenguinData, Vector3> cbRised = null;
        
        public void Init(Vector3 pos, PenguinData penguinData, System.Action<PenguinData, Vector3> cbRised)
        {
            mTran = base.transform;
            this.penguinData = penguinData;
            this.cbRised = cbRised;
            mTran.position = pos;
            // The sprite is mirrored only when the drawn value exceeds 0.78; a draw of 0.5 keeps
            // the default facing.
            float dir = RandomManager.Instance.FloatRandomRange(0, 1);
            if (dir > 0.78f)
            {
                spriteTran.GetComponent<SpriteRenderer>().flipX = true;
            }
            StartCoroutine(corMove());
        }

        // 애니메이션 연출
        IEnumerator corMove()
        {
            yield return new WaitForSeconds(2);
            int moveCount = 0;
            // moveCount only rises on reaching maxY, so the loop ends at the top of the third
            // upward stroke, not back at minY.
            int maxMoveCount = 3;
            float minY = spriteTran.localPosition.y;
            float maxY = spriteTran.localPosition.y + 0.9f;
            // Steps are per frame, so speed follows frame rate; one 0.9 stroke takes about 90
            // frames.
            float deltaY = 0.01f;
            bool isUP = true;
            while (moveCount < maxMoveCount)
            {
                float posY = spriteTran.localPosition.y;
                if (posY < maxY && isUP)
                {
                    spriteTran.localPosition += Vector3.up * deltaY;
                    if (spriteTran.localPosition.y >= maxY)
                    {
                        isUP = false;
                        moveCount++;
                    }
                }
                else if (posY > minY && !isUP)
                {
                    spriteTran.localPosition -= Vector3.up * deltaY;
                    if (spriteTran.localPosition.y <= minY)
                    {
                        isUP = true;
                    }
                }
                yield return null;
            }

            SpriteRenderer spriteRenderer = spriteTran.GetComponent<SpriteRenderer>();
            Color col = spriteRenderer.color;
            float colA = col.a;

            // From alpha 1, each frame removes 0.004 alpha and lifts 0.01, so the fade takes about
            // 250 frames and rises about 2.5 units.
            while (colA > 0)
            {
                mTran.position += Vector3.up * deltaY;
                colA -= 0.004f;
                col.a = colA;
                spriteRenderer.color = col;
                yield return null;
            }
            // Null for effects made by CreateDeadPen, so only reincarnation deaths report back.
            if (cbRised != null)
            {
                cbRised(penguinData, mTran.position);
            }
            Destroy(gameObject);
        }
    }
}
