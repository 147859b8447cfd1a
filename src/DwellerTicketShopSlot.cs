/*
 * A reusable scroll-view cell whose data update does nothing with the given cell data.
 */
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class DwellerTicketShopSlot : UIReuseScrollViewCell
{
	private bool waitForTooltip = false;

	public override void UpdateData (IReuseCellData cellData)
	{
	}
}
