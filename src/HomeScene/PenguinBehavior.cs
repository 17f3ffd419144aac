/*
 * Drives one penguin's behaviour as a state machine held in curBehaviorType. Init wires
 * references, callbacks and the Param record, and StartCorBehavior starts two loops: a 0.1 s loop
 * that walks the penguin back from the ground's edge, and a 3 s loop that picks the next action
 * from nearby meals, attractors, dead penguins, liked, hated and partner penguins, or an idle dice
 * roll. Each action runs as one coroutine kept in actionRoutine, and its completion callback
 * usually sets the state back to Stop so a later pass can choose again. Collisions reported
 * through PenguinCollision drive eating, hits, mating and body-touch reactions, and Param changes
 * are pushed out through cbParamUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonBratalia;
using static HomeScene.HomeSetting;

namespace HomeScene
{

	public class PenguinBehavior : MonoBehaviour
	{
		/// <summary>
		/// Per-penguin record handed in through Init and UpdateParam. The behaviour keeps the
		/// reference and edits its fields in place. likePenId, hatePenId and partnerId use -1 for
		/// "none", which is what every check against them in this class tests.
		/// </summary>
		public class Param
		{
			public int id;
			public Product.ProductType myProductType;
			public System.DateTime mealGetTime;
			public int likePenId;
			public int hatePenId;
			public bool isMale;
			public int partnerId;

			public Param (int id, Product.ProductType productType, System.DateTime mealGetTime,
				int likePenId, int hatePenId, bool isMale, int partnerId)
			{
				this.id = id;
				this.myProductType = productType;
				this.mealGetTime = mealGetTime;
				this.likePenId = likePenId;
				this.hatePenId = hatePenId;
				this.isMale = isMale;
				this.partnerId = partnerId;
			}
		}

		/// <summary>
		/// Stop is the idle state that the main loop treats as free for a new choice. Most other
		/// values mark an action in progress, and the main loop skips its checks while one of them
		/// is set.
		/// </summary>
		public enum BehaviorType
		{
			Stop = 0,
			RandomMove,
			RandomSkate,
			RandomProduction,
			AwareMeal,
			MoveToMeal,
			Eat,
			AwareOther,
			MoveToOther,
			Reproduction,
			Production,
			ProductionStan,
			Unchi,
			AvoidFall,
			AwareBodyTouch,
			LookLikePen,
			PursueLikePen,
			PursueReady,
			AwareOtherLike,
			GoToLikePen, 
			AwareHatePen,
			AttackOtherPen,
			AttackedFromLike,
			Stan,
			BrokenHeart,
			PursuePartner,
			PartnerLostStan,
			Sleep,
			AwareDeadPen,
			GoToDeadPen,
			TouchBound,
			AwareAttractor,
			MoveToAttractor,
			AwareNoAttractor,
		}

		private PoolDefine.PooledObjType myType;

		private PenguinEmotion myEmotion;

		private Transform parentTransform;
		private Transform mTransform;

		Rigidbody rigidBody;
		private Transform mouthTran;
		private Transform hipTran;

		/// <summary>
		/// Seconds between main decision passes. corSleep also uses it as its tick.
		/// </summary>
		private const int CheckInterval = 3;
		private const float CheckIntervalImportant = 0.1f;

		/// <summary>
		/// Cooldown counted in main-loop passes. Body touches and attacks add 2, and each pass
		/// takes 1 off while it is positive. awareBodyTouch and awareHatePen do nothing while it is
		/// above zero, so one touch blocks the next for about two passes, roughly 6 s.
		/// </summary>
		private int receiveRestricter;

		private Coroutine behaviorRoutine;
		private Coroutine importantBehaviorRoutine;

		private System.Action<Penguin> cbReproduction;
		private System.Action<bool> cbDie;
		private System.Action<Param> cbParamUpdate;

		private Param myParam;

		bool isRecordMealGetTime = false;

		/// <summary>
		/// When a good meal brings fillPoint to exactly 3, the meal time is stored. isHungry then
		/// measures from that moment on the next Init.
		/// </summary>
		private const int fillPointSave = 3;
		/// <summary>
		/// fillPointMax is redrawn between 5 and 8 on each Init. fillPoint counts good meals, and
		/// awareMeal stops noticing food once fillPoint reaches the maximum.
		/// </summary>
		private int fillPointMax;
		private int fillPoint;

		private const int TokimekiIdLength = 4;
		private const int HateIdLength = 3;
		/// <summary>
		/// Recent penguin ids, newest at index 0, trimmed to 4 and 3 entries by addPenIdTolist. A
		/// repeated id at the front is what turns a touch into liking or hating.
		/// </summary>
		private List<int> tokimekiPenIdList = new List<int> ();
		private List<int> hatePenIdList = new List<int> ();

		/// <summary>
		/// Grows by one for each sighting in lookLikePen and for each arrival in pursueOther. It is
		/// compared against LikePursuePt (3) to start a pursuit and against TokimekiBodyTouchPt (6)
		/// to walk in for a body touch.
		/// </summary>
		private int likePoint = 0;

		public Param MyParam{ get { return myParam; } }

		/// <summary>
		/// Queue of meal outcomes, oldest first. true is a good meal that leads to production and
		/// false leads to droppings. prepareUnchi and prepareProduction act only on index 0, so
		/// entries are handled in eating order.
		/// </summary>
		private List<bool> stomachList = new List<bool> ();

		#region Main Logic

		private BehaviorType curBehaviorType;
		public BehaviorType CurBehaviorType{ get { return curBehaviorType; } }

		/// <summary>
		/// The single running action coroutine. Nearly every action stops it before storing its own
		/// coroutine here.
		/// </summary>
		private Coroutine actionRoutine;

		/// <summary>
		/// Chance per main pass that awareOther looks for a mate. reproduction sets it to 0, and
		/// Init does not restore it.
		/// </summary>
		float rateReproduction = 0.01f;

		private const float RPursueBase = 4;
		float RPursue = RPursueBase;

		/// <summary>
		/// Wander radius. A long move picks a point between 6 and 12 units away.
		/// </summary>
		private const float RadiusDestination = 6;
		/// <summary>
		/// Units moved per frame by positionUpdate at rate 1, so walking speed depends on the frame
		/// rate.
		/// </summary>
		private const float CoeMoveVel = 0.1f;
		private const float RandMoveReachRadius = 1f;
		private const float WalkScaleY = 0.8f;
		private const float TouchBoundScaleY = 0.7f;
		/// <summary>
		/// Range of the one-off skate push. CoefAddForceStg is the stronger push used for attacks.
		/// </summary>
		private const float CoefAddForceMax = 441.56f;
		private const float CoefAddForceMin = 330.34f;
		private const float CoefAddForceStg = 1000;
		private const float SkateDurMin = 1.66f;
		private const float SkateDurMax = 2.66f;
		private const float DurStan = 3;
		private const float DurStanBrokenHeart = 10;
		/// <summary>
		/// Distance from the world origin beyond which avoidFall walks the penguin back toward the
		/// centre.
		/// </summary>
		private const float RDanger = 18.4f;
		private const int LikePursuePt = 3;
		private const int TokimekiBodyTouchPt = 6;
		private const float RLikePen = 10f;
		private const float RDeadPen = 5f;
		private const float RHatePen = 6f;
		private const float RAttack = 3f;
		private const float DistCanMoveToOther = 3.4f;
		private const float AwareMealRadius = 16;
		private const float AwareOtherRadius = 20f;
		private const float AwareDeadPenRadius = 20;
		private const float RAttractor = 4;
		private const float AwareAttractorRadius = 15f;
		private const int SyncPosInterval = 6;
		/// <summary>
		/// Shared target for the walk coroutines, bodyTouch, reproduction and checkTargetPenTran.
		/// The aware methods set it before the main loop starts a move.
		/// </summary>
		private GameObject curTargetObj;
		/// <summary>
		/// The normal scale, captured on the first Init. changeScale, resetPosture and
		/// corTouchBound all restore it.
		/// </summary>
		private Vector3 myScale = new Vector3 (1, 1, 1);
		private Transform partnerPenTran;

		/// <summary>
		/// Init can be called again on a pooled object, so the transforms, the normal scale and the
		/// rigidbody are only cached the first time. Callbacks and params are refreshed on every call.
		/// </summary>
		public void Init (Transform parentTran, Transform mouthTran, Transform hipTran, Quaternion rotation,
			PenguinEmotion penEmo, PenguinCollision penguinCollision,
			System.Action<Penguin> cbReproduction, System.Action<bool> cbDie, System.Action<Param> cbParamUpdate,
			PoolDefine.PooledObjType penType, Param param)
		{
			if (parentTransform == null) {
				parentTransform = parentTran;
			}
			if (mTransform == null) {
				mTransform = gameObject.transform;
				myScale = mTransform.localScale;
			}
			if (rigidBody == null) {
				rigidBody = penguinCollision.GetComponent<Rigidbody> ();
			}
			if (this.mouthTran == null) {
				this.mouthTran = mouthTran;
			}
			if (this.hipTran == null) {
				this.hipTran = hipTran;
			}

			penguinCollision.cbOnCollisionEnter = collisionEnter;
			myType = penType;
			myEmotion = penEmo;
			this.cbReproduction = cbReproduction;
			this.cbDie = cbDie;
			this.cbParamUpdate = cbParamUpdate;
			UpdateParam (param);

			// Redrawn on every Init, so a reused object can get a different stomach size.
			fillPointMax = RandomManager.Instance.IntRandomRangeIncludeMax (5, 8);
			// A fresh penguin starts full unless more than 15 minutes have passed since its saved
			// meal time. Otherwise it starts empty; nothing is kept from a pooled object's last use.
			fillPoint = 0;
			stomachList.Clear ();
			if (!isHungry ()) {
				fillPoint = fillPointMax;
			}

			// Inserting the saved id as many times as the list is long fills the whole history
			// with it. A saved like is therefore already "repeated", while -1 leaves a history of
			// empty entries.
			addPenIdTolist (tokimekiPenIdList, TokimekiIdLength, myParam.likePenId, TokimekiIdLength);
			addPenIdTolist (hatePenIdList, HateIdLength, myParam.hatePenId, HateIdLength);

			// Penguin03 keeps a 10% larger chase distance, 4.4 instead of 4. It is computed from the
			// base each time, since Init is called again on reuse.
			RPursue = myType == PoolDefine.PooledObjType.Penguin03 ? RPursueBase * 1.1f : RPursueBase;

			// Clears leftover motion, restores the upright pose and freezes physics rotation so
			// collisions cannot tip the body over.
			rigidBody.velocity = Vector3.zero;
			rigidBody.angularVelocity = Vector3.zero;
			mTransform.localScale = myScale;
			mTransform.rotation = rotation;
			rigidBody.freezeRotation = true;

			// Penguin01 only gets a random facing. The main loop, penguin collisions and
			// BoundByTouch all ignore this type.
			if (myType == PoolDefine.PooledObjType.Penguin01) {
				randomLook ();
			}
		}

		public void UpdateParam (Param param)
		{
			myParam = param;
		}

		public void StartCorBehavior ()
		{
			// Coroutines cannot be started on an inactive GameObject, so an inactive penguin stays
			// dormant.
			if (!gameObject.activeSelf) {
				return;
			}
			curBehaviorType = BehaviorType.Stop;
			behaviorRoutine = StartCoroutine (corCheckBehaviorSequence ());
			importantBehaviorRoutine = StartCoroutine (corCheckImportantBehaviorSeq ());
		}

		public void StopCorbehavior ()
		{
			// Stops all three coroutines but leaves curBehaviorType as it was. StartCorBehavior
			// resets it to Stop.
			if (behaviorRoutine != null) {
				StopCoroutine (behaviorRoutine);
			}
			if (importantBehaviorRoutine != null) {
				StopCoroutine (importantBehaviorRoutine);
			}
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
		}

		private void resetPosture ()
		{
			mTransform.localScale = myScale;
			// Keeps yaw and roll and zeroes pitch. LookAt toward a point at y = 0 can tilt the
			// body, and the zeroed velocity ends any skate or knock-back.
			mTransform.localRotation = Quaternion.Euler (0f, mTransform.localRotation.eulerAngles.y, mTransform.localRotation.eulerAngles.z);
			rigidBody.velocity = Vector3.zero;
		}

		void randomMove (bool isLongMove = false)
		{
			// Does not stop actionRoutine itself. Its callers reach it from Stop or have already
			// stopped or finished the previous action.
			curBehaviorType = BehaviorType.RandomMove;
			Vector3 destinationVec = getRandomDestination (isLongMove: isLongMove);
			actionRoutine = StartCoroutine (corMoveToPos (destinationVec, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		void randomSkate ()
		{
			curBehaviorType = BehaviorType.RandomSkate;
			Vector3 destinationVec = getRandomDestination ();
			actionRoutine = StartCoroutine (corSkateToPos (destinationVec, false, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		void avoidFall ()
		{
			Vector3 centerVec = Vector3.zero;
			// Distance of the parent from the world origin. Inside RDanger (18.4) nothing happens.
			float diffMag = (parentTransform.position - centerVec).magnitude;
			if (diffMag < RDanger) {
				return;
			}

			// A skating penguin is not walked back. Zeroing its velocity through resetPosture ends
			// the slide, and the state goes to Stop.
			if (curBehaviorType == BehaviorType.RandomSkate) {
				resetPosture ();
				curBehaviorType = BehaviorType.Stop;
				return;
			}

			curBehaviorType = BehaviorType.AvoidFall;

			// Walks 0.66 to 6.6 units straight toward the origin. For example, at (20, 0, 0) with
			// a roll of 3 the destination is (17, 0, 0).
			float diff = RandomManager.Instance.FloatRandomRange (0.66f, 6.6f);
			Vector3 addVec = (centerVec - parentTransform.position).normalized * diff;
			Vector3 destinationVec = parentTransform.position + addVec;

			resetPosture ();
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			actionRoutine = StartCoroutine (corForceMoveToPos (destinationVec, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		private Vector3 getRandomDestination (bool isLongMove = false)
		{
			
			// Random XZ point around the current position. It is clamped to RadiusGround from the
			// origin, so a point 25 units out is scaled back onto that circle.
			Vector3 destinationVec = isLongMove ? 
				VectorManager3D.Instance.RandomLocationXZwithMin (parentTransform.position, RadiusDestination, RadiusDestination * 2) :
				VectorManager3D.Instance.RandomLocationXZ (parentTransform.position, RadiusDestination);
			if (destinationVec.magnitude > RadiusGround) {
				destinationVec = destinationVec.normalized * RadiusGround;
			}
			return destinationVec;
		}

		/// <summary>
		/// Moves the parent transform directly by up to 0.1 per frame until the distance before the
		/// step is under 1 unit. The squash is toggled every 5 frames to make a waddle.
		/// </summary>
		IEnumerator corMoveToPos (Vector3 destinationPos, System.Action cb)
		{
			
			bool isReached = false;
			int scaleChangeFrameCount = 0;
			while (!isReached) {
				
				Vector3 desired = destinationPos - parentTransform.position;
				positionUpdate (desired, RandMoveReachRadius, () => {
					isReached = true;
				});
				mTransform.LookAt (destinationPos);

				scaleChangeFrameCount++;
				if (scaleChangeFrameCount % 5 == 0) {
					changeScale ();
				}

				yield return null;
			}
			resetPosture ();
			cb.Invoke ();
		}

		/// <summary>
		/// Same walk, but it moves the rigidbody and zeroes its velocity each frame so physics
		/// pushes cannot carry it off course. The squash is toggled every 2 frames.
		/// </summary>
		IEnumerator corForceMoveToPos (Vector3 destinationPos, System.Action cb)
		{
			bool isReached = false;
			int scaleChangeFrameCount = 0;
			while (!isReached) {

				Vector3 desired = destinationPos - parentTransform.position;

				positionForceUpdate (desired, RandMoveReachRadius, () => {
					isReached = true;
				});

				mTransform.LookAt (destinationPos);

				scaleChangeFrameCount++;
				if (scaleChangeFrameCount % 2 == 0) {
					changeScale ();
				}

				yield return null;
			}
			resetPosture ();
			cb.Invoke ();
		}
			

		void sleep ()
		{
			curBehaviorType = BehaviorType.Sleep;

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			actionRoutine = StartCoroutine (corSleep (()=>{
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		/// <summary>
		/// Shows the sleep emotion every 3 s and wakes on each tick with a roll above 0.96, about a
		/// 4% chance. That gives roughly 25 ticks, near 75 s, plus one more 3 s wait before the
		/// callback returns it to Stop.
		/// </summary>
		IEnumerator corSleep (System.Action cb)
		{
			WaitForSeconds wait = new WaitForSeconds (CheckInterval);
			while (true) {
				yield return wait;

				myEmotion.ShowEmotion (PenguinEmotion.Type.Sleep, 1, PenguinEmotion.DispTime.Mid, PenguinEmotion.BoundSpeed.Slow);

				if (RandomManager.Instance.FloatRandomRange (0f, 1f) > 0.96f) {
					break;
				}
			}
			yield return wait;
			cb.Invoke ();

		}

		/// <summary>
		/// 60 frames of wind-up with a squash every 3 frames, then a single AddForce toward the
		/// destination: 330.34 to 441.56, or 1000 when strong. After 1.66 to 2.66 s, resetPosture
		/// zeroes the velocity.
		/// </summary>
		private IEnumerator corSkateToPos (Vector3 destinationPos, bool isStrong, System.Action cb)
		{
			int scaleChangeFrameCount = 0;
			while (scaleChangeFrameCount < 60) {
				scaleChangeFrameCount++;
				if (scaleChangeFrameCount % 3 == 0) {
					changeScale ();
				}
				yield return null;
			}
			Vector3 desired = destinationPos - parentTransform.position;
			mTransform.LookAt (destinationPos);
			Vector3 forceVec = isStrong ?
				desired.normalized * CoefAddForceStg :
				desired.normalized * RandomManager.Instance.FloatRandomRange (CoefAddForceMin, CoefAddForceMax);
			rigidBody.AddForce (forceVec);
			yield return new WaitForSeconds (RandomManager.Instance.FloatRandomRange (SkateDurMin, SkateDurMax));
			resetPosture ();
			cb.Invoke ();
		}

		/// <summary>
		/// Called on every penguin collision but acts only while skating, attacking or stunned. A
		/// skater passes its velocity on to the penguin it hit, and an attacker passes its velocity
		/// with its own id and its hated id. A stunned penguin that bumps another only ends its
		/// stun and returns to Stop.
		/// </summary>
		void hitAway (GameObject obj)
		{
			bool isContinue = false;
			if (curBehaviorType == BehaviorType.RandomSkate) {
				isContinue = true;
			}
			if (curBehaviorType == BehaviorType.AttackOtherPen) {
				isContinue = true;
			}
			if (curBehaviorType == BehaviorType.Stan) {
				isContinue = true;
			}
			if (!isContinue) {
				return;
			}

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}

			Penguin otherPen = obj.GetComponent<Penguin> ();
			if (curBehaviorType == BehaviorType.RandomSkate) {
				otherPen.OnReceiveHitAway (rigidBody.velocity);
			} else if (curBehaviorType == BehaviorType.AttackOtherPen) {
				otherPen.OnReceiveAttack (rigidBody.velocity, myParam.id, myParam.hatePenId);

				// Roughly two attacks in three make the attacker drop its hatred.
				if (RandomManager.Instance.FloatRandomRange (0f, 1f) <= 0.666f) {
					myParam.hatePenId = -1;
				}

			}

			resetPosture ();
			curBehaviorType = BehaviorType.Stop;
		}

		/// <summary>
		/// Only idle, wandering or skating penguins react. resetPosture zeroes the velocity first,
		/// so the result is simply hitVelocity. The RandomSkate state makes a later bump in hitAway
		/// pass the hit on, and after 3 s the penguin returns to Stop.
		/// </summary>
		public void ReceiveHitAway (Vector3 hitVelocity)
		{
			bool isContinue = false;
			if (curBehaviorType == BehaviorType.Stop) {
				isContinue = true;
			}
			if (curBehaviorType == BehaviorType.RandomMove) {
				isContinue = true;
			}
			if (curBehaviorType == BehaviorType.RandomSkate) {
				isContinue = true;
			}
			if (!isContinue) {
				return;
			}

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			resetPosture ();
			curBehaviorType = BehaviorType.RandomSkate;
			rigidBody.velocity = rigidBody.velocity + hitVelocity;
			actionRoutine = StartCoroutine (corStan (DurStan, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		IEnumerator corStan (float durStan, System.Action cb)
		{
			yield return new WaitForSeconds (durStan);
			resetPosture ();
			cb.Invoke ();
		}

		/// <summary>
		/// The reach test uses the vector from before this frame's step. With reachRadius 0 it can
		/// never pass, so such walks end only through a collision handler or through
		/// cancelActionRoutine. For example, a remaining length of 0.95 with radius 1 steps once
		/// and calls back in the same frame.
		/// </summary>
		void positionUpdate (Vector3 desiredVec, float reachRadius, System.Action cb, float rate = 1)
		{
			Vector3 velocity = desiredVec.normalized * CoeMoveVel * rate;
			parentTransform.position = parentTransform.position + velocity;

			if (desiredVec.magnitude < reachRadius) {
				cb.Invoke ();
			}
		}

		void positionForceUpdate (Vector3 desiredVec, float reachRadius, System.Action cb)
		{
			Vector3 velocity = desiredVec.normalized * CoeMoveVel * 1f;
			rigidBody.velocity = Vector3.zero;
			rigidBody.position = rigidBody.position + velocity;

			if (desiredVec.magnitude < reachRadius) {
				cb.Invoke ();
			}
		}

		void changeScale ()
		{
			float normalSizeY = myScale.y;
			// Exact float compare with the normal height. The squashed scale uses absolute 1 for x
			// and z, not myScale.
			if (mTransform.localScale.y == normalSizeY) {
				Vector3 scaleVec = Vector3.right + Vector3.up * WalkScaleY + Vector3.forward;
				mTransform.localScale = scaleVec;
			} else {
				mTransform.localScale = myScale;
			}
		}

		/// <summary>
		/// Each bounce is one squash toggle every 3 frames, so 30 bounces take about 90 frames
		/// before the callback.
		/// </summary>
		IEnumerator corBound (System.Action cb, int boundCount = 60)
		{
			int bCnt = 0;
			int scaleChangeFrameCount = 0;
			while (bCnt < boundCount) {

				scaleChangeFrameCount++;
				if (scaleChangeFrameCount % 3 == 0) {
					bCnt ++;
					changeScale ();
				}
				yield return null;
			}
			resetPosture ();
			cb.Invoke ();
		}

		IEnumerator corCheckImportantBehaviorSeq ()
		{
			WaitForSeconds interval = new WaitForSeconds (CheckIntervalImportant);
			while (true) {
				yield return interval;

				// Fall avoidance does not interrupt a pursuit of the liked penguin or a walk-back
				// already in progress.
				if (curBehaviorType == BehaviorType.PursueLikePen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.AvoidFall) {
					continue;
				}
				if (curBehaviorType != BehaviorType.AvoidFall) {
					avoidFall (); 
				}
				if (curBehaviorType == BehaviorType.AvoidFall) {
					continue;
				}
			}
		}

		/// <summary>
		/// The main decision loop. It runs every CheckInterval seconds and tries the checks in
		/// priority order: dead penguin, meal, attractor, liked-by-other, droppings, production,
		/// liked penguin, hated penguin, partner, another penguin to mate with, then idle behaviour.
		/// Every busy state skips the rest of the pass so an action in progress is not overridden.
		/// </summary>
		IEnumerator corCheckBehaviorSequence ()
		{
			// The random first delay of 0 to 3 s spreads the penguins' passes over different
			// frames.
			yield return new WaitForSeconds (RandomManager.Instance.FloatRandomRange (0f, (float)CheckInterval));
			WaitForSeconds interval = new WaitForSeconds (CheckInterval);

			while (true) {
				yield return interval;

				// Penguin01 never makes decisions, though the loop keeps running.
				if (myType == PoolDefine.PooledObjType.Penguin01) {
					continue;
				}

				// The cooldown ticks down before any state check, so it drains even while the
				// penguin is busy.
				if (receiveRestricter > 0) {
					receiveRestricter--;
				}

				if (curBehaviorType == BehaviorType.AvoidFall) {
					continue;
				}

				if (curBehaviorType == BehaviorType.Stan) {
					continue;
				}

				// A penguin waiting near its liked target re-checks the distance here, then is
				// skipped below.
				if (curBehaviorType == BehaviorType.PursueReady) {
					checkTargetPenTran ();
				}

				// A walk to an attractor is abandoned here if no attractor remains in range, and
				// otherwise skipped below.
				if (curBehaviorType == BehaviorType.MoveToAttractor) {
					checkAwareNoAttractor ();
				}

				if (curBehaviorType == BehaviorType.MoveToMeal) {
					continue;
				}
				if (curBehaviorType == BehaviorType.MoveToOther) {
					continue;
				}
				if (curBehaviorType == BehaviorType.Production) {
					continue;
				}

				if (curBehaviorType == BehaviorType.ProductionStan) {
					continue;
				}

				if (curBehaviorType == BehaviorType.Unchi) {
					continue;
				}

				if (curBehaviorType == BehaviorType.AwareBodyTouch) {
					continue;
				}

				if (curBehaviorType == BehaviorType.LookLikePen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.PursueLikePen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.GoToLikePen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.PursueReady) {
					continue;
				}

				if (curBehaviorType == BehaviorType.AwareOtherLike) {
					continue;
				}

				if (curBehaviorType == BehaviorType.AwareHatePen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.RandomSkate) {
					continue;
				}

				if (curBehaviorType == BehaviorType.AttackOtherPen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.BrokenHeart) {
					continue;
				}

				if (curBehaviorType == BehaviorType.PursuePartner) {
					continue;
				}

				if (curBehaviorType == BehaviorType.PartnerLostStan) {
					continue;
				}

				if (curBehaviorType == BehaviorType.RandomProduction) {
					continue;
				}

				if (curBehaviorType == BehaviorType.GoToDeadPen) {
					continue;
				}

				if (curBehaviorType == BehaviorType.TouchBound) {
					continue;
				}

				if (curBehaviorType == BehaviorType.AwareAttractor) {
					continue;
				}

				if (curBehaviorType == BehaviorType.MoveToAttractor) {
					continue;
				}

				// Each pair that follows has the same shape: the aware method may switch the
				// state, and the check after it starts the matching action and ends the pass. The
				// order of the pairs is the priority.
				if (curBehaviorType != BehaviorType.AwareDeadPen) {
					awareDeadPen ();
				}
				if (curBehaviorType == BehaviorType.AwareDeadPen) {
					goToDeadPen ();
					continue;
				}

				if (curBehaviorType != BehaviorType.AwareMeal) {
					awareMeal ();
				}
				if (curBehaviorType == BehaviorType.AwareMeal) {
					moveToTarget (BehaviorType.MoveToMeal);
					continue;
				}

				if (curBehaviorType != BehaviorType.AwareAttractor) {
					awareAttractor ();
				}
				if (curBehaviorType == BehaviorType.AwareAttractor) {
					goToAttractor ();
					continue;
				}

				// A sleeping penguin can be woken only by the dead-penguin, meal and attractor
				// checks above, whose actions stop the sleep coroutine.
				if (curBehaviorType == BehaviorType.Sleep) {
					continue;
				}

				if (curBehaviorType != BehaviorType.AwareOtherLike) {
					awareOtherLike (); 
				}
				if (curBehaviorType == BehaviorType.AwareOtherLike) {
					continue;
				}

				if (curBehaviorType != BehaviorType.Unchi) {
					prepareUnchi ();
				}
				if (curBehaviorType == BehaviorType.Unchi) {
					continue;
				}

				if (curBehaviorType != BehaviorType.Production) {
					prepareProduction ();
				}
				if (curBehaviorType == BehaviorType.Production) {
					continue;
				}

				if (curBehaviorType != BehaviorType.LookLikePen) {
					lookLikePen ();
				}
				if (curBehaviorType == BehaviorType.LookLikePen) {
					continue;
				}

				if (curBehaviorType != BehaviorType.AwareHatePen) {
					awareHatePen ();
				}
				if (curBehaviorType == BehaviorType.AwareHatePen) {
					continue;
				}

				// With a partner, the penguin follows it or grieves before it can look for a mate.
				if (myParam.partnerId != -1) {
					checkPartnerPenTran ();
				}
				if (curBehaviorType == BehaviorType.PursuePartner) {
					continue;
				}

				if (curBehaviorType == BehaviorType.PartnerLostStan) {
					continue;
				}

				if (curBehaviorType != BehaviorType.AwareOther) {
					awareOther ();
				}
				if (curBehaviorType == BehaviorType.AwareOther) {
					moveToTarget (BehaviorType.MoveToOther);
					continue;
				}

				// A penguin still wandering in RandomMove is not skipped above, so the checks can
				// interrupt it, but only Stop gets a new idle action.
				if (curBehaviorType == BehaviorType.Stop) {
					doNormalBehavior ();
				}

			}
		}

		private void doNormalBehavior ()
		{
			BehaviorType bType = getRandomNormalBehaviorType ();

			switch (bType) {
			case BehaviorType.Stop:

				break;
			case BehaviorType.RandomMove:
				randomMove ();
				break;
			case BehaviorType.RandomSkate:
				randomSkate ();
				break;
			case BehaviorType.RandomProduction:
				prepareSmallProduction ();
				break;
			case BehaviorType.Sleep:
				sleep ();
				break;
			default:
				break;
			}
		}

		BehaviorType getRandomNormalBehaviorType ()
		{
			// One roll decides everything. When the stomach is full or it is night, rolls below
			// 0.22 mean sleep. Otherwise rolls above 0.9666 skate (about 3%), above 0.7777 produce
			// a small item (about 19%), above 0.4666 wander (about 31%), and the rest stay still.
			// For example, 0.1 sleeps at night but stays still by day with a stomach that is not
			// full.
			float random = RandomManager.Instance.FloatRandomRange (0f, 1f);

			if (fillPoint == fillPointMax && random < 0.22f) {
				return BehaviorType.Sleep;
			}

			if (!OneDayTimeManager.Instance.IsDay () && random < 0.22f) {
				return BehaviorType.Sleep;
			}

			if (random > 0.9666f) {
				return BehaviorType.RandomSkate;
			} else if (random > 0.7777f) {
				return BehaviorType.RandomProduction;
			} else if (random > 0.4666f) {
				return BehaviorType.RandomMove;
			} else {
				return BehaviorType.Stop;
			}
		}

		private void die (bool isRemainGhost)
		{
			// Coroutines are stopped before the owner is told and the object is hidden, so no
			// action keeps running on a disabled object.
			StopCorbehavior ();
			cbDie.Invoke (isRemainGhost);
			parentTransform.gameObject.SetActive (false);
		}

		#endregion

		#region COLLISION

		void collisionEnter (Collision collision)
		{
			// Touching the bottom plane counts as falling off and reports a death without a ghost.
			if (collision.gameObject.tag == TagBottomPlane) {
				die (false);
			}

			if (collision.gameObject.tag == TagMeal) {
				eat (collision.gameObject);
			}

			if (collision.gameObject.tag == TagPenguin) {

				if (myType == PoolDefine.PooledObjType.Penguin01) {
					return;
				}

				// The order matters. hitAway can leave the state at Stop, which awareBodyTouch
				// accepts on the same collision. reproduction and bodyTouch each act only while
				// walking to this exact penguin.
				GameObject otherPen = collision.gameObject;
				hitAway (otherPen);
				reproduction (otherPen);
				awareBodyTouch (otherPen);
				bodyTouch (otherPen);
			}
		}

		#endregion

		/** ユーティリティ */
		private Collider[] getAroundCols (Vector3 centerPos, float radius, ObjectLayer objLayer)
		{
			// The enum value is used as a layer index for the mask. Penguin-layer queries can
			// include this penguin's own collider, which is why callers treat a count of 1 as
			// nobody else nearby.
			int itemsMask = (1 << (int)objLayer);
			Collider[] colliders = Physics.OverlapSphere (centerPos, radius, itemsMask);
			return colliders;
		}

		/// <summary>
		/// The default reachRadius of 0 never counts as arrival. Meal, mate and body-touch walks
		/// therefore end only when the collision handlers eat, reproduce or touch, or when the
		/// target disappears.
		/// </summary>
		private void moveToTarget (BehaviorType behaviorType, float reachRadius = 0f, System.Action cb = null)
		{
			curBehaviorType = behaviorType;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			actionRoutine = StartCoroutine (corMoveToCurTarget (reachRadius, cb));
		}

		private IEnumerator corMoveToCurTarget (float reachRadius, System.Action cb)
		{
			resetPosture ();

			bool isReached = false;
			int scaleChangeFrameCount = 0;
			Transform destinationTran = curTargetObj.transform;

			while (!isReached) {

				// A destroyed target ends the coroutine at once. An inactive one cancels the
				// action and sets the state to Stop.
				if (curTargetObj == null) {
					cancelActionRoutine ();
					yield break;
				}
				if (!curTargetObj.activeSelf) {
					cancelActionRoutine ();
				}

				// The target's height is dropped to 0 so the walk and the LookAt stay on the
				// ground plane.
				Vector3 fixedDestPos;
				fixedDestPos.x = destinationTran.position.x;
				fixedDestPos.y = 0; 
				fixedDestPos.z = destinationTran.position.z;

				Vector3 desired = fixedDestPos - parentTransform.position;
				positionUpdate (desired, reachRadius, () => {
					isReached = true;
				});

				mTransform.LookAt(fixedDestPos);

				scaleChangeFrameCount++;
				if (scaleChangeFrameCount % 2 == 0) {
					changeScale ();
				}

				yield return null;
			}
			resetPosture ();

			if (cb != null) {
				cb.Invoke ();
			}

			yield return 0;
		}

		/// <summary>
		/// Has no null check on actionRoutine. It is called only from the two walk-to-target
		/// coroutines while they are running as actionRoutine.
		/// </summary>
		private void cancelActionRoutine ()
		{
			StopCoroutine (actionRoutine);
			curBehaviorType = BehaviorType.Stop;
			resetPosture ();
		}

		private void awareMeal ()
		{
			// A penguin with a full stomach ignores food.
			if (fillPoint >= fillPointMax) {
				return;
			}

			Collider[] colliders = getAroundCols (parentTransform.position, 
				                      AwareMealRadius, 
				                      ObjectLayer.Meal);

			// Takes the first meal the overlap query returns, not the nearest one.
			foreach (Collider col in colliders) {
				myEmotion.ShowEmotion (PenguinEmotion.Type.AwareNormal, 1, PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
				curBehaviorType = BehaviorType.AwareMeal;
				curTargetObj = col.gameObject;
				break;
			}
		}



		private void eat (GameObject mealObj)
		{
			// Colliding with food while doing anything else leaves the food alone and only resets
			// posture. Any meal touched during MoveToMeal is eaten, even if it is not
			// curTargetObj.
			if (curBehaviorType != BehaviorType.MoveToMeal) {
				resetPosture ();
				return;
			}

			SoundManager.Instance.PlaySe (SoundSeDefine.SE.Paku);
			curBehaviorType = BehaviorType.Stop;
			myEmotion.ShowEmotion (PenguinEmotion.Type.Happy, 1, PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
			float random = RandomManager.Instance.FloatRandomRange (0, 1);
			// About 78% of meals are good and raise fillPoint. The rest queue up as droppings, and
			// both kinds are added to stomachList.
			bool isGood = random <= 0.78;
			stomachList.Add (isGood);

			if (isGood) {
				fillPoint++;
			}

			if (fillPoint == fillPointSave) {
				saveEatTime ();
			}

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			} else {
				Debug.LogError ("処理中のコルーチンが存在するはずだがnull");
			}
			resetPosture ();
			mealObj.SetActive (false);
		}

		private void awareBodyTouch (GameObject penObj)
		{
			if (receiveRestricter > 0) {
				return;
			}

			if (curBehaviorType != BehaviorType.Stop) {
				return;
			}

			// Counts penguins within 3 units, this one included, so a crowd of three or more
			// blocks a body-touch reaction.
			int penLength = getAroundCols (parentTransform.position, 
				3f,
				ObjectLayer.Penguin).Length;

			if (penLength > 2) {
				return;
			}

			Penguin otherPen = penObj.GetComponent<Penguin> ();
			if (otherPen.OwnData.IsMale == myParam.isMale) {
				return;
			}

			if (otherPen.CurBehaviorType == BehaviorType.RandomSkate) {
				return;
			}

			if (otherPen.OwnData.LikePenId == -1 && myParam.likePenId == -1) {
				bodyTouchTokimeki (otherPen);
			} else if (otherPen.OwnData.LikePenId == myParam.id && myParam.likePenId == -1) {
				if (RandomManager.Instance.FloatRandomRange (0f, 1f) > 0.666) {
					bodyTouchTokimeki (otherPen);
				} else {
					bodyTouchHate (otherPen);
				}

			} else if (otherPen.OwnData.LikePenId == -1 && myParam.likePenId != -1) {
				float dice = RandomManager.Instance.FloatRandomRange (0f, 1f);
				if (dice > 0.666) {
					bodyTouchTokimeki (otherPen);
				} else {
					curBehaviorType = BehaviorType.Stop;
				}
			} else if (otherPen.OwnData.LikePenId == myParam.id && 
			           myParam.likePenId == otherPen.OwnData.Id) {
				bodyTouchPartner (otherPen);
			}
		}

		private void bodyTouchTokimeki (Penguin pen)
		{
			curBehaviorType = BehaviorType.AwareBodyTouch;

			myEmotion.ShowEmotion (PenguinEmotion.Type.AwareDouble, 1, 
				PenguinEmotion.DispTime.Long, PenguinEmotion.BoundSpeed.Normal);

			// Adds the id once, so liking needs two touches in a row from the same penguin. For
			// example, [5,5,5,5] touched by 7 becomes [7,5,5,5], which returns false; a second
			// touch gives [7,7,5,5], which returns true and sets likePenId to 7.
			bool isTokimeki = addPenIdTolist (tokimekiPenIdList, TokimekiIdLength, pen.OwnData.Id, 1);
			if (isTokimeki) {
				myParam.likePenId = tokimekiPenIdList [0];

				if (pen.OwnData.LikePenId == myParam.id) {
					MadePartner (pen);
				}
				cbParamUpdate.Invoke (myParam);

			}
			receiveRestricter += 2;

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// Stares for 6 s when liking was formed and 1 s otherwise, then returns to Stop.
			actionRoutine = StartCoroutine (corLookOther (pen, isTokimeki, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		private void MadePartner (Penguin pen)
		{
			Debug.Log ("パートナー成立");

			// Both sides are written here. This penguin's changes are reported by the caller's
			// cbParamUpdate, and the other penguin's through SyncParam.
			myParam.partnerId = pen.OwnData.Id;
			pen.OwnData.PartnerId = myParam.id;

			if (myParam.likePenId != pen.OwnData.Id) {
				myParam.likePenId = pen.OwnData.Id;
			}

			if (pen.OwnData.LikePenId != myParam.id) {
				pen.OwnData.LikePenId = myParam.id;
			}

			if (myParam.hatePenId == pen.OwnData.Id) {
				myParam.hatePenId = -1;
			}

			if (pen.OwnData.HatePenId == myParam.id) {
				pen.OwnData.HatePenId = -1;
			}

			pen.SyncParam ();
		}

		private void bodyTouchHate (Penguin pen)
		{
			curBehaviorType = BehaviorType.AwareBodyTouch;

			myEmotion.ShowEmotion (PenguinEmotion.Type.Angry, 1, 
				PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);

			// Same repeat rule on the 3-long hate list. Hating the liked penguin flushes the like
			// history with four -1 entries and clears likePenId.
			bool isHate = addPenIdTolist (hatePenIdList, HateIdLength, pen.OwnData.Id, 1);
			if (isHate) {
				myParam.hatePenId = hatePenIdList [0];

				if (myParam.likePenId == myParam.hatePenId) {
					addPenIdTolist (tokimekiPenIdList, TokimekiIdLength, -1, 4);
					myParam.likePenId = -1;
				}

				cbParamUpdate.Invoke (myParam);
			}
			receiveRestricter += 2;

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			randomMove ();
		}

		/// <summary>
		/// Adds no cooldown and starts no coroutine, so a mutual pair can react on every idle
		/// collision.
		/// </summary>
		private void bodyTouchPartner (Penguin pen)
		{
			myEmotion.ShowEmotion (PenguinEmotion.Type.Shy, 1, 
				PenguinEmotion.DispTime.Mid, PenguinEmotion.BoundSpeed.Normal);

			mTransform.LookAt (pen.transform.position);

			curBehaviorType = BehaviorType.Stop;
		}

		void lookLikePen ()
		{
			// Staring at a liked penguin happens only without a partner and only within 10 units.
			if (myParam.partnerId != -1) {
				return;
			}

			if (myParam.likePenId == -1) {
				return;
			}

			Collider[] penCols = getAroundCols (parentTransform.position, 
				                     RLikePen,
				                     ObjectLayer.Penguin);

			if (penCols.Length == 1) {
				return;
			}

			Penguin pen = null;
			foreach (Collider c in penCols) {
				Penguin otherPen = c.transform.GetComponent<Penguin> ();
				if (otherPen.OwnData.Id == myParam.likePenId) {
					pen = otherPen;
					break;
				}
			}

			if (pen == null) {
				return;
			}

			curBehaviorType = BehaviorType.LookLikePen;

			myEmotion.ShowEmotion (PenguinEmotion.Type.Like, 4, 
				PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
			likePoint++;

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// Each sighting adds one likePoint. The sighting that brings it to 3 turns the stare
			// into a pursuit; earlier ones return to Stop.
			actionRoutine = StartCoroutine (corLookOther (pen, true, () => {
				if (likePoint >= LikePursuePt) {
					pursueOther (pen.gameObject, BehaviorType.PursueLikePen);
				} else {
					curBehaviorType = BehaviorType.Stop;
				}
			}));
		}

		IEnumerator corLookOther (Penguin otherPen, bool isLong, System.Action cb)
		{
			WaitForSeconds wait = new WaitForSeconds (0.2f);
			// 30 ticks of 0.2 s is 6 s, and 5 ticks is 1 s. The stare ends early if the other is
			// destroyed or hidden, but the callback runs in every case.
			int r = isLong ? 30 : 5;
			int c = 0;
			while (c < r) {

				if (otherPen == null) {
					break;
				}
				if (!otherPen.gameObject.activeSelf) {
					break;
				}

				mTransform.LookAt (otherPen.transform.position);
				yield return wait;
				c++;
			}
			cb.Invoke ();
		}

		private void pursueOther (GameObject penObj, BehaviorType bType)
		{
			curTargetObj = penObj;

			// Stops RPursue short, 4 or 4.4 units. For a liked penguin, likePoint 3 reaches 4 on
			// arrival and waits in PursueReady. Each re-pursue triggered by checkTargetPenTran
			// adds one more, and reaching 6 sends it in for a body touch.
			moveToTarget (bType, RPursue, () => {

				likePoint ++;

				if (bType == BehaviorType.PursuePartner) {

					myEmotion.ShowEmotion (PenguinEmotion.Type.Shy, 1,
						PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
					curBehaviorType = BehaviorType.Stop;

				} else {
					if (likePoint >= TokimekiBodyTouchPt) {
						goToBodyTouch ();
					} else {
						myEmotion.ShowEmotion (PenguinEmotion.Type.Like, 1, 
							PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
						curBehaviorType = BehaviorType.PursueReady;
					}
				}
			});
		}

		private void goToBodyTouch ()
		{
			if (curTargetObj == null || !curTargetObj.activeSelf) {
				curBehaviorType = BehaviorType.Stop;
				return;
			}
			// Radius 0, so the walk ends only when bodyTouch sees the collision with this target.
			moveToTarget (BehaviorType.GoToLikePen);
		}

		void bodyTouch (GameObject penObj)
		{
			if (curBehaviorType != BehaviorType.GoToLikePen) {
				return;
			}

			// A bump with any penguin other than the target is ignored.
			if (curTargetObj.GetInstanceID () != penObj.GetInstanceID ()) {
				return;
			}

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			} else {
				Debug.LogError ("処理中のコルーチンが存在するはずだがnull");
			}

			myEmotion.ShowEmotion (PenguinEmotion.Type.Shy, 1, 
				PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
			
			// Touching does not update the like lists. The penguin just waits again near its
			// target.
			curBehaviorType = BehaviorType.PursueReady;

		}

		private void checkTargetPenTran ()
		{
			if (curTargetObj == null || !curTargetObj.activeSelf) {
				curBehaviorType = BehaviorType.Stop;
				return;
			}

			mTransform.LookAt (curTargetObj.transform.position);

			// The 0.66 margin over RPursue means small drifts of the target do not restart the
			// pursuit.
			if ((parentTransform.position - curTargetObj.transform.position).magnitude > RPursue + 0.66f) {
				pursueOther (curTargetObj, BehaviorType.PursueLikePen);
			}
		}

		/// <summary>
		/// The partner's transform is found within 19 units and then cached while it is active and
		/// still the partner. If it is not found, the partnership is dropped and the penguin grieves.
		/// </summary>
		private void checkPartnerPenTran ()
		{
			if (partnerPenTran != null && (!partnerPenTran.gameObject.activeSelf || partnerPenTran.GetComponent<Penguin> ().OwnData.Id != myParam.partnerId)) {
				partnerPenTran = null;
			}
			if (partnerPenTran == null) {
				Collider[] penCols = getAroundCols (parentTransform.position, 19f,
					ObjectLayer.Penguin);
				foreach (Collider c in penCols) {
					Penguin otherPen = c.transform.GetComponent<Penguin> ();
					if (otherPen.OwnData.Id == myParam.partnerId) {
						partnerPenTran = otherPen.transform;
						break;
					}
				}
			}

			if (partnerPenTran == null) {

				myParam.partnerId = -1;
				Debug.Log ("パートナーを消失");

				curBehaviorType = BehaviorType.PartnerLostStan;
				if (actionRoutine != null) {
					StopCoroutine (actionRoutine);
				}
				actionRoutine = StartCoroutine (corSadStan ());

			} else if ((parentTransform.position - partnerPenTran.position).magnitude > RPursue) {
				pursueOther (partnerPenTran.gameObject, BehaviorType.PursuePartner);
			}

		}

		/// <summary>
		/// Ten rounds of 13 s, about 130 s, with the sad emotion at the start of each round, before
		/// returning to Stop.
		/// </summary>
		IEnumerator corSadStan ()
		{
			WaitForSeconds wait = new WaitForSeconds (13);
			int c = 10;
			int n = 0;
			while (n < c) {
				myEmotion.ShowEmotion (PenguinEmotion.Type.Sad, 3, 
					PenguinEmotion.DispTime.Long, PenguinEmotion.BoundSpeed.Normal);
				yield return wait;
				n++;
			}
			curBehaviorType = BehaviorType.Stop;
		}

		/// <summary>
		/// Pushes the id to the front insertCount times and trims to listLength. It returns true
		/// only when list[0] equals list[1] and neither is -1. The list must already hold
		/// listLength entries, which the inserts in Init provide.
		/// </summary>
		private bool addPenIdTolist (List<int> list, int listLength, int penId, int insertCount)
		{
			for (int i = 0; i < insertCount; i++) {
				list.Insert (0, penId);
			}

			int extraLength = list.Count - listLength;
			if (extraLength > 0) {
				list.RemoveRange (listLength, extraLength);
			}

			bool isFind = false;
			for (int i = 0; i < listLength; i++) {

				if (list [i] == -1) {
					break;
				}

				if (i == 0) {
					continue;
				}

				if (list [i] == list [i - 1]) {
					isFind = true;
				}

				if (!isFind) {
					break;
				}
			}
			return isFind;
		}

		private void awareOtherLike ()
		{
			// Runs on about one pass in three.
			if (RandomManager.Instance.FloatRandomRange (0f, 1f) < 0.66f) {
				return;
			}

			Collider[] penCols = getAroundCols (parentTransform.position, 
				                     RPursue,
				                     ObjectLayer.Penguin);

			// Looks within RPursue for the first penguin that likes this one.
			if (penCols.Length == 1) {
				return;
			}

			Penguin pen = null;
			foreach (Collider c in penCols) {
				Penguin otherPen = c.transform.GetComponent<Penguin> ();
				if (myParam.id == otherPen.OwnData.LikePenId) {
					pen = otherPen;
					break;
				}
			}

			if (pen == null) {
				return;
			}

			// A partner's interest only gets a shy glance, and the state is left as it was.
			if (myParam.partnerId == pen.OwnData.Id) {

				myEmotion.ShowEmotion (PenguinEmotion.Type.Shy,
					1,
					PenguinEmotion.DispTime.Short,
					PenguinEmotion.BoundSpeed.Normal);
				mTransform.LookAt (pen.transform.position);

				return;
			}

			curBehaviorType = BehaviorType.AwareOtherLike;

			if (myParam.hatePenId == pen.OwnData.Id) {
				myEmotion.ShowEmotion (PenguinEmotion.Type.Angry,
					1,
					PenguinEmotion.DispTime.Short,
					PenguinEmotion.BoundSpeed.Normal);
			} else {
				myEmotion.ShowEmotion (PenguinEmotion.Type.Question,
					1,
					PenguinEmotion.DispTime.Short,
					PenguinEmotion.BoundSpeed.Normal);
			}

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// Other admirers get a 1 s look, angry if hated and puzzled otherwise, then a long
			// walk away of 6 to 12 units.
			actionRoutine = StartCoroutine (corLookOther (pen, false, () => {
				randomMove (true);
			}));
		}

		private void awareOther ()
		{
			float dice = RandomManager.Instance.FloatRandomRange (0f, 1f);
			// Mating interest starts on about 1% of passes, and never once rateReproduction is 0.
			if (dice > rateReproduction) {
				return;
			}

			Collider[] colliders = getAroundCols (parentTransform.position, 
				                       AwareOtherRadius,
				                       ObjectLayer.Penguin);
			if (colliders.Length == 1) {
				return;
			}
			foreach (Collider col in colliders) {
				if (col.gameObject.GetInstanceID () == gameObject.GetInstanceID ()) {
					continue;
				}

				// Penguins within 3.4 units are skipped, so the mate walk always has some distance
				// to cover.
				if ((col.gameObject.transform.position - parentTransform.position).magnitude < DistCanMoveToOther) {
					continue;
				}

				Debug.Log ("興味を示す:" + col.transform.gameObject);

				curBehaviorType = BehaviorType.AwareOther;
				curTargetObj = col.transform.gameObject;
				break;
			}
		}

		private void reproduction (GameObject penguinObj)
		{
			if (curBehaviorType != BehaviorType.MoveToOther) {
				return;
			}
			if (curTargetObj.GetInstanceID () != penguinObj.GetInstanceID ()) {
				return;
			}
			if (curBehaviorType == BehaviorType.Stop) {
				return;
			}

			curBehaviorType = BehaviorType.Stop;

			Debug.Log ("生殖。");
			Penguin anotherPenguin = penguinObj.GetComponent<Penguin> ();
			// The owner gets the other penguin. This side only stops its walk, resets posture and
			// disables further mating rolls.
			cbReproduction.Invoke (anotherPenguin);
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			} else {
				Debug.LogError ("処理中のコルーチンが存在するはずだがnull");
			}
			rateReproduction = 0f;
			resetPosture ();
		}

		private void awareHatePen ()
		{
			if (receiveRestricter > 0) {
				return;
			}

			// Without a hated id, or during the cooldown, the penguin never attacks.
			if (myParam.hatePenId == -1) {
				return;
			}

			Collider[] penCols = getAroundCols (parentTransform.position, RHatePen, 
				ObjectLayer.Penguin);

			if (penCols.Length == 1) {
				return;
			}

			Penguin pen = null;
			foreach (Collider c in penCols) {
				Penguin otherPen = c.transform.GetComponent<Penguin> ();
				if (otherPen.OwnData.Id == myParam.hatePenId) {
					pen = otherPen;
					break;
				}
			}

			if (pen == null) {
				return;
			}

			myEmotion.ShowEmotion (PenguinEmotion.Type.Angry, 4, 
				PenguinEmotion.DispTime.Long, PenguinEmotion.BoundSpeed.Normal);

			// Closer than RAttack (3) it backs off with a random walk instead of charging.
			if ((parentTransform.position - pen.transform.position).magnitude < RAttack) {
				if (actionRoutine != null) {
					StopCoroutine (actionRoutine);
				}
				randomMove ();
				return;
			}

			curBehaviorType = BehaviorType.AwareHatePen;
			
			myEmotion.ShowEmotion (PenguinEmotion.Type.Angry, 4, 
				PenguinEmotion.DispTime.Long, PenguinEmotion.BoundSpeed.Normal);
			attackOther (pen);
		}

		private void attackOther (Penguin pen)
		{
			// Adds the cooldown before charging. The hit itself lands through hitAway when the
			// skate collides.
			receiveRestricter += 2;
			curBehaviorType = BehaviorType.AttackOtherPen;

			// The destination is fixed now, while the push comes only after the 60-frame wind-up
			// in corSkateToPos.
			Vector3 destinationPos = pen.transform.position;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			actionRoutine = StartCoroutine (corSkateToPos (destinationPos, true, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}

		public void ReceiveAttack (Vector3 hitVelocity, int penId, int targetId)
		{
			bool isContinue = false;
			// Only penguins busy with a liked penguin react to an attack. Others ignore it.
			if (curBehaviorType == BehaviorType.GoToLikePen) {
				isContinue = true;
			}
			if (curBehaviorType == BehaviorType.PursueReady) {
				isContinue = true;
			}
			if (curBehaviorType == BehaviorType.LookLikePen) {
				isContinue = true;
			}
			if (!isContinue) {
				return;
			}

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			resetPosture ();

			// If the attacker is the penguin this one likes and the attack was aimed at this one,
			// about 34% end in a 10 s heartbreak that clears likePenId. Otherwise the result is a
			// 3 s stun.
			if (myParam.likePenId == penId && targetId == myParam.id) {
				float dice = RandomManager.Instance.FloatRandomRange (0f, 1f);
				if (dice >= 0.66f) {
					curBehaviorType = BehaviorType.BrokenHeart;
					myParam.likePenId = -1;
					cbParamUpdate.Invoke (myParam);
					myEmotion.ShowEmotion (PenguinEmotion.Type.Sad, 1, 
						PenguinEmotion.DispTime.Long, PenguinEmotion.BoundSpeed.Normal);
				} else {
					curBehaviorType = BehaviorType.Stan;
					myEmotion.ShowEmotion (PenguinEmotion.Type.Sad, 1,
						PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
				}
			} else {
				curBehaviorType = BehaviorType.Stan;
			}
			// Set after resetPosture, so the knock-back uses the attacker's velocity unchanged.
			rigidBody.velocity = hitVelocity;
			float durStan = curBehaviorType == BehaviorType.BrokenHeart ? DurStanBrokenHeart : DurStan;
			actionRoutine = StartCoroutine (corStan (durStan, () => {
				curBehaviorType = BehaviorType.Stop;
			}));
		}


		private void awareAttractor ()
		{
			Collider[] attractorCols = getAroundCols (parentTransform.position, AwareAttractorRadius,
				ObjectLayer.Attractor);

			if (attractorCols.Length == 0) {
				return;
			}

			// Takes the first attractor found within 15 units.
			foreach (Collider col in attractorCols) {
				myEmotion.ShowEmotion (PenguinEmotion.Type.AwareDouble, 1, PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
				curBehaviorType = BehaviorType.AwareAttractor;
				curTargetObj = col.gameObject;
				break;
			}
		}

		private void goToAttractor ()
		{
			curBehaviorType = BehaviorType.MoveToAttractor;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// Stops 4 units short at 1.4 times walking speed with a squash every 2 frames. It then
			// shows liking and pauses 0.2 s before Stop.
			actionRoutine = StartCoroutine (corMoveToCurTargetWithSpace (RAttractor, () => {
				myEmotion.ShowEmotion (PenguinEmotion.Type.Like, 1, 
					PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
				if (actionRoutine != null) {
					StopCoroutine (actionRoutine);
				}
				curBehaviorType = BehaviorType.Stan;
				actionRoutine = StartCoroutine (corStan (0.2f, () => {
					curBehaviorType = BehaviorType.Stop;
				}));	
			}, 1.4f, 2));
		}

		/// <summary>
		/// Called each main pass during MoveToAttractor. With no attractor left within 15 units it
		/// stops the walk and shows a puzzled look.
		/// </summary>
		private void checkAwareNoAttractor ()
		{
			Collider[] attractorCols = getAroundCols (parentTransform.position, AwareAttractorRadius,
				ObjectLayer.Attractor);
			if (attractorCols.Length > 0) {
				return;
			}

			curBehaviorType = BehaviorType.Stop;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			myEmotion.ShowEmotion (PenguinEmotion.Type.Question, 1, PenguinEmotion.DispTime.Mid, PenguinEmotion.BoundSpeed.Normal);
		}


		private void awareDeadPen ()
		{
			// Takes the first dead penguin found within 20 units.
			Collider[] deadPenCols = getAroundCols (parentTransform.position, AwareDeadPenRadius,
				ObjectLayer.DeadPen);

			if (deadPenCols.Length == 0) {
				return;
			}

			foreach (Collider col in deadPenCols) {
				myEmotion.ShowEmotion (PenguinEmotion.Type.Sad, 1, PenguinEmotion.DispTime.Short, PenguinEmotion.BoundSpeed.Normal);
				curBehaviorType = BehaviorType.AwareDeadPen;
				curTargetObj = col.gameObject;
				break;
			}
		}

		private void goToDeadPen ()
		{
			curBehaviorType = BehaviorType.GoToDeadPen;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// Stops 5 units short at normal speed with a squash every 4 frames, then mourns in
			// Stan for 10 s before Stop.
			actionRoutine = StartCoroutine (corMoveToCurTargetWithSpace (RDeadPen, () => {
				myEmotion.ShowEmotion (PenguinEmotion.Type.Sad, 1, 
					PenguinEmotion.DispTime.Mid, PenguinEmotion.BoundSpeed.Normal);
				if (actionRoutine != null) {
					StopCoroutine (actionRoutine);
				}
				curBehaviorType = BehaviorType.Stan;
				actionRoutine = StartCoroutine (corStan (10, () => {
					curBehaviorType = BehaviorType.Stop;
				}));	
			},1,4));
		}

		/// <summary>
		/// Same as corMoveToCurTarget except that it stops reachRadius short, scales the 0.1 step
		/// by speedRate and squashes every poyoRate frames.
		/// </summary>
		private IEnumerator corMoveToCurTargetWithSpace (float reachRadius, 
			System.Action cb, float speedRate = 1f, int poyoRate = 4)
		{
			resetPosture ();

			bool isReached = false;
			int scaleChangeFrameCount = 0;
			Transform destinationTran = curTargetObj.transform;

			while (!isReached) {

				if (curTargetObj == null) {
					cancelActionRoutine ();
					yield break;
				}
				if (!curTargetObj.activeSelf) {
					cancelActionRoutine ();
				}

				Vector3 fixedDestPos;
				fixedDestPos.x = destinationTran.position.x;
				fixedDestPos.y = 0; 
				fixedDestPos.z = destinationTran.position.z;

				Vector3 desired = fixedDestPos - parentTransform.position;
				positionUpdate (desired, reachRadius, () => {
					isReached = true;
				}, rate: speedRate);

				mTransform.LookAt(fixedDestPos);

				scaleChangeFrameCount++;
				if (scaleChangeFrameCount % poyoRate == 0) {
					changeScale ();
				}

				yield return null;
			}
			resetPosture ();

			if (cb != null) {
				cb.Invoke ();
			}

			yield return 0;
		}

		/// <summary>
		/// Overrides any running action. TouchBound is skipped by the main loop until the bounce
		/// ends.
		/// </summary>
		public void BoundByTouch ()
		{
			if (myType == PoolDefine.PooledObjType.Penguin01) {
				return;
			}

			SoundManager.Instance.PlaySe (SoundSeDefine.SE.Paku);

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}

			curBehaviorType = BehaviorType.TouchBound;

			actionRoutine = StartCoroutine (corTouchBound (() => {
				curBehaviorType = BehaviorType.Stop;
			}));

		}

		/// <summary>
		/// Two rounds of squashing height by 0.1 per frame down to about 0.7, then stretching to
		/// about 0.2 above the normal height. With a normal height of 1, that is 1 to 0.7 and back
		/// up to 1.2 in each round.
		/// </summary>
		private IEnumerator corTouchBound (System.Action cb)
		{
			Vector3 scaleVec = myScale;

			float delta = 0.1f;
			for (int i = 0; i < 2; i++) {
				while (scaleVec.y > TouchBoundScaleY) {
					scaleVec.y -= delta;
					mTransform.localScale = scaleVec;
					yield return null;
				}

				while (scaleVec.y < myScale.y + 0.2f) {
					scaleVec.y += delta;
					mTransform.localScale = scaleVec;
					yield return null;
				}
			}
			resetPosture ();
			if (cb != null) {
				cb.Invoke ();
			}
		}

		void saveEatTime ()
		{
			// The time is pushed through cbParamUpdate straight away so the owner can keep it for
			// the next Init.
			myParam.mealGetTime = TimeManager.Instance.Now ();
			cbParamUpdate.Invoke (myParam);
		}

		bool isHungry ()
		{
			int diffMinute = TimeManager.Instance.DiffMinutes (myParam.mealGetTime);

			// Min15 comes from HomeSetting. Any gap longer than that counts as hungry.
			return diffMinute > Min15;
		}

		/// <summary>
		/// Runs only when the oldest stomach entry is a good meal. prepareUnchi runs earlier in the
		/// pass, so a bad meal at the front holds production back until the droppings are out.
		/// </summary>
		private void prepareProduction ()
		{
			bool goodThing = true;
			if (stomachList.Count == 0) {
				return;
			}

			if (stomachList [0] != goodThing) {
				return;
			}

			curBehaviorType = BehaviorType.Production;

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// 30 bounces, about 90 frames, before the product appears.
			actionRoutine = StartCoroutine (corBound (() => {
				production ();
			}, 30));
		}

		private void production ()
		{
			// The front entry is removed only if it is still a good meal.
			if (stomachList.Count > 0 && stomachList [0] == true) {
				stomachList.RemoveAt (0);
			}

			randomLook ();
			// The product type comes from Param and spawns at the mouth in the new facing
			// direction.
			ProductManager.Instance.CreateProduct (myParam.myProductType, mouthTran, mTransform.forward);

			curBehaviorType = BehaviorType.ProductionStan;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			actionRoutine = StartCoroutine (corStan (3, () => {

				// With the stomach at maximum and nothing left queued, the penguin sleeps after
				// the 3 s pause.
				bool isFull = fillPoint >= fillPointMax && stomachList.Count == 0;
				if (isFull) {
					sleep ();
				} else {
					curBehaviorType = BehaviorType.Stop;
				}
			}));
		}

		private void prepareSmallProduction ()
		{
			curBehaviorType = BehaviorType.RandomProduction;
			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			// 20 bounces, about 60 frames. The small product uses no stomach entry and no
			// fillPoint.
			actionRoutine = StartCoroutine (corBound (() => {
				productionSmall ();
			}, 20));
		}

		private void productionSmall ()
		{
			randomLook ();
			curBehaviorType = BehaviorType.Stop;
			ProductManager.Instance.CreateSmallProduct (mouthTran, mTransform.forward);
		}

		private void randomLook ()
		{
			// Replaces the whole rotation with a whole-degree yaw, so pitch and roll become zero.
			mTransform.rotation = Quaternion.AngleAxis (
				RandomManager.Instance.IntRandomRange (0, 360), Vector3.up);
		}

		private void prepareUnchi ()
		{
			if (stomachList.Count == 0) {
				return;
			}

			// Runs only when the oldest entry is a bad meal.
			if (stomachList [0] != false) {
				return;
			}

			curBehaviorType = BehaviorType.Unchi;

			if (actionRoutine != null) {
				StopCoroutine (actionRoutine);
			}
			actionRoutine = StartCoroutine (corBound (() => {
				putOutUnchi ();
			}, 30));
		}

		private void putOutUnchi ()
		{
			if (stomachList.Count > 0 && stomachList [0] == false) {
				stomachList.RemoveAt (0);
			}

			curBehaviorType = BehaviorType.Stop;
			// Spawns at the hip, pointing opposite to the facing direction.
			UnchiManager.Instance.CreateUnchi (Unchi.UnchiType.Normal, hipTran, -mTransform.forward);
		}

	}
}
