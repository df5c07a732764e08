using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポリッシュ.
/// Raises one toy's own charm by using up other toys: pick the base toy from every
/// owned toy, then pick stored toys as materials. Each material adds MstData.GetPolishAddValue to
/// the base copy's charm, up to MstData.MaxCharm; once the cap is reached no further material can
/// be picked. Polishing writes the new charm and throws the materials away.
/// </summary>
public class ToyPolishWindow : MonoBehaviour
{
    [SerializeField]
    private Window baseWindow;
    [SerializeField]
    private ToyPolishNode baseNodeBase;

    [SerializeField, Header("素材")]
    private Window materialWindow;
    [SerializeField]
    private ToyPolishNode materialNodeBase;
    [SerializeField]
    private ToyPolishNode selectBaseNode;
    [SerializeField]
    private Text charmText;

    private MstBuilding baseMstBuilding;
    private UserBuildingData baseUserBuilding;

    private List<ToyPolishNode> baseNodeList = new List<ToyPolishNode>();
    private List<ToyPolishNode> materialNodeList = new List<ToyPolishNode>();

    public void Open()
    {
        baseUserBuilding = null;
        CreateNode(false);
        baseWindow.openFlag = true;
    }

    public void Close()
    {
        baseWindow.openFlag = false;
    }

    /// <summary>
    /// A toy already at the cap cannot be the base (its node shows the max filter).
    /// </summary>
    public void ClickSelectBaseNode(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        if (userBuilding.charm >= MstData.MaxCharm)
        {
            return;
        }
        baseMstBuilding = mstBuilding;
        baseUserBuilding = userBuilding;
        selectBaseNode.InitializeSelectBase(mstBuilding, userBuilding, true);
        CreateNode(true);
        UpdateCharm();
        materialWindow.openFlag = true;
    }

    public void CloseMaterial()
    {
        materialWindow.openFlag = false;
    }

    /// <summary>
    /// Toggles a material; a new one is taken only while the base is below the cap.
    /// </summary>
    public void ClickSelectMaterialNode(ToyPolishNode node)
    {
        if (!node.isSelect && GetCharm() >= MstData.MaxCharm)
        {
            return;
        }
        node.SetSelect(!node.isSelect);
        UpdateCharm();
    }

    public void ClickPolish()
    {
        List<ToyPolishNode> selectList = materialNodeList.FindAll(node => node.gameObject.activeSelf && node.isSelect);
        if (baseUserBuilding == null || selectList.Count == 0)
        {
            return;
        }
        baseUserBuilding.charm = GetCharm();
        for (int i = 0, iMax = selectList.Count; i < iMax; i++)
        {
            SaveData.Instance.RelinquishBuilding(selectList[i].userBuilding);
        }
        SaveData.Instance.SaveBuildingData(true);

        materialWindow.openFlag = false;
        CreateNode(false);
    }

    /// <summary>
    /// The base's own charm after the picked materials, capped at MstData.MaxCharm.
    /// </summary>
    private int GetCharm()
    {
        int charm = baseUserBuilding.charm;
        for (int i = 0, iMax = materialNodeList.Count; i < iMax; i++)
        {
            if (materialNodeList[i].gameObject.activeSelf && materialNodeList[i].isSelect)
            {
                charm += materialNodeList[i].GetPolishAddValue();
            }
        }
        return Mathf.Min(charm, MstData.MaxCharm);
    }

    private void UpdateCharm()
    {
        int charm = GetCharm();
        charmText.text = (baseMstBuilding.charm + baseUserBuilding.charm).ToString() + "→" + (baseMstBuilding.charm + charm).ToString();
        bool isMax = charm >= MstData.MaxCharm;
        selectBaseNode.SetMax(isMax);
        for (int i = 0, iMax = materialNodeList.Count; i < iMax; i++)
        {
            materialNodeList[i].SetFilter(isMax && !materialNodeList[i].isSelect);
        }
    }

    /// <summary>
    /// Base mode lists every toy copy not thrown away; material mode lists the stored toy copies
    /// other than the base. Nodes are reused and extra ones hidden.
    /// </summary>
    private void CreateNode(bool isMaterial)
    {
        ToyPolishNode nodeBase = isMaterial ? materialNodeBase : baseNodeBase;
        List<ToyPolishNode> nodeList = isMaterial ? materialNodeList : baseNodeList;
        List<UserBuildingData> list = SaveData.Instance.UserBuilding.data;
        int num = 0;
        nodeBase.gameObject.SetActive(true);
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            MstBuilding mstBuilding = MstData.GetMstBuilding(list[i].itemNo);
            if (mstBuilding == null || MstData.GetBuildingCategory(mstBuilding.category) != MstData.BuildingCategory.Toy)
            {
                continue;
            }
            if (isMaterial ? list[i].useFlag != (int)UseFlag.Unused || list[i] == baseUserBuilding : list[i].useFlag == (int)UseFlag.Relinquish)
            {
                continue;
            }
            if (nodeList.Count <= num)
            {
                ToyPolishNode node = isMaterial ? Instantiate(materialNodeBase) : Instantiate(baseNodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            if (isMaterial)
            {
                nodeList[num].InitializeSelectMaterial(mstBuilding, list[i], baseMstBuilding);
                nodeList[num].SetSelect(false);
                nodeList[num].SetFilter(false);
            }
            else
            {
                nodeList[num].InitializeSelectBase(mstBuilding, list[i], false);
            }
            nodeList[num].gameObject.SetActive(true);
            num++;
        }
        for (int i = num, iMax = nodeList.Count; i < iMax; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
    }
}
