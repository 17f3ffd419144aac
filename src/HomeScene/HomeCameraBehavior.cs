/*
 * Drives the home-scene camera: MoveToHomePos plays an opening drop onto homePosTran, after which
 * Update eases the camera each frame toward focusTran, either a double-tapped penguin plus a fixed
 * offset or the home anchor. Init must run first, since it caches the transform and routes the
 * touch manager's double-taps to focusPenguin and ZoomBackToHomePos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HomeScene
{
    public class HomeCameraBehavior : MonoBehaviour
    {
        private Transform mTran = null;
        private Vector3 moveVec = new Vector3(0, 0, 0);

        [SerializeField] private Transform homePosTran = null;

        private bool isDoneInitMove = false;

        /// <summary>
        /// Null until a double-tap or ZoomBackToHomePos sets it; until then Update does nothing.
        /// </summary>
        private Transform focusTran = null;

        // 초점삼을 타겟이 바닥인지 펭귄인지에 따라 포커싱 위치가 달라지기 때문에 offset을 적용해준다.
        private const float AddFocusY = 21;
        private const float AddFocusZ = -36;

        /// <summary>
        /// Set when the camera settles near a penguin and cleared on return home, so cbZoomed fires
        /// once per change.
        /// </summary>
        private bool isZoom = false;

        public System.Action<bool> cbZoomed = null;

        /// <summary>
        /// Both are called without null checks and must be assigned before the first double-tap.
        /// </summary>
        public System.Action<Penguin> cbZoomBeginPen = null;
        public System.Action cbFinishZoomPen = null;

        public void Init()
        {
            mTran = gameObject.transform;
            HomeTouchManager.Instance.cbDoubleTapPen = focusPenguin;
            HomeTouchManager.Instance.cbDoubleTapField = ZoomBackToHomePos;
        }

        /// <summary>
        /// Moves the camera forward on Z and down on Y by the same addVal; a negative value pulls
        /// back.
        /// </summary>
        public void ZoomIn(float addVal)
        {
            Vector3 moveVec = mTran.localPosition;
            moveVec.z += addVal;
            moveVec.y += -addVal;
            mTran.localPosition = moveVec;
        }

        private void focusPenguin(GameObject penObj)
        {
            focusTran = penObj.transform;
            // Objects without a Penguin are still focused; only cbZoomBeginPen is skipped.
            Penguin pen = penObj.GetComponent<Penguin>();
            if (pen != null)
            {
                cbZoomBeginPen(pen);
            }
        }

        public void ZoomBackToHomePos()
        {
            // 집으로 돌아온다
            if (cbZoomed != null && isZoom)
            {
                cbZoomed(false);
            }
            isZoom = false;
            focusTran = homePosTran;
            cbFinishZoomPen();
        }

        private void Update()
        {
            if (focusTran == null)
            {
                return;
            }
            // Double-taps during the drop set focusTran, but following waits until corMove ends.
            if (isDoneInitMove == false)
            {
                // 스트리밍 시작 시 공중에서 낙하하는 연출..
                return;
            }
            moveToFocusTarget();
        }


        // 펭귄을 타겟으로 잡을 때

        // 배경이 타겟으로 잡을 때
        void moveToFocusTarget()
        {
            bool isNotHome = focusTran != homePosTran;

            // 현재 카메라의 포지션
            float posX = mTran.position.x;
            float posY = mTran.position.y;
            float posZ = mTran.position.z;

            // 목표 포지션
            float targetX = focusTran.position.x;
            float targetY = focusTran.position.y;
            float targetZ = focusTran.position.z;

            if (isNotHome)
            {
                targetY += AddFocusY;
                targetZ += AddFocusZ;
            }

            // 현재 위치로 부터 목표 위치의 차이를 구한다.
            float diffZ = targetZ - posZ;

            // x, y, z 모두 포커싱 타겟에 대한 목표값을 s-curve형태로 접근할 수 있도록 계산해준다.
            posX = Mathf.SmoothStep(posX, targetX, 0.2f);
            // With t = 0.2 SmoothStep covers 0.2²·(3−2·0.2) = 10.4% of the gap per frame, e.g. 100
            // units away leaves 89.6.
            posY = Mathf.SmoothStep(posY, targetY, 0.2f);
            posZ = Mathf.SmoothStep(posZ, targetZ, 0.2f);

            // 계산이 끝난 값을 포지션에 대입한다.
            moveVec.x = posX;
            moveVec.y = posY;
            moveVec.z = posZ;
            mTran.position = moveVec;

            // 펜 포커싱일 때 위치 오차범위 0.1f 안쪽으로 들어오면 줌인 완료로 간주함.
            if (isZoom == false && isNotHome && Mathf.Abs(diffZ) < 0.1f)
            {
                // diffZ is taken before this frame's move; switching penguins while zoomed does
                // not fire cbZoomed again.
                isZoom = true;
                if (cbZoomed != null)
                {
                    cbZoomed(true);
                }
            }
        }

        // 카메라 스트리밍 시 낙하하는 연출
        public void MoveToHomePos(System.Action cb)
        {
            StartCoroutine(corMove(cb));
        }

        /// <summary>
        /// val grows 0.005 per frame, so the drop lasts 200 frames, easing from the current
        /// position with a growing t so it starts slowly.
        /// </summary>
        IEnumerator corMove(System.Action cb)
        {
            bool isCallBack = false;
            float val = 0;
            float deltaVal = 0.005f;

            float posY = mTran.position.y;
            float posZ = mTran.position.z;

            float targetY = homePosTran.position.y;
            float targetZ = homePosTran.position.z;

            Vector3 moveVec = Vector3.zero;

            while (val < 1)
            {
                posY = Mathf.SmoothStep(posY, targetY, val);
                posZ = Mathf.SmoothStep(posZ, targetZ, val);
                val += deltaVal;

                moveVec.x = mTran.position.x;
                moveVec.y = posY;
                moveVec.z = posZ;

                mTran.position = moveVec;
                yield return null;

                if (isCallBack == false)
                {
                    // cb is not null-checked and fires once, around frame 81 as val passes 0.4.
                    if (val > 0.4f)
                    {
                        isCallBack = true;
                        cb();
                    }
                }
            }
            // Snaps onto the home anchor, X included, then enables Update's following.
            mTran.position = homePosTran.position;
            isDoneInitMove = true;
        }
    }
}
