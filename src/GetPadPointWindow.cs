/*
 * Once Start has stored the scene instance, Open adds pad points to the save data, shows the
 * amount with localized text and opens the window. Calls made before that do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetPadPointWindow : MonoBehaviour
{
	private static GetPadPointWindow instance = null;

    [SerializeField]
	private Window window;
    [SerializeField]
    private Text text;


	void Start()
	{
		instance = this;
	}

    public static void Open(int padPoint)
	{
		if(instance != null)
		{
            instance._Open( padPoint);
		}
	}

	private void _Open(int padPoint)
	{
		SaveData.Instance.padPoint += padPoint;
        text.text = padPoint.ToString() + Localization.GetText("t63");
		window.openFlag = true;
	}
}
