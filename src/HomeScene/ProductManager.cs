/*
 * Spawns pooled collectibles, both large ones with a color type and small ones with a random
 * texture, and turns their collection into coins. RandomPut fills the floor once, based on the
 * minutes since the last login and the penguins' colors. CreateProduct and CreateSmallProduct
 * launch one object from a mouth position. Each pickup callback plays a sound and a particle burst
 * and adds coins. Saving is immediate for payouts of 5 or more and delayed by a frame countdown
 * for smaller ones, so runs of small pickups end in one save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonBratalia;
using Common;

namespace HomeScene {
	public class ProductManager : SingletonMonoBehaviour<ProductManager> {
		[SerializeField] private PoolManager poolMan;
		[SerializeField] private Texture2D[] productTexs;
		[SerializeField] private Texture2D[] productSmallTexs;

		[SerializeField] private ParticleSystem psCoinGet;

		private GameObject gameObjPsCoinGet;
		private Transform tranPsCoinGet;

		/// <summary>
		/// 力を加える倍率
		/// </summary>
		const float CoeAddForce = 2f;

		/// <summary>
		/// The upward part of the launch vector before scaling, so launched objects always leave
		/// with an upward velocity of 1 × CoeAddForce = 2.
		/// </summary>
		private float fixedYElement = 1f;

		/// <summary>
		/// Tracks whether corSaveWait is counting down, so small payouts extend the wait rather
		/// than start a second coroutine.
		/// </summary>
		private bool isRunningSaveWaitRoutine;
		private Coroutine saveWaitRoutine;
		/// <summary>
		/// Frames left before the delayed save; corSaveWait counts it down and addNormalCoin can
		/// push it back up.
		/// </summary>
		private int saveRemainFrameCount;
		const int saveRemainFrameCountMax = 60; // 60fps で約1秒

		/// <summary>
		/// 小を取得した数：取得した回数
		/// </summary>
		/// <value>The curr small product get count.</value>
		private int currSmallProductGetCnt;

		/// <summary>
		/// Init this instance.
		/// </summary>
		public void Init() {
			// Caches the particle's GameObject and Transform, so each pickup can move and replay
			// the same system.
			gameObjPsCoinGet = psCoinGet.gameObject;
			tranPsCoinGet = psCoinGet.gameObject.transform;

			gameObjPsCoinGet.SetActive( false );
			psCoinGet.Stop();

		}

		/// <summary>
		/// 配置：最初の1度のみ
		/// </summary>
		public void RandomPut( Population population ) {
			PlayerLoginDateTimeManager loginDateTime = PlayerLoginDateTimeManager.Instance;
			int minFromLastLogin = loginDateTime.MinsFromLastLogin();

			int levelElement = 0;
			// Under 60 min gives level 0, under 1440 (one day) gives level 1, otherwise level 2.
			if ( minFromLastLogin < HomeSetting.Min60 ) {
				levelElement = 0;
			} else if ( minFromLastLogin >= HomeSetting.Min60
				&& minFromLastLogin < HomeSetting.MinADay )
			{
				levelElement = 1;
			} else {
				levelElement = 2;
			}

			// 染まった円の配置
			List< Product.ProductType > productTypeList = new List< Product.ProductType >();
			var penList = population.PenguinList;
			for ( int i = 0; i < penList.Count; i++ ) {
				// 生まれた配合の色を列挙
				Product.ProductType t = penList[ i ].OwnDna.DnaElement.ProductType;

				productTypeList.Add( t );
			}

			var tempPos = Vector3.zero;
			float xzRange = 14f;
			var rm = RandomManager.Instance;

			// Each penguin's color gets levelElement products, e.g. 3 penguins after a two-hour
			// absence (level 1) give 3 products, and after a day (level 2) give 6.
			for ( int i = 0; i < productTypeList.Count; i++ ) {
				for ( int j = 0; j < levelElement; j++ ) {
					Product product = createProduct( productTypeList[ i ], true, true );
					// The pool may be exhausted; that spawn is skipped and the rest still try.
					if ( product == null ) {
						continue;
					}

					tempPos.x = rm.FloatRandomRange( -xzRange, xzRange );
					tempPos.y = 0.1f;
					tempPos.z = rm.FloatRandomRange( -xzRange, xzRange );

					product.transform.position = tempPos;
				}
			}

			// 染まった円をランダムで配置
			if ( levelElement == 0 && minFromLastLogin > HomeSetting.Min15 ) {
				int productCount = rm.IntRandomRange( 0, 3 );

				for ( int i = 0; i < productCount; i++ ) {
					int no = rm.IntRandomRange( 0, productTypeList.Count );
				
					Product product = createProduct( productTypeList[ no ], true, true );
					if ( product == null ) {
						continue;
					}

					tempPos.x = rm.FloatRandomRange( -xzRange, xzRange );
					tempPos.y = 0.1f;
					tempPos.z = rm.FloatRandomRange( -xzRange, xzRange );

					product.transform.position = tempPos;
				}
			}

			// 染まった小の配置
			if ( minFromLastLogin > HomeSetting.Min15 ) {
				// Gives 10, 20 or 30 small objects for levels 0, 1 and 2, capped at 30.
				int productSmallCount = (levelElement + 1) * 10;
				if ( productSmallCount > 30 ) {
					productSmallCount = 30;
				}

				for ( int i = 0; i < productSmallCount; i++ ) {
					ProductSmall product = createSmallProduct( true );
					if ( product == null ) {
						continue;
					}

					tempPos.x = rm.FloatRandomRange( -xzRange, xzRange );
					tempPos.y = 0.1f;
					tempPos.z = rm.FloatRandomRange( -xzRange, xzRange );

					product.transform.position = tempPos;
				}
			}

		}

		/// <summary>
		/// 配置：ヤト本人の吐瀉物として
		/// </summary>
		/// <param name="type">Type.</param>
		public void CreateProduct( Product.ProductType productType, Transform mouthTran, Vector3 direction ) {
			var sm = CommonBratalia.SoundManager.Instance;
			sm.PlaySe( SoundSeDefine.SE.KirariNormal );

			// Launched products are not fixed and don't fade in, so they are visible and
			// collectible at once.
			Product product = createProduct( productType, false, false );
			if ( product == null ) {
				return;
			}

			product.GetTran.position = mouthTran.position;

			addForce( product, direction );
		}

		/// <summary>
		/// Sets the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="type">Type.</param>
		private Product createProduct( Product.ProductType productType, bool isFixedType, bool isFadeAppear ) {
			var obj = poolMan.GetPooledObject( PoolDefine.PooledObjType.Product );
			if ( obj == null ) {
				return null;
			}

			Product product =  obj.GetComponent< Product >();
			// getProduct becomes the touch callback, so every pooled product reports back to this
			// manager.
			product.Init( productType, isFixedType, getProduct, isFadeAppear );
			// The enum value is the array index, so productTexs must list textures in the order
			// Blue, Red, Purple, Yellow.
			product.ChangeMatTexture( productTexs[ ( int )productType ] );

			return product;
		}

		/// <summary>
		/// 染まった小の作成
		/// </summary>
		/// <param name="mouthTran">Mouth tran.</param>
		/// <param name="direction">Direction.</param>
		public void CreateSmallProduct( Transform mouthTran, Vector3 direction ) {
			var sm = CommonBratalia.SoundManager.Instance;
			sm.PlaySe( SoundSeDefine.SE.KirariSmall );

			ProductSmall productSmall = createSmallProduct( false );
			if ( productSmall == null ) {
				return;
			}

			productSmall.GetTran.position = mouthTran.position;

			addForce( productSmall, direction );
		}

		/// <summary>
		/// Sets the small image.
		/// </summary>
		/// <returns>The small image.</returns>
		private ProductSmall createSmallProduct( bool isFadeAppear ) {
			var obj = poolMan.GetPooledObject( PoolDefine.PooledObjType.ProductSmall );
			if ( obj == null ) {
				return null;
			}

			ProductSmall product =  obj.GetComponent< ProductSmall >();
			product.Init( getSmallProduct, isFadeAppear );
			// Each small object gets a random texture from productSmallTexs, independent of any
			// penguin color.
			int no = CommonBratalia.RandomManager.Instance.IntRandomRange( 0, productSmallTexs.Length );
			product.ChangeMatTexture( productSmallTexs[ no ] );

			return product;
		}

		/// <summary>
		/// Touch callback for large products: plays a sound and particle at the pickup spot, then
		/// adds coins from the HomeSetting table for that color, using the fixed table for products
		/// placed by RandomPut.
		/// </summary>
		private void getProduct( Product.ProductType type, bool isFixedType, Vector3 position ) {
			var sm = CommonBratalia.SoundManager.Instance;
			sm.PlaySe( SoundSeDefine.SE.Pin );

			emitParticle( position );

			switch ( type ) {
			case Product.ProductType.Blue:
				if ( !isFixedType ) {
					addNormalCoin( HomeSetting.ProductCoin_Blue );
				} else {
					addNormalCoin( HomeSetting.FixedProductCoin_Blue );
				}
				break;

			case Product.ProductType.Red:
				if ( !isFixedType ) {
					addNormalCoin( HomeSetting.ProductCoin_Red );
				} else {
					addNormalCoin( HomeSetting.FixedProductCoin_Red );
				}
				break;

			case Product.ProductType.Purple:
				if ( !isFixedType ) {
					addNormalCoin( HomeSetting.ProductCoin_Purple );
				} else {
					addNormalCoin( HomeSetting.FixedProductCoin_Purple );
				}
				break;

			case Product.ProductType.Yellow:
				if ( !isFixedType ) {
					addNormalCoin( HomeSetting.ProductCoin_Yellow );
				} else {
					addNormalCoin( HomeSetting.FixedProductCoin_Yellow );
				}
				break;
			}
		}

		private void emitParticle( Vector3 position ) {
			if ( !gameObjPsCoinGet.activeSelf ) {
				gameObjPsCoinGet.SetActive(true);
			}

			tranPsCoinGet.position = position;
			psCoinGet.Play();
		}

		private void addNormalCoin( int count ) {
			MoneyManager moneyMan = MoneyManager.Instance;
			moneyMan.AddNormalMoney( count, false );

			// Payouts of 5 or more cancel any pending countdown and save at once; smaller ones are
			// batched by corSaveWait.
			if ( count >= 5 ) {
				if ( saveWaitRoutine != null ) {
					StopCoroutine( saveWaitRoutine );
					isRunningSaveWaitRoutine = false;
				}
				save();

			} else {
				if ( !isRunningSaveWaitRoutine ) {
					if ( saveWaitRoutine != null ) {
						StopCoroutine( saveWaitRoutine );
					}
					saveWaitRoutine = StartCoroutine( corSaveWait() );
				} else if ( isRunningSaveWaitRoutine ) {
					// Each further small payout during a countdown adds 10 frames, capped at 60,
					// so the save waits until pickups stop for a while.
					saveRemainFrameCount += 10;

					if ( saveRemainFrameCount > saveRemainFrameCountMax ) {
						saveRemainFrameCount = saveRemainFrameCountMax;
					}
				}
			}
		}

		private IEnumerator corSaveWait() {
			isRunningSaveWaitRoutine = true;
			// Starts at the full 60 frames, about one second at 60 fps.
			saveRemainFrameCount = saveRemainFrameCountMax;
			while ( saveRemainFrameCount > 0 ) {
				saveRemainFrameCount--;
				yield return null; 
			}

			save();

			isRunningSaveWaitRoutine = false;
		}

		private void getSmallProduct( Vector3 position ) {
			var sm = CommonBratalia.SoundManager.Instance;
			sm.PlaySe( SoundSeDefine.SE.Pin );
			emitParticle( position );

			currSmallProductGetCnt++;

			// Every third small pickup pays 1 coin, e.g. five pickups give one coin and leave the
			// counter at 2.
			if ( currSmallProductGetCnt >= 3 ) {
				currSmallProductGetCnt = 0;
				addNormalCoin( 1 );
			}
		}

		/// <summary>
		/// セーブ
		/// </summary>
		private void save() {
			SaveManager manager = SaveManager.Instance;
			manager.Save();

			Debug.Log( "所持金セーブ ノーマルコイン: " 
				+ MoneyManager.Instance.CurrNormalMoney.Value + "枚" );
		}

		/// <summary>
		/// 風船に力を加える
		/// </summary>
		private void addForce( Product product, Vector3 direction ) {
			// Keeps the horizontal direction and replaces y with fixedYElement, e.g. direction
			// (0.5, 0, -1) becomes (1, 2, -2) after scaling by 2.
			Vector3 force;
			force.x = direction.x;
			force.y = fixedYElement;
			force.z = direction.z;

			force *= CoeAddForce;

			// VelocityChange applies the vector directly as a velocity change, ignoring the
			// rigidbody's mass.
			product.GetRigidBody.AddForce( force, ForceMode.VelocityChange );
		}
	}
}
