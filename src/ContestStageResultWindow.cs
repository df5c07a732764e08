using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The judging of a contest photo: every cat (the partner's too), toy, wall and floor shows its
/// charm one after another, then the element bonus, the total, the rank it reaches and the coins.
/// The rank is saved at once, so the next contests unlock even if the animation is skipped.
/// </summary>
public class ContestStageResultWindow : MonoBehaviour
{
    [SerializeField]
    private Window resultWindow;
    [SerializeField]
    private RawImage captureImage;
    [SerializeField]
    private ContestStageResultNode catNodeBase;
    [SerializeField]
    private ContestStageResultNode toyNodeBase;
    [SerializeField]
    private ContestStageResultNode wallNode;
    [SerializeField]
    private ContestStageResultNode floorNode;
    [SerializeField]
    private GameObject friendObject;
    [SerializeField]
    private Text charmText;
    [SerializeField]
    private Text bonusText;
    [SerializeField]
    private Text totalText;
    [SerializeField]
    private Image[] rankImages;
    [SerializeField]
    private Text coinText;
    [SerializeField]
    private GameObject buttonObject;
    [SerializeField]
    private string onImageName = "star_3_1";
    [SerializeField]
    private string offImageName = "star_3_2";

    private List<ContestStageResultNode> nodeList = new List<ContestStageResultNode>();
    private List<ContestStageResultNode> catNodeList = new List<ContestStageResultNode>();
    private List<ContestStageResultNode> toyNodeList = new List<ContestStageResultNode>();
    private int charm;
    private int bonus;
    private int rank;
    private int coin;
    private int dispCharm;

    public void Open(MstContest mstContest, ElementBonus elementBonus, FriendWindow.TblUserProfileDto profile, bool isFriend, List<UserCatData> catList, List<UserBuildingData> buildingList, MstBuilding wall, MstBuilding floor, Texture texture)
    {
        captureImage.texture = texture;
        friendObject.SetActive(isFriend);
        // Node copies persist across openings and are reused. Only the animation queue and the
        // sums start over.
        nodeList.Clear();
        charm = 0;
        bonus = 0;

        // The player's cats, then the partner's cat, each with the theme's element bonus.
        catNodeBase.gameObject.SetActive(true);
        int catCount = 0;
        for (int i = 0, iMax = catList.Count; i < iMax; i++)
        {
            UserDressData dress = SaveData.Instance.GetDressDataFromCatData(catList[i].catNo, catList[i].identity);
            // A dress counts only when its record accepts this cat; otherwise dressNo is 0.
            int dressNo = (dress != null && dress.CheckUseCatData(catList[i])) ? dress.itemNo : 0;
            AddCatNode(catCount++, MstData.GetMstCat(catList[i].catNo), catList[i].stroke, catList[i].size, dressNo, mstContest, elementBonus);
        }
        // No profile, or a cat number with no master entry, adds no partner node.
        MstCat partnerCat = (profile != null) ? MstData.GetMstCat(profile.cat_no) : null;
        if (partnerCat != null)
        {
            AddCatNode(catCount++, partnerCat, profile.cat_exp, profile.cat_size, profile.cat_dress, mstContest, elementBonus);
        }
        // This hides copies left over from an earlier opening with more cats.
        HideRest(catNodeList, catCount);
        // The template shows only while copies are made; afterwards only the copies display.
        catNodeBase.gameObject.SetActive(false);

        toyNodeBase.gameObject.SetActive(true);
        for (int i = 0, iMax = buildingList.Count; i < iMax; i++)
        {
            MstBuilding mstBuilding = MstData.GetMstBuilding(buildingList[i].itemNo);
            ContestStageResultNode node = GetNode(toyNodeList, toyNodeBase, i);
            node.InitializeToy(mstBuilding, buildingList[i].charm);
            // A toy's charm is its master charm plus this building's own charm.
            charm += mstBuilding.charm + buildingList[i].charm;
            // Toys, the wall and the floor are matched on bonusElement1 only. Cats are also
            // matched on bonusElement2.
            if (mstContest.bonusElement1 == mstBuilding.element)
            {
                bonus += elementBonus.toy;
            }
        }
        HideRest(toyNodeList, buildingList.Count);
        toyNodeBase.gameObject.SetActive(false);

        // The wall and floor are fixed nodes, always animated last.
        wallNode.InitializeBack(wall);
        nodeList.Add(wallNode);
        if (mstContest.bonusElement1 == wall.element)
        {
            bonus += elementBonus.wall;
        }
        floorNode.InitializeBack(floor);
        nodeList.Add(floorNode);
        if (mstContest.bonusElement1 == floor.element)
        {
            bonus += elementBonus.floor;
        }

        // A first clear is the first rank above participation on this contest.
        rank = mstContest.GetRank(charm + bonus);
        bool first = SaveData.Instance.GetContestRank(mstContest.id) == (int)Rank.Participation && rank > (int)Rank.Participation;
        // The stored rank must be read, as above, before this overwrites it; otherwise `first`
        // could never be true.
        SaveData.Instance.SetContestRank(mstContest.id, rank);
        if (rank > (int)Rank.Participation)
        {
            // This runs on every passing result, repeat ones included.
            SaveData.Instance.AddClearContest(mstContest.level);
        }
        coin = MstData.GetContestStageCoin(mstContest.id).GetCoin(rank, first);
        SaveData.Instance.coin += coin;
        // ContestSelect comes back scrolled to this contest.
        ContestSelectManager.StageId = mstContest.id;

        // dispCharm climbs as each node reports its value through its callback.
        dispCharm = 0;
        charmText.text = "0";
        bonusText.text = string.Empty;
        totalText.text = string.Empty;
        coinText.text = string.Empty;
        for (int i = 0, iMax = rankImages.Length; i < iMax; i++)
        {
            rankImages[i].sprite = SpriteAtlasHolder.Instance.GetUISprite(offImageName);
        }
        // The button stays hidden until the animation ends.
        buttonObject.SetActive(false);

        resultWindow.openFlag = true;
        StartCoroutine(UpdateResult());
    }

    private void AddCatNode(int index, MstCat mstCat, int exp, int size, int dress, MstContest mstContest, ElementBonus elementBonus)
    {
        ContestStageResultNode node = GetNode(catNodeList, catNodeBase, index);
        node.InitializeCat(mstCat, exp, size, dress);
        charm += MstData.GetMstCatLevelFromExp(exp).charm;
        if (mstContest.bonusElement1 == mstCat.element1)
        {
            bonus += elementBonus.cat1;
        }
        if (mstContest.bonusElement2 == mstCat.element2)
        {
            bonus += elementBonus.cat2;
        }
    }

    /// <summary>
    /// The index-th copy of the template (made when missing), shown and queued for the animation.
    /// </summary>
    private ContestStageResultNode GetNode(List<ContestStageResultNode> list, ContestStageResultNode nodeBase, int index)
    {
        if (list.Count <= index)
        {
            ContestStageResultNode newNode = Instantiate(nodeBase);
            newNode.transform.SetParent(nodeBase.transform.parent, false);
            list.Add(newNode);
        }
        list[index].gameObject.SetActive(true);
        // The callback is reset on each use, so a reused copy adds into this opening's running
        // display.
        list[index].SetAction((value) =>
        {
            dispCharm += value;
            charmText.text = dispCharm.ToString();
        }, null);
        // The queue order is the animation order: the player's cats, the partner's cat, toys,
        // wall, floor.
        nodeList.Add(list[index]);
        return list[index];
    }

    private void HideRest(List<ContestStageResultNode> list, int count)
    {
        for (int i = count, iMax = list.Count; i < iMax; i++)
        {
            list[i].gameObject.SetActive(false);
        }
    }

    private IEnumerator UpdateResult()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0, iMax = nodeList.Count; i < iMax; i++)
        {
            nodeList[i].StartAnimation();
            ContestStageResultNode node = nodeList[i];
            // Each node starts only after the previous one finishes.
            yield return new WaitUntil(() => node.isFinish);
        }

        // The computed sum replaces the running display at the end.
        charmText.text = charm.ToString();
        bonusText.text = "+" + bonus.ToString();
        yield return new WaitForSeconds(0.5f);
        totalText.text = (charm + bonus).ToString();
        yield return new WaitForSeconds(0.5f);

        // One star per rank reached, as on the contest select screen.
        for (int i = 0, iMax = rankImages.Length; i < iMax; i++)
        {
            // The number of stars lit equals the rank. Rank 2 lights the first two stars, 0.25 s
            // apart; the rest stay off without waiting.
            if (i < rank)
            {
                rankImages[i].sprite = SpriteAtlasHolder.Instance.GetUISprite(onImageName);
                yield return new WaitForSeconds(0.25f);
            }
        }
        coinText.text = "+" + coin.ToString();
        buttonObject.SetActive(true);
    }
}
