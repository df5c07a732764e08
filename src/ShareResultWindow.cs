using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Theme-bonus amounts for one contest, read by ContestStageNode: cat1 and cat2 add to a cat whose
/// first or second element matches, toy to a building matching the first bonus element.
/// </summary>
public class ElementBonus
{
	public int category;
    public int cat1;
	public int cat2;
	public int toy;
    public int wall;    //壁紙
	public int floor;   //床

    public ElementBonus(int category, int cat1, int cat2, int toy, int wall, int floor)
	{
		this.category = category;
        this.cat1 = cat1;
        this.cat2 = cat2;
        this.toy = toy;
        this.wall = wall;
        this.floor = floor;
	}
}

public class ShareResultWindow : MonoBehaviour 
{
	/// <summary>
	/// Set in Start, so static calls made before Start are silently dropped; if two instances
	/// exist, the last one started wins.
	/// </summary>
	private static ShareResultWindow instance = null;

	/// <summary>
	/// The share's category in the share history (MainManager.SendShareHst), numbered as the share
	/// texts s1_ to s7_ are: the profile's are s5_, the contest photo's s7_.
	/// </summary>
	public enum ResultType
	{
		Profile = 5,
		Contest = 7,
	}

	/// <summary>
	/// The outcome sent with a share to the share history (MainManager.SendShareHst).
	/// </summary>
	public enum Result
	{
		Success = 1,
	}

    [SerializeField]
    private Window sharingWindow;    //共有中ウィンドウ
    [SerializeField]
	private Window resultWindow;	//結果ウィンドウ
    [SerializeField]
    private Text text;  //表示文章
    /// <summary>
    /// Held until the result window finishes closing, then run once and cleared; a second Success
    /// or Failed before close replaces it.
    /// </summary>
    private System.Action closeAction;  //共有・失敗解除後処理

	private void Start()
	{
		instance = this;

		// Callback fires on close completion, not on open, so the caller's action runs after the
		// player dismisses the message.
		resultWindow.closeCompleteEvent.AddListener(() =>
        {
            CloseComplete();
        });
	}

    public static void StartShare()
	{
		if(instance != null)
		{
			instance._StartShare();
		}
	}

	private void _StartShare()
    {
        sharingWindow.openFlag = true;
    }

	public static void Success(System.Action closeAction = null)
	{
		if(instance != null)
		{
			instance._Success(closeAction);
		}
	}

    private void _Success(System.Action closeAction = null)
	{
		this.closeAction = closeAction;
        text.text = Localization.GetText("t355");
		// Result window opens before the sharing window is told to close, so one of the two is
		// always requested open.
		resultWindow.openFlag = true;
        sharingWindow.openFlag = false;	//共有中ウィンドウが閉じる
	}

	public static void Failed(System.Action closeAction = null)
	{
		if(instance != null)
		{
			instance._Failed(closeAction);
		}
	}

    private void _Failed(System.Action closeAction = null)
	{
        this.closeAction = closeAction;
        text.text = Localization.GetText("t356");
		resultWindow.openFlag = true;
        sharingWindow.openFlag = false;		//共有中ウィンドウが閉じる
	}

    private void CloseComplete()
    {
        if(closeAction != null)
        {
            closeAction();
            closeAction = null;
        }
    }
}
