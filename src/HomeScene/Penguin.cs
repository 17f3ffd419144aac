/*
 * Runs one pooled penguin in the home scene. Init stores the owner's callbacks, restores DNA from
 * the saved data, scales and colours the body, can fade it in, and gives the behaviour component a
 * parameter snapshot. StartBehave starts that behaviour and a coroutine that, every three seconds,
 * checks the time since creation against a form-change duration; once past it, the coroutine stops
 * behaviour and tells the owner. Behaviour events come back through onReproduction, onDie and
 * onParamUpdate, which update the shared PenguinData before passing on to the owner's callbacks.
 * Init must run before StartBehave.
 */
using CommonBratalia;
using System;
using System.Collections;
using UnityEngine;

namespace HomeScene
{
    public class Penguin : MonoBehaviour
    {
        [SerializeField]
        Transform tranBody;
        [SerializeField]
        Transform tranMoutn;
        [SerializeField]
        Transform tranHead;
        [SerializeField]
        Transform tranHip;

        [SerializeField]
        Transform tranNameLabel;

        [SerializeField]
        PenguinShadow shadow;

        [SerializeField]
        PenguinEmotion penEmo;
        
        [SerializeField]
        PenguinCollision penguinCollision;

        /// <summary>
        /// Pooled kind of this penguin, used for body colour, for behaviour setup and to look up
        /// the form-change duration.
        /// </summary>
        PoolDefine.PooledObjType myType;

        //염색체
        PenguinDna myDna;

        //실제 DB데이터는 다른 곳을 제외하고는 받지 않는다. PenguinData에 _.cs를 추가해서 다른 모델들과 동기화
        PenguinData myData = new PenguinData(-1);//new를 하면 DB없이도 사용할 수 있지만 기본데이터는 -1임

        //펭귄이 생성된 시간
        DateTime timeCreated;
        public int Lv { get; private set; }
        /// <summary>
        /// Set true only by onDie and reset by Init, so a recycled instance starts alive.
        /// </summary>
        public bool IsDead => isDead;

        //착용한 모자
        Hat hat;

        //몸통방향
        public Quaternion BodyRotation => tranBody.rotation;

        /// <summary>
        /// The behaviour and colour components are added to tranBody on the first Init and reused
        /// on later Inits, so a recycled penguin never gets a second copy.
        /// </summary>
        PenguinBehavior myBehavior;
        PenguinBodyColor myColor;
        Coroutine checkFormRoutine;
        PenguinUtil util;

        //사망 여부
        bool isDead = false;

        //부모 펭귄 onChangeForm에서 가져옴
        Action cbChangeForm;
        Action<PenguinDnaElement> cbCrossover;
        Action<bool> cbDie;
        Action cbParamUpdate;
        Action cbNameUpdate;

        public enum HiddenType
        {
            Normal, First
        }

        public PenguinBehavior.BehaviorType CurBehaviorType => myBehavior.CurBehaviorType;
        public PenguinData OwnData => myData;
        public PenguinDna OwnDna => myDna;
        public PoolDefine.PooledObjType MyType => myType;
        public Transform TranNameLabel => tranNameLabel;

        /// <summary>
        /// Order matters: myData must be set before the DNA is restored from it. Colour and scale
        /// come from that DNA, and they are set before the object is activated. Collision gets the
        /// behaviour only after the behaviour has been initialised.
        /// </summary>
        public void Init(PoolDefine.PooledObjType penguinType, PenguinData penguinData, int lv, Quaternion bodyRot, PenguinMatPool penMatPool, PenguinUtil penguinUtil, Action cbChangeForm, Action<PenguinDnaElement> cbCrossover, Action<bool> cbDie, Action cbParamUpdate, Action cbNameUpdate, bool isFadeAppear)
        {
            this.cbChangeForm = cbChangeForm;
            this.cbCrossover = cbCrossover;
            this.cbDie = cbDie;
            this.cbParamUpdate = cbParamUpdate;
            this.cbNameUpdate = cbNameUpdate;

            this.util = penguinUtil;
            myType = penguinType;
            myData = penguinData;
            if (myDna == null)
            {
                myDna = gameObject.AddComponent<PenguinDna>();
            }
            myDna.Init(myData.RestoreDnaElement());
            this.Lv = lv;
            timeCreated = myData.CreatedTime();
            if (myColor == null)
            {
                myColor = tranBody.gameObject.AddComponent<PenguinBodyColor>();
            }
            myColor.SetBodyColor(myType, myDna, penMatPool);
            // When fading in, the body starts fully transparent and the shadow stays hidden until
            // the fade's completion callback turns it back on.
            if (isFadeAppear)
            {
                myColor.SetAlpha(0);
            }
            
            if(isFadeAppear)
            {
                shadow.SetActive(false);
            }
            // For example, a BodyScale of 1.2 gives a uniform local scale of (1.2, 1.2, 1.2).
            gameObject.transform.localScale = Vector3.one * myDna.BodyScale();//유전자는 가진 펭귄의 크기

            penEmo.Init();
            gameObject.SetActive(true);
            if (isFadeAppear)
            {
                myColor.FadeAppear(() =>
                {
                    shadow.SetActive(true);
                });
            }
            isDead = false;

            if (myBehavior == null)
            {
                myBehavior = tranBody.gameObject.AddComponent<PenguinBehavior>();
            }
            var p = newParamFromData();
            myBehavior.Init(transform, tranMoutn, tranHip, bodyRot, penEmo, penguinCollision, onReproduction, onDie, onParamUpdate, myType, p);

            penguinCollision.Init(myBehavior);
        }

        public void StartBehave()
        {
            // A dead penguin cannot restart its behaviour or form timer.
            if (isDead)
            {
                return;
            }
            myBehavior.StartCorBehavior();
            checkFormRoutine = StartCoroutine(corCheckFormChange());
        }

        /// <summary>
        /// Built fresh from myData on each call, so SyncParam can push edits that were made to the
        /// data elsewhere.
        /// </summary>
        PenguinBehavior.Param newParamFromData()
        {
            var param = new PenguinBehavior.Param(myData.Id, myDna.DnaElement.ProductType, myData.MealGetTime(), myData.LikePenId, myData.HatePenId, myData.IsMale, myData.PartnerId);
            return param;
        }

        void onReproduction(Penguin otherPen)
        {
            // The other penguin's DNA crosses with this one's, and the result goes to this
            // penguin's cbCrossover.
            otherPen.OwnDna.Crossover(myDna,cbCrossover);
        }

        void onDie(bool isRemainGhost)
        {
            isDead = true;
            penEmo.HideEmotion();
            // A child named Cursor, if present, has ResetParent called on it before the owner's
            // death callback runs.
            var cursorTr = transform.Find("Cursor");
            if(cursorTr != null)
            {
                cursorTr.GetComponent<Cursor>().ResetParent();
            }
            cbDie(isRemainGhost);
        }

        /// <summary>
        /// Copies the behaviour's changed state back into the saved data. The meal time is turned
        /// into its save string through TimeManager.
        /// </summary>
        void onParamUpdate(PenguinBehavior.Param param)
        {
            myData.LikePenId = param.likePenId;
            myData.HatePenId = param.hatePenId;
            myData.MealGetTimeStr = TimeManager.Instance.ToStringForSave(param.mealGetTime);
            myData.PartnerId = param.partnerId;
            cbParamUpdate();
        }

        /// <summary>
        /// Fires both callbacks: cbParamUpdate to save and cbNameUpdate to refresh the name.
        /// </summary>
        public void OnNameUpdate(string name)
        {
            myData.Name = name;
            cbParamUpdate();
            cbNameUpdate();
        }

        public void SyncParam()
        {
            var p = newParamFromData();
            myBehavior.UpdateParam(p);
        }

        public void OnReceiveHitAway(Vector3 hitVelocity)
        {
            myBehavior.ReceiveHitAway(hitVelocity);
        }

        public void OnReceiveAttack(Vector3 hitVelocity, int penId, int targetId)
        {
            myBehavior.ReceiveAttack(hitVelocity, penId, targetId);
        }

        /// <summary>
        /// The hat is parented to the head transform so it follows it, and its id is recorded in
        /// the data.
        /// </summary>
        public void SetHat(Hat hat, bool isSave)
        {
            hat.transform.SetParent(tranHead);
            this.hat = hat;
            SetHatId(hat.Id, isSave);
        }

        /// <summary>
        /// Returns the worn hat but keeps the reference and the stored ItemId.
        /// </summary>
        public Hat GetHatToRemove()
        {
            return hat;
        }

        /// <summary>
        /// With isSave false, the id changes only in memory and cbParamUpdate is not called.
        /// </summary>
        public void SetHatId(int id, bool isSave)
        {
            myData.ItemId = id;
            if (isSave)
            {
                cbParamUpdate();
            }
        }

        IEnumerator corCheckFormChange()
        {
            var interval = new WaitForSeconds(3f);
            float pastDur = 0;
            while (true)
            {
                // Elapsed seconds are measured from the stored creation time. For example, if the
                // penguin was created 100 s ago and the duration is 90 s, the branch below runs.
                pastDur = TimeManager.Instance.DiffSeconds(timeCreated);
                if (pastDur > util.GetChangeFormDurSec(myType,myDna.DnaElement))
                {
                    myBehavior.StopCorbehavior();
                    cbChangeForm();
                    // The routine ends itself here, so cbChangeForm is called only once, even
                    // when it runs inside StartBehave before checkFormRoutine is assigned.
                    yield break;
                }
                yield return interval;
            }
        }
    }
}
