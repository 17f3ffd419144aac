using Common;
using TMPro;
using UniRx;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// 所持コイン（ノーマル・レア）の表示
    /// </summary>
    public class MoneyScore : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI normalMoneyText;
        [SerializeField] private TextMeshProUGUI rareMoneyText;

        public void Init()
        {
            MoneyManager money = MoneyManager.Instance;
            // TakeUntilDestroy ends both subscriptions when this object is destroyed. Calling Init
            // again adds a second pair.
            money.CurrNormalMoney.TakeUntilDestroy(this).Subscribe(val => normalMoneyText.SetText(val.ToString()));
            money.CurrRareMoney.TakeUntilDestroy(this).Subscribe(val => rareMoneyText.SetText(val.ToString()));
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
