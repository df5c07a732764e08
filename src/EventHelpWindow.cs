/*
 * Shows a paged help dialog. Open returns to the first page before setting window.openFlag, and
 * ClickPrev and ClickNext move one page within bounds. Every page change goes through
 * UpdateDetail, which shows only the current help object, recolors one indicator icon per page and
 * hides the arrow at either end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントヘルプウィンドウ
/// </summary>
public class EventHelpWindow : MonoBehaviour
{
	[SerializeField]
	private Window		window			= null;
	[SerializeField]
	private Image		pageIconBase	= null;
	[SerializeField]
	private GameObject	prevButton		= null;
	[SerializeField]
	private GameObject	nextButton		= null;
	[SerializeField]
	private GameObject[]	helpObjects	= null;

	private int						currentPage	= 0;
	/// <summary>
	/// Indicator icons cloned from pageIconBase. The pool only grows, and surplus icons are hidden
	/// rather than destroyed.
	/// </summary>
	private List<Image>				pageIconList = new List<Image>();
	[SerializeField]
	private Color					selectColor	 = Color.white;
	[SerializeField]
	private Color					otherColor	 = Color.white;

	public void Open()
	{
		currentPage = 0;
		UpdateDetail();
		window.openFlag = true;
	}

	public void ClickPrev()
	{
		if(currentPage <= 0)
		{
			return;
		}

		--currentPage;
		UpdateDetail();
	}

	public void ClickNext()
	{
		if(currentPage >= helpObjects.Length - 1)
		{
			return;
		}

		++currentPage;
		UpdateDetail();
	}

	private void UpdateDetail()
	{
		pageIconBase.gameObject.SetActive(true);

		for(int i = 0, length = helpObjects.Length; i < length; ++i)
		{
			if(pageIconList.Count <= i)
			{
				Image icon = Instantiate(pageIconBase);
				icon.transform.SetParent(pageIconBase.transform.parent, false);
				pageIconList.Add(icon);
			}

			pageIconList[i].color = (i == currentPage ? selectColor : otherColor);
			pageIconList[i].gameObject.SetActive(true);
		}

		for(int i = helpObjects.Length, length = pageIconList.Count; i < length; ++i)
		{
			pageIconList[i].gameObject.SetActive(false);
		}

		pageIconBase.gameObject.SetActive(false);

		nextButton.transform.parent.SetAsLastSibling();

		// Matches the guards in ClickPrev and ClickNext, so with a single page both arrows stay
		// hidden.
		prevButton.SetActive(currentPage > 0);
		nextButton.SetActive(currentPage < helpObjects.Length - 1);

		for(int i = 0, length = helpObjects.Length; i < length; ++i)
		{
			helpObjects[i].SetActive(currentPage == i);
		}
	}
}
