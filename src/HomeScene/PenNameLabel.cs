using TMPro;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペンギンを画面上で追いかける名前ラベル。PenIdが-1なら未使用
    /// </summary>
    public class PenNameLabel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI lvText;

        private RectTransform mRectTran;
        private RectTransform canvasRectTran;
        private Transform target;

        /// <summary>
        /// -1 marks a label with no penguin. SetDisable restores it.
        /// </summary>
        public int PenId { get; private set; } = -1;

        public void Init(RectTransform canvasRectTran)
        {
            this.canvasRectTran = canvasRectTran;
            mRectTran = GetComponent<RectTransform>();
            // A label starts hidden and unassigned.
            SetDisable();
        }

        public void SetInfo(string name, int lv, int penId, Transform target)
        {
            nameText.SetText(name);
            lvText.SetText("Lv." + lv);
            PenId = penId;
            this.target = target;
            // Positioning at once keeps the label from showing a frame at a stale place.
            updatePos();
        }

        public void SetDisable()
        {
            PenId = -1;
            target = null;
            SetActive(false);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void ShowTextAll()
        {
            SetActive(true);
            lvText.gameObject.SetActive(true);
        }

        public void ShowNameOnly()
        {
            SetActive(true);
            lvText.gameObject.SetActive(false);
        }

        private void LateUpdate()
        {
            // LateUpdate runs after Update, so the label follows where the penguin is in this
            // frame.
            updatePos();
        }

        /// <summary>
        /// ペンギンの画面上の位置をキャンバス上の位置にする
        /// </summary>
        private void updatePos()
        {
            Camera cam = Camera.main;
            // With no target, or no camera tagged MainCamera, the label stays where it is.
            if (target == null || cam == null)
            {
                return;
            }
            Vector3 screenPos = cam.WorldToScreenPoint(target.position);
            Vector2 size = canvasRectTran.sizeDelta;
            // This assumes the anchors sit at the canvas centre. For example, with a 1080 by 1920
            // canvas and screen, screen point (540, 1440) maps to (0, 480).
            mRectTran.anchoredPosition = new Vector2(
                screenPos.x / Screen.width * size.x - size.x * 0.5f,
                screenPos.y / Screen.height * size.y - size.y * 0.5f);
        }
    }
}
