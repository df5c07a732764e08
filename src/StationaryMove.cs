/*
 * Lets a piece of room furniture be picked up, dragged, checked and placed. Holding a touch for
 * 0.6 seconds calls SetStationary, which claims the static NowStationaryMove slot, builds a tile
 * overlay matching the collider, and makes the body take part in collisions. While the object is
 * held, UpdateTouch moves it to the first touch each frame, updates draw order and depth through
 * TileCheck, and clamps it inside the walls; meanwhile the collision callbacks count contacts and
 * colour the tiles. FinishWork, CancelWork, BoxWork and ReverseWork commit, revert, store or flip
 * the object, and InitStationary returns it to idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

//室内置物移动クラス.
public class StationaryMove : MonoBehaviour
{
	/// <summary>
	/// Static slot for the object currently held. While it is set, no other object advances its
	/// hold count.
	/// </summary>
	public static StationaryMove NowStationaryMove = null;         //置物移動中
    /// <summary>
    /// Cleared in every LateUpdate, so once set it only blocks touch-downs and hold counting for
    /// the rest of that frame.
    /// </summary>
    public static bool TouchMessage = false;                    //タッチメッセージ中

    //描画順番.
    public int furnitureSortingOrder { get; private set; }

    //家具管理クラス.
    public FurnitureManager furnitureManager;

    //カメラ.
    public Camera camera;
    //外枠のコライダー.
    public BoxCollider boxCollider;

    //移動実体（背景を含めてリストに登録した物(背景の場合は1つで良い))
    public List<GameObject> moveObjectList;
    //置物を持っている場合の不透明度変更.
    public List<SpriteRenderer> spriteRendererList;
    //描画順番.
    public SortingGroup sortingGroup;
    //その場所にいけるかチェックするタイル.
    public SpriteRenderer tile;
    //タイル.
    private List<SpriteRenderer> tileList;

    //タッチしたかどうか.
    private bool touchFlag = false;
    //タッチダウンしたかどうか.
    private bool touchDownFlag = false;
    //タッチが外れてからの時間.
    private float noneTouchTime = 0.0f;
    //ダブルタップ許容時間.
    private const float DoubleTouchForgiveTime = 0.5f;

    //ドラッグ速度保存リスト.
    private List<Vector3> deltaPositionList = new List<Vector3>();
    private const int DeltaPositionNum = 10;

    //持てなくするフラグ.
    public bool notCatch;
    //見学モードrフラグ.
    private bool visitMode = false;

    //家具作成クラス.
    [SerializeField]
    private CreateFurniture createFurniture;
    //在庫ウインドウクラス.
    [SerializeField]
    private StorageWindow storageWindow;

    /// <summary>
    /// Shared scratch position, reused by UpdateTouch, TouchEventDown and CheckCollisionWall.
    /// </summary>
    private Vector3 pos;
    private Touch touch;
    /// <summary>
    /// Set by any move since the last down. A move means the release will not count as a tap.
    /// </summary>
    private bool touchMoveFlag = false;

    //持っているかどうかのフラグ.
    public bool catchFlag;
    //時間.
    private float count;
    //持つまでの時間.
    private const float CatchLimit = 0.6f;

    //持つ時の最初の置物座標.
    private Vector3 catchPos;
    //持つ時の最初のタッチ座標.
    private Vector3 touchPos;
    //持つ時の最初の置物座標.
    private Vector3 catchObjectPos;
    //持つ時の最初の置物サイズ.
    private Vector3 catchObjectScl;

    //持ってきたのが在庫かどうか.
    private bool isInventory = false;

    //壁の中に入らないようにする処理変数.
    //値は少し余裕を持たせている.
    public float WallYTopGap = 100.0f;
    /// <summary>
    /// The two Y gaps only take effect once InitWall or InitWallReset copies them. The X gaps
    /// below, by contrast, are read directly on every CheckCollisionWall call.
    /// </summary>
    public float WallYUnderGap = 50.0f;
    /// <summary>
    /// Half-extents of the allowed area around the local origin: x within ±225 and y within ±400,
    /// before the object's size and the gaps are taken off.
    /// </summary>
    public const float WallX = 225.0f;
    public const float WallY = 400.0f;
    private float wallX;
    private float wallY;
    private float wallYTopGap;
    private float wallYUnderGap;
    public float wallXLeftGap;
    public float wallXRightGap;
    /// <summary>
    /// Half of the collider's larger side, so the clamp keeps the whole object inside whichever way
    /// it is longest.
    /// </summary>
    private float scaleHalf;
    //この設定オブジェクトには設定を適用しない.
    public bool nonWall;

    //既に壁の情報を取得したかどうか.
    private bool init = false;

    //タイルのサイズ.
    public const int TileScaleX = 79;
    /// <summary>
    /// One tile spans 79 by 40 units. The same size is used both to count tiles from the collider
    /// size and to place them.
    /// </summary>
    public const int TileScaleY = 40;

    //置物後ろに配置するかフラグ.
    public bool bottom;

    //コリジョンに入ったかどうか.
    private bool inCollision;
    //コリジョンがアタッチされているカウンタ.
    private int collisionCounter = 0;

    //物理演算.
    public Rigidbody2D rigidbody;

    //持っている時のZ座標.
    private const int PosZ = -999;

    //色半透明.
    private static Color alphaHalf = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    //赤半透明.
    private static Color redHalf = new Color(1.0f, 0.0f, 0.0f, 0.5f);
    //青半透明.
    private static Color cyanHalf = new Color(0.0f, 1.0f, 1.0f, 0.5f);

    private void Start()
    {
        // Visit mode is read once here, so it stays fixed for the life of this object.
        visitMode = FriendWindow.IsVisit;
        Init(false);
        InitWall();
    }

    private void Init(bool _touchFlag)
    {
        // Opens or closes the double-tap window, restarting its timer either way.
        touchFlag = _touchFlag;
        noneTouchTime = 0.0f;
    }

    private void Update()
    {
        if (touchFlag)
        {
            noneTouchTime += Time.deltaTime;

            // touchFlag stays set for at most 0.5 seconds after a first tap, after which Update
            // closes the window.
            if (noneTouchTime >= DoubleTouchForgiveTime)
            {
                Init(false);
            }
        }

        UpdateTouch();
    }

    //ドラッグ中の情報更新.
    private void UpdateTouch()
    {
        // Dragging only happens while the object is held and allowed to be caught, and while the
        // finger from the touch that started it is still down.
        if (!catchFlag)
        {
            return;
        }

        if (VisitMode())
        {
            return;
        }
        if (notCatch)
        {
            return;
        }

        if (!touchDownFlag)
        {
            return;
        }

        //置物をドラッグ移動.
        pos = Vector3.zero;

        bool touchGetFlag = false;
        bool touchUpFlag = false;
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            pos = touch.position;
            touchGetFlag = true;

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                touchUpFlag = true;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                deltaPositionList.Clear();
            }
        }

        // On release the object still moves to the release point in this frame. Later frames stop
        // at the touchDownFlag check.
        if (touchUpFlag)
        {
            touchDownFlag = false;
        }

        if (touchGetFlag)
        {
            // The held object follows the finger exactly. TileCheck then updates its draw order
            // and depth, and the wall clamp pulls it back inside if needed.
            gameObject.transform.position = camera.ScreenToWorldPoint(pos);
            TileCheck(true);
            CheckCollisionWall();
        }
    }

    private void LateUpdate()
    {
        TouchMessage = false;
    }

    //設置してもいいか.
    public void FinishWork()
    {
        // Placement is refused while any collider is still in contact, and the object stays held.
        if (inCollision)
        {
            return;
        }

        // The position is saved first because UpdatePositionDatabase only acts while catchFlag is
        // set, and InitStationary clears it. TouchEventUp also runs while the object is still
        // held, so finishing a drag never fires a tap.
        UpdatePositionDatabase();
        TouchEventUp();
        InitStationary();

        // An object brought from storage is counted as placed, and the storage window reopens.
        if (isInventory)
        {
            isInventory = false;
            createFurniture.AddFurnitureNum(furnitureManager);
            storageWindow.Open();
        }

        // Runs after catchFlag is cleared, so the depth returns to its position-based value.
        TileCheck(false);
    }

    //移動前の位置に戻す.
    public void CancelWork()
    {
        // Objects from storage are removed rather than returned. All others go back to the local
        // position and flip recorded when they were picked up.
        var openInventory = false;

        if (isInventory)
        {
            // 在庫からドラッグしてきたものならシーンから削除してインベントリを開く
            isInventory = false;
            openInventory = true;
            storageWindow.Open();
        }
        else
        {
            // 元の場所に移動させる
            gameObject.transform.localPosition = catchObjectPos;
            if (furnitureManager != null)
            {
                furnitureManager.UpdateReverce(catchObjectScl.x);
            }
        }

        if (openInventory)
        {
            // Destroy takes effect at the end of the frame, so InitStationary and TileCheck below
            // still run on this object.
            Destroy(gameObject);
            TouchEventUp();
        }

        InitStationary();
        TileCheck(false);
    }

    //かたずける.
    public void BoxWork()
    {
        if (furnitureManager == null)
        {
            return;
        }

        // The item is marked as stored before its object is destroyed.
        furnitureManager.UpdateUseFlag(UseFlag.Unused);
        // Because destruction is deferred to the end of the frame, the contest and cat steps below
        // can still read the furniture manager.
        Destroy(gameObject);
        TouchEventUp();

        if (isInventory)
        {
            isInventory = false;
            storageWindow.Open();
        }

        // コンテストテーマ設定から消す
        if (furnitureManager.isContest)
        {
            createFurniture.contestThemeWindow.RemoveSelectBuilding(furnitureManager.mstBuilding, furnitureManager.useItem);
        }

        if (furnitureManager.playingCat)
        {
            furnitureManager.playingCat.CancelFurnitureAnimation();
        }
    }

    //置物を反転させる.
    public void ReverseWork()
    {
        if (furnitureManager == null)
        {
            return;
        }

        furnitureManager.UpdateReverce();
    }

    //置物タッチ処理.
    private void TouchEventDown()
    {
        // Each down arms the tap and hold logic. A down inside the 0.5 second window closes the
        // window; otherwise it opens a new one.
        if (TouchMessage)
        {
            return;
        }

        touchDownFlag = true;
        touchMoveFlag = false;

        if (touchFlag)
        {
            pos = Vector3.zero;

            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);
                pos = touch.position;
            }

            Init(false);
        }
        else
        {
            Init(true);
        }
    }

    private void TouchEventMove()
    {
        touchMoveFlag = true;
    }

    //置物タッチを離したときの処理
    private void TouchEventUp()
    {
        // A release counts as a single tap only when it followed a down, had no move in between,
        // and the object was not held.
        if (touchDownFlag && !touchMoveFlag && !catchFlag && furnitureManager != null)
        {
            // シングルタップの処理
            furnitureManager.FurnitureTap();
        }
        touchDownFlag = false;
    }

    //設置されたときの座標登録.
    private void UpdatePositionDatabase()
    {
        if (furnitureManager != null)
        {
            // Only a held object saves its position, and it gets one last wall clamp before doing
            // so.
            if (catchFlag)
            {
                CheckCollisionWall();
                furnitureManager.UpdatePositionDatabase();
            }
        }
    }

    //置物のカウント.
    private void TouchEventStationary()
    {
        // Accumulates hold time while the finger stays down on an idle object. Every blocking
        // condition resets the count to zero, so the 0.6 seconds must be continuous.
        if (catchFlag)
        {
            count = 0.0f;
            return;
        }
        if (VisitMode())
        {
            count = 0.0f;
            return;
        }
        if (notCatch)
        {
            count = 0.0f;
            return;
        }
        if (!touchDownFlag)
        {
            count = 0.0f;
            return;
        }
        if (TouchMessage)
        {
            count = 0.0f;
            return;
        }
        //移動処理中
        if (NowStationaryMove != null)
        {
            count = 0.0f;
            return;
        }
        //見学モード中はつかめない
        if (visitMode)
        {
            count = 0.0f;
            return;
        }

        count += Time.deltaTime;

        if (count >= CatchLimit)
        {
            //移動状態にする
            SetStationary();
        }
    }

    //置物を動かす状態.
    public void SetStationary(bool isInventory = false)
    {
        // The static slot is claimed first so that other objects stop counting their holds.
        NowStationaryMove = this;
        count = 0.0f;
        catchFlag = true;
        // The tiles cover the collider's footprint, one tile per TileScaleX by TileScaleY.
        if (boxCollider != null)
        {
            // Tile counts round the collider size to whole tiles, with a minimum of one. A 158 by
            // 80 collider gives 2 by 2, and a 50 by 10 collider gives 1 by 1.
            InitTile(Mathf.Max(1, Mathf.RoundToInt(boxCollider.size.x / TileScaleX)), Mathf.Max(1, Mathf.RoundToInt(boxCollider.size.y / TileScaleY)));
        }
        // Turning kinematic off while all constraints are frozen lets the body report collisions
        // without being pushed by them. It also shows the tiles in cyan.
        SetKinematic(false);
        collisionCounter = 0;
        this.isInventory = isInventory;

        //不透明度の変更.
        for (int i = 0; i < spriteRendererList.Count; i++)
        {
            if (spriteRendererList[i] == null)
            {
                continue;
            }

            spriteRendererList[i].color = alphaHalf;
        }
        //持つときの座標を取得.
        catchPos = Vector3.zero;

        // Without a touch, the catch position stays at zero.
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            catchPos = touchPos = touch.position;
        }

        // The local position and the flip scale are saved here for CancelWork to restore.
        catchObjectPos = gameObject.transform.localPosition;
        catchObjectScl = furnitureManager != null && furnitureManager.animationParent != null ? furnitureManager.animationParent.transform.localScale : Vector3.one;

        // 猫の移動を中断する
        if (furnitureManager != null && furnitureManager.playingCat)
        {
            furnitureManager.playingCat.CancelFurnitureAnimation();
        }
    }

    //移動状態終了.
    public void InitStationary()
    {

        if (catchFlag)
        {
            // The static slot is only released by an object that was holding it.
            NowStationaryMove = null;
        }

        count = 0.0f;
        catchFlag = false;
        // Back to kinematic with no constraints, which also hides the tiles.
        SetKinematic(true);
        // Contact state is reset here because exits after the hold ends are ignored and would
        // otherwise leave the counter stale.
        inCollision = false;

        //コリジョンカウンタ初期化
        collisionCounter = 0;

        //不透明度元に戻す.
        for (int i = 0; i < spriteRendererList.Count; i++)
        {
            if (spriteRendererList[i] == null)
            {
                continue;
            }

            // Sprites return to opaque white, undoing the half alpha applied while the object was
            // held.
            spriteRendererList[i].color = Color.white;
        }
    }

    //壁の情報を取得する.
    public void InitWall()
    {
        // Runs once per object. InitWallReset repeats it, which picks up any changes to the Y
        // gaps.
        if (init)
        {
            return;
        }

        init = true;
        InitWall(WallX, WallY, WallYTopGap, WallYUnderGap);
    }

    //情報取得し直す.
    public void InitWallReset()
    {
        InitWall(WallX, WallY, WallYTopGap, WallYUnderGap);
    }
    
    //壁の当たり判定.
    //動的に画面外に出すとか、小さい壁とか作りたい時に使う.
    public void InitWall(float wallX, float wallY, float wallYTopGap, float wallYUnderGap)
    {
        this.wallX = wallX;
        this.wallY = wallY;
        this.wallYTopGap = wallYTopGap;
        this.wallYUnderGap = wallYUnderGap;

        //オブジェクトリサイズ.
        if (boxCollider != null)
        {
            // scaleHalf only changes when a box collider is set. For example, a 150 by 80 collider
            // gives 75.
            if (boxCollider.size.x > boxCollider.size.y)
            {
                scaleHalf = boxCollider.size.x / 2.0f;
            }
            else
            {
                scaleHalf = boxCollider.size.y / 2.0f;
            }
        }
    }

    //壁追い出し判定.
    public CollisionType CheckCollisionWall()
    {
        CollisionType collision = CollisionType.None;

        if (nonWall)
        {
            return collision;
        }

        // Worked example with the field defaults, no X gaps and a scaleHalf of 75: x is kept
        // within -150 to 150 and y within -275 to 225, so x = -200 becomes -150 with Left set.
        pos = gameObject.transform.localPosition;

        //左右の壁.
        if (pos.x <= -wallX + scaleHalf + wallXLeftGap)
        {
            pos.x = -wallX + scaleHalf + wallXLeftGap;
            collision |= CollisionType.Left;
        }
        else if (pos.x >= wallX - scaleHalf - wallXRightGap)
        {
            pos.x = wallX - scaleHalf - wallXRightGap;
            collision |= CollisionType.Right;
        }

        //上下の壁.
        if (pos.y <= -wallY + scaleHalf + wallYUnderGap)
        {
            pos.y = -wallY + scaleHalf + wallYUnderGap;
            collision |= CollisionType.Down;
        }
        else if (pos.y >= wallY - scaleHalf - wallYTopGap)
        {
            pos.y = wallY - scaleHalf - wallYTopGap;
            collision |= CollisionType.Up;
        }

        gameObject.transform.localPosition = pos;

        // At most one horizontal and one vertical flag can be set, so the result combines no more
        // than two bits.
        return collision;
    }

    //Collision判定のタイプ.
    public enum CollisionType
    {
        /// <summary>
        /// Powers of two so that values can be combined with bitwise OR.
        /// </summary>
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8
    }

    //見学モードかどうか.
    private bool VisitMode()
    {
        if (furnitureManager != null)
        {
            return false;
        }

        return false;
    }

    //その場所にいけるかチェックするタイルの更新を行う.
    public void TileCheck(bool tileCheckFlag)
    {
        // The instance version passes no sprite renderer, so only the sorting group can apply the
        // held depth.
        TileCheck(gameObject, sortingGroup, null, tileList, furnitureManager, catchFlag, tileCheckFlag, bottom);

        if (sortingGroup != null)
        {
            furnitureSortingOrder = sortingGroup.sortingOrder;   // Updateで回したくないので直接代入
        }
    }

    /// <summary>
    /// タイルを持参した場合の描画順位調整
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="sortingGroup"></param>
    /// <param name="spriteRenderer"></param>
    /// <param name="tileList"></param>
    /// <param name="furnitureManager"></param>
    /// <param name="catchFlag"></param>
    /// <param name="tileCheckFlag"></param>
    /// <param name="bottom"></param>
    public static void TileCheck(GameObject gameObject, SortingGroup sortingGroup, SpriteRenderer spriteRenderer, List<SpriteRenderer> tileList, FurnitureManager furnitureManager, bool catchFlag, bool tileCheckFlag, bool bottom)
    {
        // Draw order comes from height. y is the rounded negated local y, so lower objects get
        // higher sorting orders and draw in front, and z is y times -0.1. For example, a local y
        // of -120 gives order 120 and z -12.
        Vector3 pos = gameObject.transform.localPosition;
        int y = Mathf.RoundToInt(-gameObject.transform.localPosition.y);

        pos.z = -y * 0.1f;

        // Objects flagged bottom drop 500 in order and move 50 back in z, giving order -380 and z
        // 38 in the same example.
        if (bottom)
        {
            y -= 500;
            pos.z += 50.0f;
        }
        if (sortingGroup != null)
        {
            sortingGroup.sortingOrder = y;
            // While the object is held, its depth is replaced by PosZ, but only when a sorting
            // group or sprite renderer is given.
            if (catchFlag)
            {
                pos.z = PosZ;
            }
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = y;
            if (catchFlag)
            {
                pos.z = PosZ;
            }
        }
        gameObject.transform.localPosition = pos;

        if (tileList != null)
        {
            // Tiles draw one order below the object and one z unit behind it.
            pos.z += 1;
            for (int i = 0, count = tileList.Count; i < count; i++)
            {
                tileList[i].sortingOrder = y - 1;
                tileList[i].transform.localPosition = new Vector3(tileList[i].transform.localPosition.x, tileList[i].transform.localPosition.y, pos.z);
            }
        }
    }

    //線分A1-A2と線分B1-B2が交差しているかどうか.
#pragma warning disable 612
    private static bool isCheck(Vector2 A1, Vector2 A2, Vector2 B1, Vector2 B2)
    {
        // Each product compares the signs of two cross products, which tell on which side of one
        // segment's line each endpoint of the other segment lies. The segments meet when both
        // pairs straddle or touch. For A (0,0)-(2,2) and B (0,2)-(2,0), tsa is 4 and tsb is -4, so
        // that half of the test passes.
        float tsa = (B1.x - B2.x) * (A1.y - B1.y) + (B1.y - B2.y) * (B1.x - A1.x);
        float tsb = (B1.x - B2.x) * (A2.y - B1.y) + (B1.y - B2.y) * (B1.x - A2.x);
        float tsc = (A1.x - A2.x) * (B1.y - A1.y) + (A1.y - A2.y) * (A1.x - B1.x);
        float tsd = (A1.x - A2.x) * (B2.y - A1.y) + (A1.y - A2.y) * (A1.x - B2.x);

        return tsc * tsd <= 0 && tsa * tsb <= 0;
    }
#pragma warning restore 612

    public void OnCollisionEnter2D(Collision2D col)
    {
        // Contacts are only tracked while the object is held.
        if (!catchFlag)
        {
            return;
        }
        
        // The counter lets overlapping contacts stack, so the object stays blocked until the last
        // one ends.
        collisionCounter++;

        //不透明度の変更.
        for (int i = 0; i < spriteRendererList.Count; i++)
        {
            if (spriteRendererList[i] == null)
            {
                continue;
            }

            spriteRendererList[i].color = alphaHalf;
        }

        // The tiles turn red, and FinishWork is refused until every contact has ended.
        TileColorChange(true, false);
        inCollision = true;
    }

    public void OnCollisionExit2D(Collision2D col)
    {
        if (!catchFlag)
        {
            return;
        }

        collisionCounter--;

        // When the last contact ends, the tiles return to cyan and placement is allowed again.
        if (collisionCounter == 0)
        {
            //不透明度の変更.
            for (int i = 0; i < spriteRendererList.Count; i++)
            {
                if (spriteRendererList[i] == null)
                {
                    continue;
                }

                spriteRendererList[i].color = alphaHalf;
            }

            TileColorChange(true, true);
            inCollision = false;
        }
    }

    //タイルの色を変更する.
    private void TileColorChange(bool active, bool entry)
    {
        // Does nothing until InitTile has built the tiles. After that it shows or hides them, and
        // when they are shown it colours them cyan for a free spot or red for a blocked one.
        if (tileList == null)
        {
            return;
        }

        for (int i = 0, count = tileList.Count; i < count; i++)
        {
            tileList[i].gameObject.SetActive(active);
        }

        if (active)
        {
            for (int i = 0, count = tileList.Count; i < count; i++)
            {
                tileList[i].color = entry ? cyanHalf : redHalf;
            }
        }
    }

    //物理演算の制御.
    public void SetKinematic(bool isKinematic)
    {
        if (rigidbody != null)
        {
            rigidbody.isKinematic = isKinematic;
            rigidbody.constraints = isKinematic ? RigidbodyConstraints2D.None : RigidbodyConstraints2D.FreezeAll;
        }

        // The tile overlay follows the body state: tiles are visible exactly when the body is not
        // kinematic.
        TileColorChange(!isKinematic, true);
    }

    //持つときに不透明度を変更する画像.
    public void SetSpriterendererList(List<SpriteRenderer> list)
    {
        // Appends to the existing list rather than replacing it.
        spriteRendererList.AddRange(list);
    }

    public void SetSortingGroup(SortingGroup sortingGroup)
    {
        this.sortingGroup = sortingGroup;
    }

    //持っているものを調べて敷き詰められているかどうかチェックするタイル.
    public void InitTile(float size1, float size2)
    {
        if (tile == null)
        {
            return;
        }

        // The overlay is built only once per object. Later calls return early and keep the first
        // grid.
        if (tileList != null)
        {
            return;
        }

        tileList = new List<SpriteRenderer>();
        tile.gameObject.SetActive(false);

        // Tiles form an isometric diamond. Each column step moves half a tile right and down, each
        // row step moves half a tile left and down, and startPos centres the grid. For a 2 by 2
        // grid, startPos is (0, 0.5) and the four tiles land at (0, 20), (39.5, 0), (-39.5, 0) and
        // (0, -20).
        Vector3 startPos = new Vector3(((size1 - size2) / 4), ((size1 + size2 - 2) / 4), 0);

        for (int y = 0, countY = (int)size1; y < countY; y++)
        {
            for (int x = 0, countX = (int)size2; x < countX; x++)
            {
                // Copies share the template's parent and z, while the template itself stays
                // hidden.
                SpriteRenderer renderer = Instantiate(tile);
                renderer.transform.SetParent(tile.transform.parent, false);
                renderer.transform.localScale = Vector3.one;
                Vector3 localPos = new Vector3(startPos.x - y * 0.5f + x * 0.5f, startPos.y - y * 0.5f - x * 0.5f, tile.transform.localPosition.z);
                renderer.transform.localPosition = new Vector3(localPos.x * TileScaleX, localPos.y * TileScaleY, localPos.z);
                tileList.Add(renderer);
            }
        }
    }
}
