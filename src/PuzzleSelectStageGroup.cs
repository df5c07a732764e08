/*
 * Manages one block of stage nodes on the select map. Initialzie numbers and shows the nodes and
 * hides the ones it should not display. GetStageNode finds a node by its stage number. Update
 * shows or hides the front and rear decoration sets as the group's y moves out of the band between
 * their top and bottom markers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストアイコングループ
/// </summary>
public class PuzzleSelectStageGroup : MonoBehaviour
{
	[SerializeField]
	private PuzzleSelectStageNode[]	stageNodes		= null;

	private int						groupId;
	private bool					isUseRear;

	[SerializeField]
	private GameObject[]			frontObjects	= null;
	[SerializeField]
	private GameObject				frontTopObject	= null;
	[SerializeField]
	private GameObject				frontBottomObject	= null;

	[SerializeField]
	private GameObject[]			rearObjects		= null;
	[SerializeField]
	private GameObject				rearTopObject	= null;
	[SerializeField]
	private GameObject				rearBottomObject	= null;

	private bool					isFrontActive	= true;
	private bool					isRearActive	= true;

	private void Reset()
	{
		// Unity calls Reset in the editor when the component is added or reset; it collects every
		// child node, inactive ones included.
		stageNodes = gameObject.GetComponentsInChildren<PuzzleSelectStageNode>(true);
	}

	public void Initialzie(int groupId, bool isUseRear, int mstLastStage, int releaseLastStage, int stageGroupIcon, int stageDispSpan, List<int> starList, bool isNormal, System.Action<int> clickStageNodeAction)
	{
		this.groupId		= groupId;
		this.isUseRear	= isUseRear;

		Utility.SetActive(rearObjects, isUseRear);

		for(int i = 0, length = stageNodes.Length; i < length; ++i)
		{
			// && binds tighter than ||, so a node is hidden when there is no rear set and i >=
			// stageDispSpan, or when its zero-based stage number reaches mstLastStage. For
			// example, in group 3 with 10 per group, i = 4 is stage 25, hidden if the master has
			// 24 stages or fewer.
			if(!isUseRear && i >= stageDispSpan	||	mstLastStage <= i + (groupId - 1) * stageGroupIcon)
			{
				stageNodes[i].gameObject.SetActive(false);
			}
			else
			{
				stageNodes[i].gameObject.SetActive(true);
				// Stage number is i + (groupId - 1) * stageGroupIcon + 1, so group 3, i = 4 gives
				// 25.
				stageNodes[i].Initialize(i + (groupId - 1) * stageGroupIcon + 1, releaseLastStage, stageDispSpan, starList, isNormal, clickStageNodeAction);
			}
		}
	}

	public PuzzleSelectStageNode GetStageNode(int stageNo)
	{
		for(int i = 0, length = stageNodes.Length; i < length; ++i)
		{
			if(stageNodes[i].stageNo == stageNo)
			{
				return stageNodes[i];
			}
		}

		return null;
	}

	private void Update()
	{
		// 前にあるオブジェクト
		if(transform.position.y > frontTopObject.transform.position.y	||	transform.position.y < frontBottomObject.transform.position.y)
		{
			// The flags make Utility.SetActive run only when the state changes, not on every
			// frame.
			if(isFrontActive)
			{
				isFrontActive = false;
				Utility.SetActive(frontObjects, false);
			}
		}
		else if(transform.position.y <= frontTopObject.transform.position.y	&&	transform.position.y >= frontBottomObject.transform.position.y)
		{
			if(!isFrontActive)
			{
				isFrontActive = true;
				Utility.SetActive(frontObjects, true);
			}
		}

		if(!isUseRear)
		{
			return;
		}

		// 後にあるオブジェクト
		if(transform.position.y > rearTopObject.transform.position.y	||	transform.position.y < rearBottomObject.transform.position.y)
		{
			if(isRearActive)
			{
				isRearActive = false;
				Utility.SetActive(rearObjects, false);
			}
		}
		else if(transform.position.y <= rearTopObject.transform.position.y	&&	transform.position.y >= rearBottomObject.transform.position.y)
		{
			if(!isRearActive)
			{
				isRearActive = true;
				Utility.SetActive(rearObjects, true);
			}
		}
	}
}
