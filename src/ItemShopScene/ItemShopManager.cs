/*
 * Connects the shop scene's UI to the owning code. Init links the scroll view's buy callback and
 * the back and tutorial buttons, each playing a sound before raising its event. A purchase hides
 * the scene through the base class and then passes the item number to cbBuy.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonBratalia;

namespace ItemShopScene {
	public class ItemShopManager : SceneBase {
		[SerializeField] private ShopScrollView scrollView;
		public event System.Action cbBackBtn;
		[SerializeField] private Button backButton;
		public event System.Action cbTutoBtn;
		[SerializeField] private Button tutoButton;

		public System.Action< int > cbBuy;

		public void Init() {
			scrollView.cbBuy = onBuy;
			scrollView.Init();

			// AddListener adds to the existing listeners, so calling Init again makes each click
			// raise its event more than once.
			backButton.onClick.AddListener(() => { 
				var sm = CommonBratalia.SoundManager.Instance;
				sm.PlaySe( SoundSeDefine.SE.PonCancel );

				cbBackBtn();
			});

			tutoButton.onClick.AddListener(() => { 
				var sm = CommonBratalia.SoundManager.Instance;
				sm.PlaySe( SoundSeDefine.SE.PonConfirm );

				cbTutoBtn();
			});
		}

		/// <summary>
		/// UIのアクティブ管理用
		/// </summary>
		public void SetActiveUI( bool isActive ) {
			scrollView.gameObject.SetActive( isActive );
		}

		private void onBuy( int no ) {
			// The scene is hidden before cbBuy runs, so whatever cbBuy opens shows without the
			// shop behind it.
			SetActive(false);

			cbBuy( no );
		}

		/// <summary>
		/// 本体から呼び出し：UI購入可能状態の更新
		/// </summary>
		public void CheckMoney() {
			// Forwards to the scroll view so buy states can be updated after money changes.
			scrollView.CheckMoney();
		}





	}
}
