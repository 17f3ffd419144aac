using System;
using Common;
using CommonBratalia;
using HomeScene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PresentScene
{
    /// <summary>
    /// 広告視聴後のプレゼント箱。報酬を抽選し、開けたら渡す
    /// </summary>
    public class PresentManager : SceneBase
    {
        [SerializeField] private RewardImageBase rewardImageBase;
        [SerializeField] private Button presentButton;
        [SerializeField] private Image rewardImage;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionText;

        public Action<RewardDataBase.RewardParam, Sprite> cbOpened;

        private RewardDataBase.RewardParam reward;
        private Sprite rewardSprite;

        public RewardImageBase RewardImageBase { get { return rewardImageBase; } }

        public void Init()
        {
            presentButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                presentButton.interactable = false;
                rewardImage.gameObject.SetActive(true);
                cbOpened(reward, rewardSprite);
            });
        }

        /// <summary>
        /// 報酬を決めて、開ける前の箱を表示する
        /// </summary>
        public void Setup(int penguinCount)
        {
            reward = drawReward(penguinCount);
            rewardSprite = getSprite(reward);

            var txt = IngameTextManager.Instance.Dialog.AdPresentReceive;
            titleText.SetText(txt.Title);
            descriptionText.SetText(txt.Description);

            rewardImage.sprite = rewardSprite;
            rewardImage.gameObject.SetActive(false);
            presentButton.interactable = true;
        }

        /// <summary>
        /// 常に生息させる数に満たないうちは卵1個、それ以降はS、A、Bの順に抽選
        /// </summary>
        private RewardDataBase.RewardParam drawReward(int penguinCount)
        {
            var db = RewardDataBase.Instance;
            if (penguinCount < HomeSetting.FixPenCount)
            {
                return db.GetOneNormalEgg();
            }

            var expected = ExpectedValManager.Instance;
            if (expected.IsDecideGetS())
            {
                return db.GetRewardS();
            }
            if (expected.IsDecideGetA())
            {
                return db.GetRewardA();
            }
            return db.GetRewardB();
        }

        private Sprite getSprite(RewardDataBase.RewardParam param)
        {
            switch (param.type)
            {
                case RewardDataBase.Type.Coin:
                    return rewardImageBase.GetCoinSprite(param.coinType);
                case RewardDataBase.Type.Egg:
                    return rewardImageBase.GetEggSprite(RewardPenDnaBase.Instance.GetEggColorType(param.penDnaType));
                default:
                    return ItemDataBase.Instance.GetItemParam(param.itemNo).sprite;
            }
        }
    }
}
