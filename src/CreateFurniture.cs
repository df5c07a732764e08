/*
 * Builds a room's furniture and its wall and floor sprites for one use slot, set by useFlag.
 * Initialize reads the player's or a visited friend's building records and loads category 3
 * records onto the wall and floor renderers. For every other record it clones the hidden
 * buildingBase template through Create and keeps the clone in furnitureList. A background change
 * is previewed with SetBack, then undone with CancelBack or committed with FinishBack, and the
 * static ChangingType holds the pending type in between. In contest mode, adds, removals and
 * committed backgrounds go to contestThemeWindow instead of save data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>部屋に家具を創るクラス</summary>
public class CreateFurniture : MonoBehaviour {
    [SerializeField]
    private UseFlag useFlag;
    [SerializeField]
    private FurnitureManager buildingBase;
    private List<FurnitureManager> furnitureList = new List<FurnitureManager>();
    [SerializeField]
    private SpriteRenderer wallSpriteRenderer;
    [SerializeField]
    private SpriteRenderer floorSpriteRenderer;
    /// <summary>
    /// Renderer sprites at Start; DeleteBack restores them.
    /// </summary>
    private Sprite defaultWallSprite;
    private Sprite defaultFloorSprite;
    private const string InteriorSpritePath = "Sprite/Interior/building_";
    private AssetResourcesLoader<Sprite> wallLoader;
    private AssetResourcesLoader<Sprite> floorLoader;

    private MstBuilding mstBuilding;
    /// <summary>
    /// Sprite shown before the pending SetBack preview, kept for CancelBack.
    /// </summary>
    private Sprite workSprite;

    /// <summary>
    /// 0 when no preview is pending, else the previewed type: 1 for wall, 2 for floor.
    /// </summary>
    public static int ChangingType { get; private set; }
    public static bool IsChangingBack {
        get {
            return (ChangingType == 1 || ChangingType == 2);
        }
    }

    [SerializeField]
    [Header("コンテスト")]
    private bool isContest;
    public ContestStageThemeWindow contestThemeWindow;
    [SerializeField]
    private Vector2 leftTopLimit = Vector2.zero;
    [SerializeField]
    private Vector2 rightBottomLimit = Vector2.zero;

    private void Start() {
        ChangingType = 0;
        defaultWallSprite = wallSpriteRenderer.sprite;
        defaultFloorSprite = floorSpriteRenderer.sprite;
        buildingBase.gameObject.SetActive(false);

        wallLoader = new AssetResourcesLoader<Sprite>(SaveData.AssetBundle, "Sprite/Interior/");
        floorLoader = new AssetResourcesLoader<Sprite>(SaveData.AssetBundle, "Sprite/Interior/");
    }

    public void Initialize(bool isVisit) {
        furnitureList.Clear();

        List<UserBuildingData> userBuildingDataList = null;

        // 訪問時は、訪問先のプレイヤーの家具を表示する
        if (isVisit == false) {
            // A visit merges the friend's toy, furniture and interior lists into a new list, so
            // sorting leaves save data and the friend's lists in their own order.
            userBuildingDataList = SaveData.Instance.UserBuilding.data;
        } else {
            userBuildingDataList = new List<UserBuildingData>();
            userBuildingDataList.AddRange(FriendWindow.houseJson.toyList);
            userBuildingDataList.AddRange(FriendWindow.houseJson.furnitureList);
            userBuildingDataList.AddRange(FriendWindow.houseJson.interiorList);
        }

        // 置く順番を整える
        userBuildingDataList.Sort(UserBuildingData.CompareSort);

        // Cache of the last master looked up, reused while consecutive records share an itemNo.
        MstBuilding mstBuilding = null;

        // 初期化時はここから create を呼ぶので、一つだけ残してインスタンス化すると
        // 先頭の家具が参照切れ状態で残ってしまうため、アクティブにしてコピー
        buildingBase.gameObject.SetActive(true);

        for (int i = 0, cnt = userBuildingDataList.Count; i < cnt; i++) {
            if (userBuildingDataList[i].useFlag != (int)useFlag) {
                continue;
            }

            if (mstBuilding == null || mstBuilding.id != userBuildingDataList[i].itemNo) {
                mstBuilding = MstData.GetMstBuilding(userBuildingDataList[i].itemNo);
            }

            if (mstBuilding == null) {
                continue;
            }

            // Category 3 is a background: type 1 goes to the wall renderer and type 2 to the
            // floor, with the sprite named building_ plus the id, e.g. building_12 for id 12;
            // other types are ignored.
            if (mstBuilding.category == 3) {
                if (mstBuilding.type == 1) {
                    wallLoader.Load("building_" + mstBuilding.id, (r) => wallSpriteRenderer.sprite = r);
                } else if (mstBuilding.type == 2) {
                    floorLoader.Load("building_" + mstBuilding.id, (r) => floorSpriteRenderer.sprite = r);
                }
            } else {
                // true makes Create use the stored position and add the clone to furnitureList.
                Create(mstBuilding, userBuildingDataList[i], true);
            }
        }

        buildingBase.gameObject.SetActive(false);
    }

    // 1 つ作成して、初期位置を決定する
    public void Create(MstBuilding mstBuilding, UserBuildingData userBuildingData, bool isInitialize, bool isRecomend = false) {
        FurnitureManager work = Instantiate(buildingBase);
        work.transform.SetParent(buildingBase.transform.parent, false);
        // A clone of the hidden template starts inactive when Create is called outside Initialize.
        work.gameObject.SetActive(true);

        work.Initialize(mstBuilding, userBuildingData);

        // Loaded pieces are positioned and tracked at once; isRecomend uses a random spot in the
        // contest area instead of the stored position.
        if (isInitialize) {
            if (isRecomend == false) {
                work.UpdatePositionFromDatabase();
            } else {
                work.transform.SetLocalPosition(GetContestRandomPos());
            }
            AddFurnitureNum(work);
        } else {
            // A newly placed piece is marked stationary and stays out of furnitureList until
            // AddFurnitureNum is called for it.
            work.stationaryMove.SetStationary(true);
        }
        work.stationaryMove.TileCheck(false);
    }

    /// <summary>
    /// Tracked pieces are what DeleteFurniture and DeleteAllFurniture remove; in contest mode the
    /// piece also joins the theme window's selection.
    /// </summary>
    public void AddFurnitureNum(FurnitureManager furnitureManager) {
        furnitureList.Add(furnitureManager);

        if (isContest == true) {
            AddFurniture(furnitureManager);
        }
    }

    public void DeleteFurniture(MstBuilding mstBuilding, UserBuildingData userBuilding) {
        // DeleteBack then acts only on category 3.
        if (mstBuilding.category >= 3) {
            DeleteBack(mstBuilding, userBuilding);
            return;
        }

        // Matches master and record by reference and removes only the first match found from the
        // end.
        for (int i = furnitureList.Count - 1; i >= 0; i--) {
            if (furnitureList[i].mstBuilding == mstBuilding && furnitureList[i].useItem == userBuilding) {
                furnitureList[i].stationaryMove.BoxWork();
                furnitureList.RemoveAt(i);

                if (isContest == true) {
                    // コンテストの家具を減らす
                    contestThemeWindow.RemoveSelectBuilding(mstBuilding, userBuilding);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Restores each saved record whose itemNo matches the contest window's selected wall or floor.
    /// </summary>
    private void DeleteBacks() {
        List<UserBuildingData> userBuildingDatas = SaveData.Instance.UserBuilding.data;
        for (int i = 0, cnt = userBuildingDatas.Count; i < cnt; i++) {
            if ((contestThemeWindow.selectWall != null && contestThemeWindow.selectWall.id == userBuildingDatas[i].itemNo) ||
                (contestThemeWindow.selectFloor != null && contestThemeWindow.selectFloor.id == userBuildingDatas[i].itemNo)) {
                MstBuilding mstBuilding = MstData.GetMstBuilding(userBuildingDatas[i].itemNo);

                DeleteBack(mstBuilding, userBuildingDatas[i]);
            }
        }
    }

    /// <summary>
    /// Restores the default sprite of the background's type, then frees the record or, in a
    /// contest, clears the window's choice.
    /// </summary>
    public void DeleteBack(MstBuilding mstBuilding, UserBuildingData userBuilding) {
        if (mstBuilding.category != 3) {
            return;
        }

        if (mstBuilding.type == 1) {
            wallSpriteRenderer.sprite = defaultWallSprite;
        } else if (mstBuilding.type == 2) {
            floorSpriteRenderer.sprite = defaultFloorSprite;
        }

        // 使用解除
        if (isContest == false) {
            userBuilding.useFlag = (int)UseFlag.Unused;
        } else {
            // コンテストの場合は、この家具を置いている扱いにしないため
            // 壁紙を設定しなおす
            contestThemeWindow.UpdateBack(null, mstBuilding.type);
        }
    }

    /// <summary>
    /// Walks backwards, so RemoveAt never shifts an unvisited entry.
    /// </summary>
    public void DeleteAllFurniture() {
        for (int i = furnitureList.Count - 1; i >= 0; i--) {
            furnitureList[i].stationaryMove.BoxWork();
            furnitureList.RemoveAt(i);
        }

        // 壁紙と床も元に戻す
        DeleteBacks();

        if (isContest == true) {
            // 置いている家具情報も元に戻す
            contestThemeWindow.ClearSelectBuilding();
        }
    }

    /// <summary>壁紙、もしくは床の変更</summary>
    public void SetBack(MstBuilding mstBuilding) {
        if (mstBuilding.category != 3) {
            return;
        }

        // Kept for FinishBack and FinishBackContest, which commit this master.
        this.mstBuilding = mstBuilding;
        ChangingType = mstBuilding.type;

        if (mstBuilding.type == 1) {
            // Saved before loading so CancelBack can restore it; other types save nothing yet
            // still set ChangingType.
            workSprite = wallSpriteRenderer.sprite;
            wallLoader.Load("building_" + mstBuilding.id, (r) => wallSpriteRenderer.sprite = r);
        } else if (mstBuilding.type == 2) {
            workSprite = floorSpriteRenderer.sprite;
            floorLoader.Load("building_" + mstBuilding.id, (r) => floorSpriteRenderer.sprite = r);
        }
    }

    /// <summary>変更をキャンセル</summary>
    public void CancelBack() {
        if (ChangingType == 1) {
            wallSpriteRenderer.sprite = workSprite;
        } else if (ChangingType == 2) {
            floorSpriteRenderer.sprite = workSprite;
        }
        ChangingType = 0;
    }

    /// <summary>変更を決定</summary>
    public void FinishBack() {
        if (isContest == true) {
            FinishBackContest();
            return;
        }

        List<UserBuildingData> userBuildingDatas = SaveData.Instance.UserBuilding.data;
        // Sorts the shared save list in place by itemNo, then identity, so records with equal
        // itemNo are adjacent and the master cache below is reused.
        userBuildingDatas.Sort((a, b) => {
            if (a.itemNo < b.itemNo) {
                return -1;
            } else if (a.itemNo > b.itemNo) {
                return 1;
            } else {
                if (a.identity < b.identity) {
                    return -1;
                } else if (a.identity > b.identity) {
                    return 1;
                } else {
                    return 0;
                }
            }
        });

        MstBuilding mstBuilding = null;
        for (int i = 0, cnt = userBuildingDatas.Count; i < cnt; i++) {
            if (userBuildingDatas[i].useFlag != (int)useFlag) {
                continue;
            }

            if (mstBuilding == null || mstBuilding.id != userBuildingDatas[i].itemNo) {
                mstBuilding = MstData.GetMstBuilding(userBuildingDatas[i].itemNo);
            }

            // Frees only the first in-use background of the previewed type, e.g. the current wall
            // when a wall was previewed.
            if (mstBuilding != null && mstBuilding.category == 3 && mstBuilding.type == ChangingType) {
                userBuildingDatas[i].useFlag = (int)UseFlag.Unused;
                break;
            }
        }

        // Then marks an unused record of the previewed item as in use for this slot.
        UserBuildingData userBuildingData = SaveData.Instance.GetUnusedBuildingData(this.mstBuilding.id);
        userBuildingData.useFlag = (int)useFlag;

        ChangingType = 0;
    }

    private void FinishBackContest() {
        // コンテストの場合は、データの変更を行わない
        contestThemeWindow.UpdateBack(mstBuilding, ChangingType);
        ChangingType = 0;
    }

    private void AddFurniture(FurnitureManager furnitureManager) {
        // コンテストの家具を増やす
        contestThemeWindow.AddSelectBuilding(furnitureManager.mstBuilding, furnitureManager.useItem);
    }

    // 壁紙を変更して、すぐに設定する（キャンセルできない）
    public void SetBackForce(MstBuilding mstBuilding) {
        // Unlike SetBack, keeps no undo sprite and leaves ChangingType and save data alone.
        if (mstBuilding.category != 3) {
            return;
        }

        if (mstBuilding.type == 1) {
            wallLoader.Load("building_" + mstBuilding.id, (r) => wallSpriteRenderer.sprite = r);
        } else if (mstBuilding.type == 2) {
            floorLoader.Load("building_" + mstBuilding.id, (r) => floorSpriteRenderer.sprite = r);
        }
    }

    /// <summary>コンテストで、ランダムに配置する範囲を決定する</summary>
    private Vector3 GetContestRandomPos() {
        // z is 0; e.g. leftTop (-2, 3) and rightBottom (2, -1) give x in [-2, 2] and y in [-1, 3].
        return new Vector3(Random.Range(leftTopLimit.x, rightBottomLimit.x), Random.Range(rightBottomLimit.y, leftTopLimit.y));
    }
}
