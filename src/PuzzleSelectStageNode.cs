using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage icon on the stage map: its number, the best stars, and a lock past the last
/// released stage.
/// </summary>
public class PuzzleSelectStageNode : MonoBehaviour
{
	public int stageNo;

	[SerializeField]
	private Image frameImage;
	[SerializeField]
	private Text stageText;
	[SerializeField]
	private GameObject[] starObjects;
	[SerializeField]
	private GameObject lockObject;
	[SerializeField]
	private Button button;

	private System.Action<int> onClick;

	/// <summary>
	/// starList holds the best stars per stage from stage 1 and is as long as the furthest stage
	/// played, so later stages show none. On the normal map the frame changes per span, as the
	/// jump node of that span shows it.
	/// </summary>
	public void Initialize(int stageNo, int releaseLastStage, int stageDispSpan, List<int> starList, bool isNormal, System.Action<int> onClick)
	{
		this.stageNo = stageNo;
		this.onClick = onClick;

		stageText.text = stageNo.ToString();
		if (isNormal)
		{
			frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("stageicon_" + ((stageNo - 1) / stageDispSpan % 8 + 1));
		}

		int star = stageNo <= starList.Count ? starList[stageNo - 1] : 0;
		for (int i = 0, imax = starObjects.Length; i < imax; i++)
		{
			starObjects[i].SetActive(i < star);
		}

		bool isLock = stageNo > releaseLastStage;
		lockObject.SetActive(isLock);
		button.interactable = !isLock;
	}

	public void Click()
	{
		if (!button.interactable)
		{
			return;
		}
		onClick(stageNo);
	}
}
