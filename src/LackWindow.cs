using UnityEngine;

/// <summary>
/// 不足ウインドウ.
/// Checks a price against what the player holds and, when something is short,
/// opens to tell which currency.
/// </summary>
public class LackWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;
    /// <summary>
    /// One object per BuyManager.CurrencyType, in its order; only the short currency's shows.
    /// </summary>
    [SerializeField]
    private GameObject[] currencyObjects;

    /// <summary>
    /// Prices in BuyManager.CurrencyType order. True when one is more than the player holds: the
    /// window is then open for the first such currency.
    /// </summary>
    public bool CheckCurrency(int coin, int diamond = 0, int padPoint = 0, int star = 0)
    {
        int[] prices = { coin, diamond, padPoint, star };
        for (int i = 0, iMax = prices.Length; i < iMax; i++)
        {
            if (!BuyManager.CheckCurrency((BuyManager.CurrencyType)i, prices[i]))
            {
                CheckCurrency((BuyManager.CurrencyType)i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Price items (category and volume to pay). True when the player holds less of one, as above.
    /// </summary>
    public bool CheckCurrency(BuyManager.Item[] items)
    {
        for (int i = 0, iMax = items.Length; i < iMax; i++)
        {
            if (BuyManager.GetPossesionNum(items[i]) < items[i].itemVolume)
            {
                CheckCurrency(GetCurrencyType(items[i].itemCategory));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens for a currency the caller already found short.
    /// </summary>
    public void CheckCurrency(BuyManager.CurrencyType currencyType)
    {
        for (int i = 0, iMax = currencyObjects.Length; i < iMax; i++)
        {
            currencyObjects[i].SetActive(i == (int)currencyType);
        }
        window.openFlag = true;
    }

    public void Close()
    {
        window.openFlag = false;
    }

    /// <summary>
    /// Gacha tickets and other items count as Ticket.
    /// </summary>
    private static BuyManager.CurrencyType GetCurrencyType(BuyManager.Category category)
    {
        switch (category)
        {
            case BuyManager.Category.Coin:
                return BuyManager.CurrencyType.Coin;
            case BuyManager.Category.Diamond:
                return BuyManager.CurrencyType.Diamond;
            case BuyManager.Category.PadPoint:
                return BuyManager.CurrencyType.PadPoint;
            case BuyManager.Category.StageStar:
                return BuyManager.CurrencyType.StageStar;
        }
        return BuyManager.CurrencyType.Ticket;
    }
}
