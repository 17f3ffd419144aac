/*
 * Holds the penguin currently focused for renaming and drives the text-edit dialog for it.
 * SetTargetPen and ClearTargetPen set or clear that reference and report the change through
 * cbPenguinReference, so that callback must be assigned before either is called. ShowEditDialog
 * opens the shared dialog with the current name and a length limit chosen by language. The dialog
 * then calls back onDecideName or onCancel. GetFocusPenId lets other managers, such as the label
 * manager, read the focus as an id.
 */
using CommonBratalia;
using IngameText;
using System;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペン名称編集マネージャ
    /// フォーカスペンギンの名称を編集する
    /// </summary>
    public class PenNameEditManager : MonoBehaviour
    {
        /// <summary>
        /// Null when nothing is focused; GetFocusPenId turns that into -1.
        /// </summary>
        private Penguin targetPen;

        public Action<bool> cbPenguinReference;

        public void SetTargetPen(Penguin penguin)
        {
            targetPen = penguin;
            cbPenguinReference(true);
        }

        public void ClearTargetPen()
        {
            targetPen = null;
            cbPenguinReference(false);
        }

        /// <summary>
        /// 名称編集のダイアログ表示
        /// </summary>
        public void ShowEditDialog()
        {
            // An inactive game object is treated as dead, so the focus is dropped instead of
            // opening the dialog.
            if (!targetPen.gameObject.activeSelf)
            {
                Debug.LogWarning("死んでいるので名前をつけられない");
                ClearTargetPen();
                return;
            }

            DialogText.PenNameEditText txtPenNameEdit = IngameTextManager.Instance.Dialog.PenNameEdit;
            IngameTextManager.Language lang = IngameTextManager.Instance.CurrSettingLanguage();
            // English uses its own limit, HomeSetting.PenNameLimitEn; every other language uses
            // PenNameLimit.
            int maxLength = (lang == IngameTextManager.Language.English) ? HomeSetting.PenNameLimitEn : HomeSetting.PenNameLimit;

            GlobalTextEditDialog.Instance.Display(txtPenNameEdit.Main, txtPenNameEdit.OKBtn, targetPen.OwnData.Name, txtPenNameEdit.PlaceHolder, maxLength,
                                                onDecideName, onCancel);
        }

        /// <summary>
        /// 名称変更
        /// </summary>
        /// <param name="name"></param>
        private void onDecideName(string name)
        {
            SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);

            // Checked again because the penguin can become inactive while the dialog is open.
            if (!targetPen.gameObject.activeSelf)
            {
                Debug.LogWarning("死んでいるので名前をつけられない");
                ClearTargetPen();
                return;
            }

            targetPen.OnNameUpdate(name);

        }

        private void onCancel()
        {
            SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
        }

        /// <summary>
        /// targetPenギンのIDを返す
        /// null の場合は -1 を返す
        /// </summary>
        /// <returns></returns>
        public int GetFocusPenId()
        {
            if (targetPen != null)
            {
                return targetPen.OwnData.Id;
            }

            return -1;
        }
    }
}
