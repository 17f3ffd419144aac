/*
 * Lets the player put hats on penguins and place furniture or carpets in the home, and rebuilds
 * saved furniture and carpets at start. readyPutItem picks a Mode from the item's database type
 * and opens the UI. The UI buttons wired in Init then move the cursor, rotate, cancel or decide,
 * and each decide or cancel ends in close, which clears the current item, pen and mode and raises
 * cbEnd. Touch drags arrive through onMoveItem and move the picked-up item. A timed coroutine
 * checks held furniture for contact, tints it and turns the decide button on or off.
 */
using Common;
using Equipment;
using ItemSlotScene;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HomeScene
{
    public class ItemPutManager : MonoBehaviour
    {
        /// <summary>
        /// None means no placement is in progress; close resets to it, and while it holds the move,
        /// rotate, decide and cancel handlers do nothing item-specific.
        /// </summary>
        public enum Mode
        {
            None = -1,
            Hat,
            Furniture,
            Carpet,
        }

        [SerializeField] private ItemPutUI itemPutUI;
        [SerializeField] private Cursor cursor;
        private Transform cursorTran;
        [SerializeField] private Population population;
        [SerializeField] private Material matNg;
        [SerializeField] private Material matOk;
        [SerializeField] private Transform furnitureParent;
        [SerializeField] private Transform carpetParent;

        public event Action cbEnd;

        private Mode curMode = Mode.None;
        /// <summary>
        /// -1 marks "none" for the item number, item id and pen id; close and RemoveItem reset them
        /// to it.
        /// </summary>
        private int currItemNo = -1;
        private int currItemId = -1;
        /// <summary>
        /// The penguin the hat cursor sits on, passed to PickupPen as the starting point; close
        /// resets it to -1 so each hat placement starts afresh.
        /// </summary>
        private int currPenId = -1;
        /// <summary>
        /// Local height above the chosen penguin at which setCursor hangs the cursor.
        /// </summary>
        private const float CursorHeight = 6f;
        /// <summary>
        /// Each rotate button turns the held item by this many degrees about the world up axis.
        /// </summary>
        private const float DeltaRotDeg = 15f;
        
        private List<Furniture> equipedFurnitureList = new List<Furniture>();
        /// <summary>
        /// Read-only wrapper, so callers can list placed furniture without adding or removing any.
        /// </summary>
        public IList<Furniture> EquipFurnitureList{get{return equipedFurnitureList.AsReadOnly();}}
        private List<Carpet> equipedCarpetList = new List<Carpet>();
        public IList<Carpet> EquipCarpetList{get{return equipedCarpetList.AsReadOnly();}}
        private Furniture currFurniture;
        private Carpet currCarpet;
        /// <summary>
        /// Scales touch deltas into movement: a drag delta of (50, 0) is passed to Move as (2, 0).
        /// </summary>
        private const float CoefFurnitureSpeed = 0.04f;
        
        private Coroutine checkFurnitureRoutine;
        /// <summary>
        /// One 0.06-second wait, created once and reused by every collision check loop.
        /// </summary>
        private WaitForSeconds wait = new WaitForSeconds(0.06f);

        /// <summary>
        /// Must run before any placement, because it subscribes to touch drags, wires every UI
        /// button to its handler and caches the cursor transform that setCursor uses.
        /// </summary>
        public void Init()
        {
            HomeTouchManager.Instance.cbGetDeltaPos += onMoveItem;
            itemPutUI.Init();
            itemPutUI.SetActive(false);
            itemPutUI.cbCancel = onCancel;
            itemPutUI.cbNextPen = ()=>onMoveCursor(true);
            itemPutUI.cbPrevPen = ()=>onMoveCursor(false);
            itemPutUI.cbRightRot = ()=>onRotateItem(true);
            itemPutUI.cbLeftRot = ()=>onRotateItem(false);
            itemPutUI.cbDecide = onDecide;
            cursor.SetActive(false);
            cursorTran = cursor.transform;
        }

        public void SetActiveUI(bool isActive)
        {
            itemPutUI.SetActive(isActive);
        }

        public void InitFurniture(Action cb)
        {
            StartCoroutine(corInitFurnits(cb));
        }

        public void InitCarpet(Action cb)
        {
            StartCoroutine(corInitCarpet(cb));
        }

        /// <summary>
        /// Rebuilds each saved furniture from its prefab, position and y rotation, one per frame,
        /// then calls cb. currItemNo and currItemId serve as scratch here and go back to -1 after
        /// each item. With an empty list, cb runs at once.
        /// </summary>
        private IEnumerator corInitFurnits(Action cb)
        {
            var equipedFurnits = ItemDataListManager.Instance.GetEquipedFurnitureList();
            for(int i = 0; i < equipedFurnits.Count; i++)
            {
                var data = equipedFurnits[i];
                currItemNo = data.No;
                currItemId = data.Id;
                var furniturePrefab = ItemDataBase.Instance.GetItemParam(currItemNo).prefab;
                var furniture = Instantiate(furniturePrefab).GetComponent<Furniture>();
                furniture.Init(currItemId);
                furniture.transform.position = new Vector3(data.px, data.py, data.pz);
                // Only the yaw is stored, so the rotation is rebuilt about the up axis alone.
                furniture.transform.rotation = Quaternion.AngleAxis(data.yRot, Vector3.up);
                furniture.transform.SetParent(furnitureParent);
                equipedFurnitureList.Add(furniture);
                currFurniture = null;
                currItemNo = -1;
                currItemId = -1;
                yield return null;
            }
            cb();
        }

        /// <summary>
        /// Works like corInitFurnits, but for carpets, and parents them under carpetParent.
        /// </summary>
        private IEnumerator corInitCarpet(Action cb)
        {
            var equipedCarpets = ItemDataListManager.Instance.GetEquipedCarpetList();
            for(int i = 0; i < equipedCarpets.Count; i++)
            {
                var data = equipedCarpets[i];
                currItemNo = data.No;
                currItemId = data.Id;
                var carpetPrefab = ItemDataBase.Instance.GetItemParam(currItemNo).prefab;
                var carpet = Instantiate(carpetPrefab).GetComponent<Carpet>();
                carpet.Init(currItemId);
                carpet.transform.position = new Vector3(data.px, data.py, data.pz);
                carpet.transform.rotation = Quaternion.AngleAxis(data.yRot, Vector3.up);
                carpet.transform.SetParent(carpetParent);
                equipedCarpetList.Add(carpet);
                currCarpet = null;
                currItemNo = -1;
                currItemId = -1;
                yield return null;
            }
            cb();
        }

        /// <summary>
        /// Entry point for a placement: it records the item and chooses the mode from the item's
        /// database type. Any other type leaves curMode unchanged and opens nothing.
        /// </summary>
        public void readyPutItem(int no, int id)
        {
            var itemParam = ItemDataBase.Instance.GetItemParam(no);
            currItemNo = no;
            currItemId = id;
            if(itemParam.type == ItemDataBase.Type.Hat)
            {
                curMode = Mode.Hat;
                readyPutHat();
            }else if(itemParam.type == ItemDataBase.Type.Furniture)
            {
                curMode = Mode.Furniture;
                readyPutFurniture();
            }else if(itemParam.type == ItemDataBase.Type.Carpet)
            {
                curMode = Mode.Carpet;
                readyPutCarpet();
            }
        }

        private void readyPutHat()
        {
            itemPutUI.Setup(Mode.Hat);
            itemPutUI.SetActive(true);
            // true steps forward from currPenId to choose the first penguin for the cursor.
            setCursor(true);
        }

        /// <summary>
        /// Takes an equipped item off and sets its data back to Stock; the number and id are held
        /// only for the length of the call. BackGround items are matched, but nothing is done for
        /// them.
        /// </summary>
        public void RemoveItem(int no, int id)
        {
            currItemNo = no;
            currItemId = id;
            var type = ItemDataManager.Instance.GetTypeFromNo(no);
            if(type == ItemDataBase.Type.Hat)
            {
                removeHat(currItemId, true);
            }else if(type == ItemDataBase.Type.Furniture)
            {
                removeFurniture();
            }else if(type == ItemDataBase.Type.Carpet)
            {
                removeCarpet();
            }
            else if(type == ItemDataBase.Type.BackGround)
            {
            }
            currItemNo = -1;
            currItemId = -1;
        }

        /// <summary>
        /// For a dead penguin the hat is removed and its data returns to Stock. Otherwise only the
        /// hat object is destroyed and the saved link is kept. After that, the cursor moves on if a
        /// hat placement is open.
        /// </summary>
        public void OnPenNotActive(Penguin pen)
        {
            if(pen.IsDead)
            {
                RemoveHat(pen.OwnData.ItemId);
            }else
            {
                removeHat(pen.OwnData.ItemId, false);
            }
            resetCursor(pen);
        }
        
        
        private void removeFurniture()
        {
            // First throws InvalidOperationException when no furniture has this id, so the item
            // must already be in the equipped list.
            currFurniture = equipedFurnitureList.First(f=>f.Id == currItemId);
            equipedFurnitureList.Remove(currFurniture);
            ItemDataListManager.Instance.ChangeState(currItemId, ItemDataManager.State.Stock);
            destroyCurrFurniture();
        }

        

        private void removeCarpet()
        {
            currCarpet = equipedCarpetList.First(f=>f.Id == currItemId);
            equipedCarpetList.Remove(currCarpet);
            ItemDataListManager.Instance.ChangeState(currItemId, ItemDataManager.State.Stock);
            destroyCurrCarpet();
        }

        /// <summary>
        /// Asks population for the next or previous penguin from currPenId. If none comes back, the
        /// hat placement ends through close. Otherwise the cursor is parented to that penguin at
        /// CursorHeight so it follows it.
        /// </summary>
        private void setCursor(bool isNext)
        {
            var pen = population.PickupPen(currPenId, isNext);
            if(pen == null)
            {
                closeCursor();
                close();
                return;
            }
            cursor.SetActive(true);
            currPenId = pen.OwnData.Id;
            cursorTran.SetParent(pen.transform);
            cursorTran.localPosition = Vector3.up * CursorHeight;
        }

        

        private void onMoveCursor(bool isNext)
        {
            setCursor(isNext);
        }

        private void resetCursor(Penguin pen)
        {
            // The cursor moves on only while a hat placement is open; at any other time a penguin
            // leaving does not touch the cursor.
            if(!itemPutUI.IsActive || curMode != Mode.Hat) return;
            setCursor(true);
        }

        /// <summary>
        /// Spawns the furniture in the PickUp state and starts the periodic collision check.
        /// checkFurnitureRoutine is kept so that decide and cancel can stop it.
        /// </summary>
        private void readyPutFurniture()
        {
            itemPutUI.Setup(Mode.Furniture);
            itemPutUI.SetActive(true);
            var furniturePrefab = ItemDataBase.Instance.GetItemParam(currItemNo).prefab;
            currFurniture = Instantiate(furniturePrefab).GetComponent<Furniture>();
            currFurniture.Init(currItemId);
            currFurniture.PickUp();
            checkFurnitureRoutine = StartCoroutine(corCheckFurniture());
        }

        private void readyPutCarpet()
        {
            itemPutUI.Setup(Mode.Furniture);
            itemPutUI.SetActive(true);
            var carpetPrefab = ItemDataBase.Instance.GetItemParam(currItemNo).prefab;
            currCarpet = Instantiate(carpetPrefab).GetComponent<Carpet>();
            currCarpet.Init(currItemId);
            currCarpet.PickUp();
            // No periodic collision check runs for carpets; they show matOk from the start.
            currCarpet.SetMaterial(matOk);
        }
        
        /// <summary>
        /// Runs until the furniture leaves PickUp, checking about every 0.06 seconds.
        /// </summary>
        private IEnumerator corCheckFurniture()
        {
            while(currFurniture.CurState == Furniture.State.PickUp)
            {
                checkFurnitureCollision();
                yield return wait;
            }
        }

        /// <summary>
        /// Touch drags move only the current mode's item, and only while it is still picked up; hat
        /// mode ignores them.
        /// </summary>
        private void onMoveItem(Vector2 deltaPos)
        {
            if(curMode == Mode.Furniture)
            {
                if(currFurniture == null) return;
                if(currFurniture.CurState != Furniture.State.PickUp) return;
                currFurniture.Move(deltaPos * CoefFurnitureSpeed);
            }else if(curMode == Mode.Carpet)
            {
                if(currCarpet == null) return;
                if(currCarpet.CurState != Carpet.State.PickUp) return;
                currCarpet.Move(deltaPos * CoefFurnitureSpeed);
            }
        }

        private void onRotateItem(bool isRight)
        {
            // Right turns by -15 degrees and left by +15 about up; each step is multiplied onto
            // the current rotation, so turns add up.
            var rot = isRight ? -DeltaRotDeg : DeltaRotDeg;
            var q = Quaternion.AngleAxis(rot, Vector3.up);
            if(curMode == Mode.Furniture)
            {
                currFurniture.transform.rotation *= q;
            }else if(curMode == Mode.Carpet)
            {
                currCarpet.transform.rotation *= q;
            }
        }

        private void checkFurnitureCollision()
        {
            bool isContact = currFurniture.CheckCollision();
            // Furniture more than 20 units from the world origin also counts as contact. For
            // example, at (15, 0, 15) the magnitude is about 21.2, so it is shown with matNg.
            if(currFurniture.MTran.position.magnitude > 20)
            {
                isContact = true;
            }
            var material = isContact ? matNg : matOk;
            currFurniture.SetMaterial(material);

            // Decide can be pressed only while the spot is free.
            itemPutUI.SetInteractableDecideBtn(!isContact);
        }

        private void onDecide()
        {
            if(curMode == Mode.Hat)
            {
                equipHat();
            }else if(curMode == Mode.Furniture)
            {
                equipFurniture();
            }else if(curMode == Mode.Carpet)
            {
                equipCarpet();
            }
        }

        /// <summary>
        /// The cursor is closed before the penguin lookup, so it is hidden on both paths.
        /// </summary>
        private void equipHat()
        {
            closeCursor();
            var pen = population.SelectPen(currPenId);
            if(pen == null)
            {
                Debug.LogError("この世にいないペンギンに対し帽子をつけようとしている。");
                close();
                return;
            }
            // The hat is attached first; then its pen id is saved and it is marked Equip.
            SetHat(currItemId, currItemNo, pen, true);
            var dataList = ItemDataListManager.Instance;
            dataList.UpdateHatPenId(currItemId, currPenId);
            ItemDataListManager.Instance.ChangeState(currItemId, ItemDataManager.State.Equip);
            close();
        }

        /// <summary>
        /// Instantiates the hat by item number, hands it to the penguin with isSave, and only then
        /// sets its position through InitPos.
        /// </summary>
        public void SetHat(int id, int no, Penguin pen, bool isSave)
        {
            var hatPrefab = ItemDataBase.Instance.GetItemParam(no).prefab;
            var hat = Instantiate(hatPrefab).GetComponent<Hat>();
            hat.Init(id);
            pen.SetHat(hat, isSave);
            hat.InitPos();
        }

        public void RemoveHat(int itemId)
        {
            removeHat(itemId, true);
        }
        
        /// <summary>
        /// An itemId of -1 means no hat, and the method returns at once. Otherwise the hat's
        /// penguin is found from saved data. If that penguin exists, its hat object is destroyed;
        /// with isCtrlData, its hat id is also cleared. With isCtrlData, the item returns to Stock
        /// even when the penguin is gone.
        /// </summary>
        private void removeHat(int itemId, bool isCtrlData)
        {
            if(itemId == -1) return;

            var dataList = ItemDataListManager.Instance;
            var penId = dataList.GetPenIdFromHat(itemId);
            var pen = population.SelectPen(penId);
            if(pen != null)
            {
                var hat = pen.GetHatToRemove();
                Destroy(hat.gameObject);
                hat = null;
                if(isCtrlData)
                {
                    pen.SetHatId(-1, true);
                }
            }
            if(isCtrlData)
            {
                dataList.ChangeState(itemId, ItemDataManager.State.Stock);
            }
        }

        private void equipFurniture()
        {
            // The check loop is stopped first so it no longer reads currFurniture, which is set to
            // null below.
            StopCoroutine(checkFurnitureRoutine);
            currFurniture.Fix();
            currFurniture.transform.SetParent(furnitureParent);
            equipedFurnitureList.Add(currFurniture);
            var dataList = ItemDataListManager.Instance;
            var pos = currFurniture.transform.position;
            // Only the y euler angle is saved, which matches how corInitFurnits restores rotation.
            var yRot = currFurniture.transform.rotation.eulerAngles.y;
            dataList.UpdateFurniturePosition(currItemId, pos, yRot);
            ItemDataListManager.Instance.ChangeState(currItemId, ItemDataManager.State.Equip);
            currFurniture = null;
            close();
        }

        private void equipCarpet()
        {
            currCarpet.Fix();
            currCarpet.transform.SetParent(carpetParent);
            equipedCarpetList.Add(currCarpet);
            var dataList = ItemDataListManager.Instance;
            var pos = currCarpet.transform.position;
            var yRot = currCarpet.transform.rotation.eulerAngles.y;
            dataList.UpdateCarpetPosition(currItemId, pos, yRot);
            ItemDataListManager.Instance.ChangeState(currItemId, ItemDataManager.State.Equip);
            currCarpet = null;
            close();
        }

        /// <summary>
        /// Drops the unplaced item. Hat mode only hides the cursor; furniture mode stops its check
        /// loop before destroying the furniture; carpet mode destroys the carpet.
        /// </summary>
        private void onCancel()
        {
            if(curMode == Mode.Hat)
            {
                closeCursor();
            }else if(curMode == Mode.Furniture)
            {
                StopCoroutine(checkFurnitureRoutine);
                destroyCurrFurniture();
            }else if(curMode == Mode.Carpet)
            {
                destroyCurrCarpet();
            }
            close();
        }

        private void destroyCurrFurniture()
        {
            Destroy(currFurniture.gameObject);
            currFurniture = null;
        }

        private void destroyCurrCarpet()
        {
            Destroy(currCarpet.gameObject);
            currCarpet = null;
        }

        private void closeCursor()
        {
            cursor.SetActive(false);
            cursor.ResetParent();
        }

        /// <summary>
        /// Resets all placement state and raises cbEnd before hiding the UI. cbEnd is invoked
        /// without a null test, so a handler must be subscribed before any placement ends.
        /// </summary>
        private void close()
        {
            currItemNo = -1;
            currItemId = -1;
            currPenId = -1;
            curMode = Mode.None;
            cbEnd();
            itemPutUI.SetActive(false);
        }
    }
}
