/*
 * Spawns pooled droppings, tracks each one handed out, and clears them all with a wash effect.
 * RandomPut fills the floor once, in proportion to the penguin count and the time since last
 * login. CreateUnchi launches one from a hip position with a random sound. Both notify cbAddUnchi.
 * Wash tells every tracked object to leave and then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonBratalia;
using Common;

namespace HomeScene {
	public class UnchiManager : SingletonMonoBehaviour<UnchiManager> {
		[SerializeField] private PoolManager poolMan;
		[SerializeField] private ParticleSystem psWash;

		/// <summary>
		/// 力を加える倍率
		/// </summary>
		const float CoeAddForce = 2f;
		/// <summary>
		/// Gives a launch velocity with a y part of 0.066 × 2 = 0.132, a much flatter throw than
		/// the collectibles.
		/// </summary>
		private float fixedYElement = 0.066f;

		private List< Unchi > unchiList = new List<Unchi>();
		/// <summary>
		/// Only tracked objects count, and Wash empties the list at once, so this is false right
		/// after a wash even while washed objects are still visible.
		/// </summary>
		public bool IsExistUnchi{ get { return unchiList.Exists( u => u != null && u.gameObject.activeSelf ); } }

		public System.Action cbAddUnchi;

		public void Init( System.Action cbAddUnchi ) {
			this.cbAddUnchi = cbAddUnchi;

			psWash.gameObject.SetActive(false);
			psWash.Stop();
		}

		/// <summary>
		/// 配置：最初の1度のみ
		/// </summary>
		public void RandomPut( int penCount ) {
			PlayerLoginDateTimeManager loginDateTime = PlayerLoginDateTimeManager.Instance;
			int minFromLastLogin = loginDateTime.MinsFromLastLogin();

			int levelElement = 0;
			// Levels 0 to 3 by absence, multiplied by the penguin count; e.g. 2 penguins away for
			// a day or more give 6 droppings.
			if ( minFromLastLogin < HomeSetting.Min15 ) {
				levelElement = 0;
			} else if ( minFromLastLogin >= HomeSetting.Min15 && minFromLastLogin < HomeSetting.Min60 ) {
				levelElement = 1;
			} else if ( minFromLastLogin >= HomeSetting.Min60 && minFromLastLogin < HomeSetting.MinADay ) {
				levelElement = 2;
			} else {
				levelElement = 3;
			}

			levelElement *= penCount;

			var tempPos = Vector3.zero;
			float xzRange = 14f;
			var rm = RandomManager.Instance;

			for ( int j = 0; j < levelElement; j++ ) {
				Unchi unchi = createUnchi( true );
				if ( unchi == null ) {
					continue;
				}

				tempPos.x = rm.FloatRandomRange( -xzRange, xzRange );
				tempPos.y = 0.1f;
				tempPos.z = rm.FloatRandomRange( -xzRange, xzRange );

				unchi.GetTran.position = tempPos;
			}

			// Fires once for the whole batch, based on the planned count, even if the pool
			// returned nothing.
			if ( levelElement > 0 && cbAddUnchi != null ) {
				cbAddUnchi();
			}
		}

		public void CreateUnchi( Unchi.UnchiType unchiType, Transform hipTran, Vector3 direction ) {
			playSe();

			Unchi unchi = createUnchi( false );
			if ( unchi == null ) {
				return;
			}

			unchi.GetTran.position = hipTran.position;

			Vector3 force;
			force.x = direction.x;
			force.y = fixedYElement;
			force.z = direction.z;

			force *= CoeAddForce;
			unchi.GetRigidBody.AddForce( force, ForceMode.VelocityChange );

			if ( cbAddUnchi != null ) {
				cbAddUnchi();
			}
		}

		private Unchi createUnchi( bool isFadeAppear ) {
			var obj = poolMan.GetPooledObject( PoolDefine.PooledObjType.Unchi );
			if ( obj == null ) {
				return null;
			}

			Unchi unchi =  obj.GetComponent< Unchi >();
			// Every object handed out is tracked once for Wash; the list is cleared only there.
			if ( !unchiList.Contains( unchi ) ) {
				unchiList.Add( unchi );
			}
			unchi.Init( isFadeAppear );
			return unchi;
		}

		public void Wash() {
			if ( !psWash.gameObject.activeSelf ) {
				psWash.gameObject.SetActive(true);
			}

			for ( int i = 0; i < unchiList.Count; i++ ) {
				if ( unchiList[ i ] != null ) {
					unchiList[ i ].Washed();
				}
			}

			unchiList.Clear();

			psWash.Play();
		}

		private void playSe() {
			var sm = CommonBratalia.SoundManager.Instance;

			// Picks Puri01 when r is below 0.78, Puri02 from 0.78 to below 0.9, and Puri03
			// otherwise.
			float r = RandomManager.Instance.FloatRandomRange( 0f, 1f );
			if ( r < 0.78f ) {
				sm.PlaySe( SoundSeDefine.SE.Puri01 );
			} else if ( r < 0.9f ) {
				sm.PlaySe( SoundSeDefine.SE.Puri02 );
			} else {
				sm.PlaySe( SoundSeDefine.SE.Puri03 );
			}
		}

	}
}
