/*
 * Singleton component that exposes image elements assigned in the Inspector. Dialogs such as the
 * login bonus dialog read the present and blue coin images from it.
 */
using UnityEngine;
using CommonBratalia;

namespace Common
{
    public class CommonImageDataBase : SingletonMonoBehaviour<CommonImageDataBase>
    {
        [Header("PresentImage")]
        [SerializeField]
        private GlobalDialog.ImageElement presentImage;

        [Header("BlueCoinImage")]
        [SerializeField]
        private GlobalDialog.ImageElement blueCoinImage;
        public GlobalDialog.ImageElement Present { get { return presentImage; } }
        public GlobalDialog.ImageElement BlueCoin { get { return blueCoinImage; } }
    }
}
