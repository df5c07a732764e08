using UnityEngine;
using JALNEDOR;

/// <summary>
/// Loads the general master list from the server and hands each row to the settings that wait for it.
/// Each row's meaning depends on its id.
/// </summary>
public static class GeneralController
{
    //汎用マスタのID
    private const int MarketInductionId = 1;
    private const int ExitDialogId = 2;
    private const int TwitterId = 3;
    private const int FeedBackId = 4;
    private const int RateDialogId = 5;

    /// <summary>
    /// -1 turns the rate prompt off; otherwise the number of rate checks before it may show.
    /// </summary>
    public static int RateDialogShowCount = -1;

    /// <summary>
    /// 0 shows the rate prompt without a clear.
    /// </summary>
    public static int RateDialogShowWin = 1;

    /// <summary>
    /// 汎用マスタリストを取得して各設定に渡す
    /// </summary>
    public static void Load()
    {
        new General().GetGeneralList(Set, () => Debug.LogError("GeneralController.Load : Failure"));
    }

    static void Set(GeneralJson json)
    {
        if (json.generalList == null)
        {
            return;
        }
        foreach (GeneralDto dto in json.generalList)
        {
            switch (dto.id)
            {
                case MarketInductionId:
                    MarketInduction.DataSet(dto.string1, dto.string2, dto.string3, dto.string4, dto.string5, dto.int1, dto.int2, dto.int3);
                    break;
                case ExitDialogId:
                    ExitDialog.ServerUrlButtonUse2 = dto.int1;
                    ExitDialog.ServerButtonTitleString2 = dto.string1;
                    ExitDialog.ServerButtonTitleStringEN2 = dto.string2;
                    ExitDialog.ServerButtonUrlString2 = dto.string3;
                    break;
                case TwitterId:
                    TitleManager.TwitterURLJp = dto.string1;
                    TitleManager.TwitterURLEn = dto.string2;
                    break;
                case FeedBackId:
                    FeedBackManager.MailAddress = dto.string1;
                    break;
                case RateDialogId:
                    RateDialogShowCount = dto.int1;
                    RateDialogShowWin = dto.int2;
                    SecondRateDialog.secondRateMeesageString = dto.string1;
                    SecondRateDialog.secondRateButtonYString = dto.string2;
                    SecondRateDialog.secondRateButtonNoString = dto.string3;
                    break;
            }
        }
        PlayerPrefs.Save();
    }
}
