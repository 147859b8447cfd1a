using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A book made of the TPageView sheets under it, in child order: the sheets before the open index
/// are turned to the left, the rest lie on the right. The top sheet of each stack is drawn over the
/// others.
/// </summary>
public class TPageOrganizer : MonoBehaviour
{
	private int openIndex;

	private List<TPageView> GetPages()
	{
		List<TPageView> pages = new List<TPageView>();
		foreach (Transform child in this.transform)
		{
			TPageView page = child.GetComponent<TPageView>();
			if (page != null)
			{
				pages.Add(page);
			}
		}
		return pages;
	}

	/// <summary>
	/// Index of the sheet whose front shows on the right.
	/// </summary>
	public int GetTopFrontPageIndex()
	{
		return this.openIndex;
	}

	/// <summary>
	/// Opens the book at the sheet of the index: the ones before it are turned.
	/// </summary>
	public void OpenPage(int index)
	{
		List<TPageView> pages = this.GetPages();
		this.openIndex = Mathf.Clamp(index, 0, pages.Count);
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].gameObject.SetActive(true);
			pages[i].SetTurned(i < this.openIndex);
		}
		this.ResetPageDepth();
	}

	/// <summary>
	/// Turns the top sheet on the right over to the left, if it may turn.
	/// </summary>
	public void TurnNextPage()
	{
		List<TPageView> pages = this.GetPages();
		if (this.openIndex < pages.Count && pages[this.openIndex].CanTurn)
		{
			this.OpenPage(this.openIndex + 1);
		}
	}

	public void TurnPrevPage()
	{
		List<TPageView> pages = this.GetPages();
		if (this.openIndex > 0 && pages[this.openIndex - 1].CanTurn)
		{
			this.OpenPage(this.openIndex - 1);
		}
	}

	/// <summary>
	/// Draws the last turned sheet on top of the left stack and the first unturned one on top of
	/// the right stack.
	/// </summary>
	public void ResetPageDepth()
	{
		List<TPageView> pages = this.GetPages();
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].SetDepth(i < this.openIndex ? i + 1 : pages.Count - i);
		}
	}

	/// <summary>
	/// Forgets the open page; the book opens at its cover next.
	/// </summary>
	public void Clear()
	{
		this.openIndex = 0;
	}
}
