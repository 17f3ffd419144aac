/*
 * Turns one-finger gestures reported by the TouchManager base class into scene actions. It casts a
 * ray from the main camera through the touch point and branches on the tag of the first collider
 * hit. Touch begin and move act on products and penguins directly, while double taps and long
 * touches go to public callback fields that other code assigns. A permit flag gates every raycast
 * path except long-touch move and end. A long-touch flag ties begin, move and end together, so
 * move and end callbacks fire only after a begin was accepted on the field.
 */
using UnityEngine;
using CommonBratalia;
using System;

namespace HomeScene
{
    public class HomeTouchManager : TouchManager
    {
        private static HomeTouchManager instance;
        /// <summary>
        /// Created lazily on first access as a new GameObject that survives scene loads; later
        /// accesses return the same component.
        /// </summary>
        public static HomeTouchManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("HomeTouchManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<HomeTouchManager>();
                }
                return instance;
            }
        }

        public Action<GameObject> cbDoubleTapPen;
        public Action cbDoubleTapField;

        /// <summary>
        /// Set only when a long touch begins on the field with a begin callback assigned, and
        /// cleared by longTouchEnd.
        /// </summary>
        private bool isLongTouching = false;
        public Action<Vector3> cbLongTouchBegin;
        public Action<Vector3> cbLongTouchMove;
        public Action cbLongTouchEnd;

        /// <summary>
        /// Starts false, so every permit-checked gesture is dropped with a warning until
        /// SetPermit(true) is called.
        /// </summary>
        private bool isPermit = false;

        public void SetPermit(bool isPermit)
        {
            this.isPermit = isPermit;
        }

        protected override void OnOneTouchBegan(Vector3 touchPos)
        {
            raycastHitCheckProduct(touchPos);
            raycastHitCheckPenguin(touchPos);
        }

        protected override void OnOneTouchMoved(Vector3 touchPos)
        {
            raycastHitCheckProduct(touchPos);
            raycastCheckLongTouchMove(touchPos);
        }

        protected override void OnOneTouchEnded(Vector3 touchPos)
        {
            longTouchEnd();
        }

        protected override void OnOneTouchCanceled(Vector3 touchPos)
        {
            longTouchEnd();
        }

        protected override void OnDoubleTap(Vector3 touchPos)
        {
            raycastHitCheckDoubleTap(touchPos);
        }

        protected override void OnLongTouchBegin(Vector3 touchPos)
        {
            raycastHitCheckLongTouchBegin(touchPos);
        }

        private void raycastHitCheckDoubleTap(Vector3 touchPos)
        {
            if (!isPermit) { Debug.LogWarning("タッチジェスチャ制限中"); return; }

            Ray ray = Camera.main.ScreenPointToRay(touchPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                GameObject obj = hit.collider.gameObject;
                if (obj.tag == HomeSetting.TagPenguin)
                {
                    if (cbDoubleTapPen != null) cbDoubleTapPen(obj);
                }
                else if (obj.tag == HomeSetting.TagField)
                {
                    if (cbDoubleTapField != null) cbDoubleTapField();
                }
            }
            else
            {
                if (cbDoubleTapField != null) cbDoubleTapField();
            }
        }

        private void raycastHitCheckLongTouchBegin(Vector3 touchPos)
        {
            if (!isPermit) { Debug.LogWarning("タッチジェスチャ制限中"); return; }

            Ray ray = Camera.main.ScreenPointToRay(touchPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                GameObject obj = hit.collider.gameObject;
                if (obj.tag == HomeSetting.TagField)
                {
                    // The flag is raised only when a begin callback exists, so with no begin
                    // callback the move and end callbacks never fire either.
                    if (cbLongTouchBegin != null)
                    {
                        isLongTouching = true;
                        cbLongTouchBegin(hit.point);
                    }
                }
            }
        }

        private void raycastCheckLongTouchMove(Vector3 touchPos)
        {
            // Move does not check the permit flag, so revoking permission after a long touch has
            // begun does not stop move updates.
            if (!isLongTouching) return;

            Ray ray = Camera.main.ScreenPointToRay(touchPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                GameObject obj = hit.collider.gameObject;
                // Penguin and furniture hits are accepted as well as field hits, so dragging
                // across objects keeps reporting world points, while a miss reports nothing.
                if (obj.tag == HomeSetting.TagField || obj.tag == HomeSetting.TagPenguin || obj.tag == HomeSetting.TagFurniture)
                {
                    if (cbLongTouchMove != null)
                    {
                        cbLongTouchMove(hit.point);
                    }
                }
            }
        }

        private void longTouchEnd()
        {
            // Ending or cancelling a touch that never started an accepted long touch does nothing,
            // and the flag is cleared before the callback runs.
            if (!isLongTouching) return;

            isLongTouching = false;
            if (cbLongTouchEnd != null)
            {
                cbLongTouchEnd();
            }
        }

        private void raycastHitCheckProduct(Vector3 touchPos)
        {
            if (!isPermit) { Debug.LogWarning("タッチジェスチャ制限中"); return; }

            Ray ray = Camera.main.ScreenPointToRay(touchPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                GameObject obj = hit.collider.gameObject;
                // Both touch begin and every touch move reach this check, so Touched can run many
                // times while a finger drags over one product.
                if (obj.tag == HomeSetting.TagProduct)
                {
                    var product = obj.GetComponent<Product>();
                    product.Touched();
                }
            }
        }

        private void raycastHitCheckPenguin(Vector3 touchPos)
        {
            if (!isPermit) { Debug.LogWarning("タッチジェスチャ制限中"); return; }

            Ray ray = Camera.main.ScreenPointToRay(touchPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                GameObject obj = hit.collider.gameObject;
                // Only touch begin reaches this check, so a penguin reacts once per touch and not
                // while the finger moves.
                if (obj.tag == HomeSetting.TagPenguin)
                {
                    var pen = obj.GetComponent<PenguinCollision>();
                    pen.BoundByTouch();
                }
            }
        }
    }
}
