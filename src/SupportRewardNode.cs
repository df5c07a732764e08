/*
 * Shows a description and one reward node per item. It clones the template nodeBase under the same
 * parent as needed and reuses the clones on later calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SupportRewardNode : MonoBehaviour
{
	[SerializeField] Text desText = null;
	[SerializeField] GetNode nodeBase = null;

	List<GetNode> nodeList = new List<GetNode>();

	public void Initialize(string des, List<BuyManager.Item> rewards)
	{
		desText.text = des;

		if(rewards != null && rewards.Count > 0)
		{
			nodeBase.gameObject.SetActive(true);

			for(int i = 0, imax = rewards.Count; i < imax; i ++)
			{
				if(nodeList.Count <= i)
				{
					var node = Instantiate(nodeBase);
					node.transform.SetParent(nodeBase.transform.parent, false);
					nodeList.Add(node);
				}

				nodeList[i].Initialize(rewards[i], true, "+");
				nodeList[i].gameObject.SetActive(true);
			}

			// Clones beyond the current reward count are hidden rather than destroyed.
			for(int i = rewards.Count, imax = nodeList.Count; i < imax; i ++)
			{
				nodeList[i].gameObject.SetActive(false);
			}
		}

		// The template is always hidden afterwards; with null or empty rewards, existing clones
		// keep their previous visibility.
		nodeBase.gameObject.SetActive(false);
	}
}
