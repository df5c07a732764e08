using System;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

/// <summary>
/// セールウインドウ.
/// The sale on offer, the last of the House's auto-open windows: it opens by
/// itself once for each new sale. Sets (several items) and single items are bought with their
/// listed prices, each at most buy_limit times (0: no limit).
/// </summary>
public class SaleWindow : AutoOpenWindow
{
    /// <summary>
    /// One offer of the sale. item and price are comma-separated BuyManager.Item / Price strings.
    /// </summary>
    [Serializable]
    public class MstSaleDataDto
    {
        public int id;
        public string name;
        public string item;
        public string price;
        public int discount;
        public int buy_limit;
        public int buy_count;

        private List<BuyManager.Item> _itemData;
        private List<BuyManager.Price> _priceData;

        public List<BuyManager.Item> itemData
        {
            get
            {
                if (_itemData == null)
                {
                    _itemData = BuyManager.Item.CreateList(item);
                }
                return _itemData;
            }
        }

        public List<BuyManager.Price> priceData
        {
            get
            {
                if (_priceData == null)
                {
                    _priceData = BuyManager.Price.CreateList(price);
                }
                return _priceData;
            }
        }
    }

    /// <summary>
    /// sale_id 0: no sale is held.
    /// </summary>
    public class SaleJson : JsonBase
    {
        public int sale_id;
        public List<MstSaleDataDto> saleDataList;
    }

    [SerializeField]
    private Window window;
    [SerializeField]
    private SaleSetNode setNodeBase;
    [SerializeField]
    private SaleSingleNode singleNodeBase;
    [SerializeField]
    private Window confirmWindow;
    /// <summary>
    /// Told when the player has too little of a price's currency.
    /// </summary>
    [SerializeField]
    private Window lackWindow;
    [SerializeField]
    private GetWindow getWindow;

    private SaleJson json;
    private MstSaleDataDto selectData;
    private bool isConnect;
    private List<SaleSetNode> setNodeList = new List<SaleSetNode>();
    private List<SaleSingleNode> singleNodeList = new List<SaleSingleNode>();

    public override void Initialize()
    {
        new JsonController<SaleJson>(Url.Sale("GetSale"), (json) =>
        {
            this.json = json;
            // Only a sale not shown before opens by itself.
            isLoadSuccess = json.sale_id != 0 && json.sale_id != SaveData.Instance.lastSaleId;
            isReady = true;
        }, () =>
        {
            isLoadSuccess = false;
            isReady = true;
        }, Post.GenerateId, MainManager.User.GenerateId, Post.OS, 0, Post.OpenCount, SaveData.Instance.openSaleCount);
    }

    protected override void OpenWindow()
    {
        SaveData.Instance.lastSaleId = json.sale_id;
        SaveData.Instance.openSaleCount++;

        CreateNode();
        window.closeCompleteEvent.RemoveAllListeners();
        window.closeCompleteEvent.AddListener(Next);
        window.openFlag = true;
    }

    /// <summary>
    /// A set node for each offer of several items, numbered among the sets, and a single node for
    /// each offer of one item. The node lists are reused and extra nodes hidden.
    /// </summary>
    private void CreateNode()
    {
        List<MstSaleDataDto> setList = new List<MstSaleDataDto>();
        List<MstSaleDataDto> singleList = new List<MstSaleDataDto>();
        for (int i = 0, iMax = json.saleDataList.Count; i < iMax; i++)
        {
            if (json.saleDataList[i].itemData.Count > 1)
            {
                setList.Add(json.saleDataList[i]);
            }
            else
            {
                singleList.Add(json.saleDataList[i]);
            }
        }

        setNodeBase.gameObject.SetActive(true);
        for (int i = 0, iMax = setList.Count; i < iMax; i++)
        {
            if (setNodeList.Count <= i)
            {
                SaleSetNode node = Instantiate(setNodeBase);
                node.transform.SetParent(setNodeBase.transform.parent, false);
                setNodeList.Add(node);
            }
            setNodeList[i].Initialize(setList[i], i + 1, setList.Count);
            setNodeList[i].gameObject.SetActive(true);
        }
        for (int i = setList.Count, iMax = setNodeList.Count; i < iMax; i++)
        {
            setNodeList[i].gameObject.SetActive(false);
        }
        setNodeBase.gameObject.SetActive(false);

        singleNodeBase.gameObject.SetActive(true);
        for (int i = 0, iMax = singleList.Count; i < iMax; i++)
        {
            if (singleNodeList.Count <= i)
            {
                SaleSingleNode node = Instantiate(singleNodeBase);
                node.transform.SetParent(singleNodeBase.transform.parent, false);
                singleNodeList.Add(node);
            }
            singleNodeList[i].Initialize(singleList[i]);
            singleNodeList[i].gameObject.SetActive(true);
        }
        for (int i = singleList.Count, iMax = singleNodeList.Count; i < iMax; i++)
        {
            singleNodeList[i].gameObject.SetActive(false);
        }
        singleNodeBase.gameObject.SetActive(false);
    }

    public void ClickSetNode(MstSaleDataDto mstSaleDataDto)
    {
        Select(mstSaleDataDto);
    }

    public void ClickSingleNode(MstSaleDataDto mstSaleDataDto)
    {
        Select(mstSaleDataDto);
    }

    /// <summary>
    /// Marks the chosen offer and asks to confirm the purchase.
    /// </summary>
    private void Select(MstSaleDataDto mstSaleDataDto)
    {
        selectData = mstSaleDataDto;
        SetSelect();
        confirmWindow.openFlag = true;
    }

    private void SetSelect()
    {
        for (int i = 0, iMax = setNodeList.Count; i < iMax; i++)
        {
            setNodeList[i].SetSelect(setNodeList[i].mstSaleDataDto == selectData);
        }
        for (int i = 0, iMax = singleNodeList.Count; i < iMax; i++)
        {
            singleNodeList[i].SetSelect(singleNodeList[i].mstSaleDataDto == selectData);
        }
    }

    public void CloseConfirm()
    {
        confirmWindow.openFlag = false;
        selectData = null;
        SetSelect();
    }

    /// <summary>
    /// Every price must be affordable. The server counts the purchase against the buy limit; the
    /// prices are paid and the items given only once it has agreed.
    /// </summary>
    public void ClickBuy()
    {
        if (isConnect || selectData == null)
        {
            return;
        }
        List<BuyManager.Price> priceData = selectData.priceData;
        for (int i = 0, iMax = priceData.Count; i < iMax; i++)
        {
            if (!BuyManager.CheckCurrency(priceData[i].currencyType, priceData[i].price))
            {
                lackWindow.openFlag = true;
                return;
            }
        }

        isConnect = true;
        new JsonController<JsonBase>(Url.Sale("BuySale"), (result) => SuccessBuySale(), () =>
        {
            isConnect = false;
            LoadingWindow.OpenError();
        }, Post.GenerateId, MainManager.User.GenerateId, Post.SaleId, json.sale_id, Post.Id, selectData.id);
    }

    private void SuccessBuySale()
    {
        isConnect = false;

        List<BuyManager.Price> priceData = selectData.priceData;
        for (int i = 0, iMax = priceData.Count; i < iMax; i++)
        {
            BuyManager.Payment(priceData[i].currencyType, priceData[i].price);
        }
        List<BuyManager.Item> itemData = selectData.itemData;
        for (int i = 0, iMax = itemData.Count; i < iMax; i++)
        {
            BuyManager.AddItem(itemData[i]);
        }
        selectData.buy_count++;
        SoundManager.PlaySe("UseDiamond");

        confirmWindow.openFlag = false;
        selectData = null;
        // Redrawn for the new buy count and possessions, which may lock offers.
        CreateNode();
        getWindow.Open(itemData.ToArray());
    }

    public void Close()
    {
        window.openFlag = false;
    }
}
