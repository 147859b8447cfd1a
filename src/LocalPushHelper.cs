using System;
using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// The notifications shown while the app is away. There is no device to show them here: SetAllPush
/// works out what to tell the player and when, SendLocalPush hands that to the device, which keeps
/// each push and logs it, and CancelAllLocalPush takes back all that the device holds.
/// </summary>
public class LocalPushHelper
{
	private class LocalNotification
	{
		public string name;
		public DateTime fireAt;
		public string message;
	}

	// The local push kinds and the setting (a LocalPush record of that name) that switches each off.
	private const string FactoryPush = "Factory";

	private readonly List<LocalNotification> pending = new List<LocalNotification>();
	private readonly List<LocalNotification> scheduled = new List<LocalNotification>();

	/// <summary>
	/// The pushes of the player's town as it is now: each factory still making products tells when
	/// its last product is done.
	/// </summary>
	public void SetAllPush()
	{
		pending.Clear();
		if (!IsOn(FactoryPush))
		{
			return;
		}

		DataManager data = ManagerBase<DataManager>.Instance;
		DateTime serverNow = ManagerBase<NetworkManager>.Instance.Now;
		foreach (long factoryID in data.GetFactoryList().Keys)
		{
			FactoryProductData products = data.GetFactoryProduct(factoryID);
			if (products == null)
			{
				continue;
			}
			DateTime last = DateTime.MinValue;
			foreach (FactoryProduct product in products.Products)
			{
				if (product.FinishAt > last)
				{
					last = product.FinishAt;
				}
			}
			if (last > serverNow)
			{
				pending.Add(new LocalNotification
				{
					name = FactoryPush + "_" + factoryID,
					fireAt = DateTime.Now + (last - serverNow),
					message = StringUtil.GetAppUIString("LocalPush_" + FactoryPush),
				});
			}
		}
	}

	/// <summary>
	/// Hands the pushes worked out last to the device, when the player allows pushes at all.
	/// </summary>
	public void SendLocalPush()
	{
		if (CylarixHubPlugin.IsPushOnOff())
		{
			foreach (LocalNotification push in pending)
			{
				Schedule(push);
			}
		}
		pending.Clear();
	}

	/// <summary>
	/// Like SendLocalPush, but the pushes take the place of all that the device holds.
	/// </summary>
	public void SendLocalPushEx()
	{
		CancelAllLocalPush();
		SendLocalPush();
	}

	public void CancelAllLocalPush()
	{
		if (scheduled.Count > 0)
		{
			Debug.Log(string.Format("[LocalPush] {0} cancelled", scheduled.Count));
		}
		scheduled.Clear();
	}

	/// <summary>
	/// A push of the same name that the device holds already is replaced.
	/// </summary>
	private void Schedule(LocalNotification push)
	{
		scheduled.RemoveAll(p => p.name == push.name);
		scheduled.Add(push);
		Debug.Log(string.Format("[LocalPush] {0} at {1:yyyy-MM-dd HH:mm:ss}: {2}", push.name, push.fireAt, push.message));
	}

	/// <summary>
	/// A kind is on unless a LocalPush record of its name was switched off in the settings.
	/// </summary>
	private static bool IsOn(string kind)
	{
		if (BlueprintStorage.Instance.IsLoaded())
		{
			foreach (var record in BlueprintStorage.Instance.Tables.LocalPush.Records.Values)
			{
				if (record.Name == kind)
				{
					return ManagerBase<DataManager>.Instance.GetLocal().GetData(record.Name, true);
				}
			}
		}
		return true;
	}
}
