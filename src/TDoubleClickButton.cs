using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for a second tap before a button spends something: the first tap only shows the
/// "Confirm" child of the button (when it has one) and waits; a second tap within WaitSeconds runs
/// the button's own click handlers. It takes the handlers of the UIButton or UIEventTrigger on its
/// object while it is enabled and gives them back when it is disabled, so a disabled one lets a
/// single tap through. Only one button waits at a time (current).
/// </summary>
public class TDoubleClickButton : MonoBehaviour
{
	private const float WaitSeconds = 3f;

	public static TDoubleClickButton current;

	private readonly List<EventDelegate> savedHandlers = new List<EventDelegate>();
	private EventDelegate ownHandler;
	private float waitUntil;

	private List<EventDelegate> ClickList
	{
		get
		{
			UIButton button = this.GetComponent<UIButton>();
			if (button != null)
			{
				return button.onClick;
			}
			UIEventTrigger trigger = this.GetComponent<UIEventTrigger>();
			return trigger != null ? trigger.onClick : null;
		}
	}

	private void OnEnable()
	{
		this.TakeHandlers();
	}

	private void OnDisable()
	{
		this.Hide();
		this.GiveBackHandlers();
	}

	private void Update()
	{
		if (current == this && RealTime.time > this.waitUntil)
		{
			this.Hide();
		}
	}

	/// <summary>
	/// The button's handlers were set anew: the double-click button takes them again.
	/// </summary>
	public static void CheckUpdate(GameObject go)
	{
		TDoubleClickButton button = go.GetComponent<TDoubleClickButton>();
		if (button != null && button.enabled)
		{
			button.TakeHandlers();
		}
	}

	/// <summary>
	/// Stops the wait of the object's double-click button and lets a single tap through.
	/// </summary>
	public static void ForceDisable(GameObject go)
	{
		TDoubleClickButton button = go.GetComponent<TDoubleClickButton>();
		if (button != null)
		{
			button.Hide();
			button.GiveBackHandlers();
		}
	}

	/// <summary>
	/// Stops waiting for the second tap.
	/// </summary>
	public void Hide()
	{
		if (current == this)
		{
			current = null;
		}
		this.SetConfirmShown(false);
	}

	private void TakeHandlers()
	{
		List<EventDelegate> list = this.ClickList;
		if (list == null)
		{
			return;
		}
		if (this.ownHandler == null)
		{
			this.ownHandler = new EventDelegate(this.OnFirstClick);
		}
		if (list.Count == 1 && list[0] == this.ownHandler)
		{
			return;
		}
		this.savedHandlers.Clear();
		this.savedHandlers.AddRange(list.FindAll(handler => handler != this.ownHandler));
		EventDelegate.Set(list, this.ownHandler);
	}

	private void GiveBackHandlers()
	{
		List<EventDelegate> list = this.ClickList;
		if (list == null || !list.Contains(this.ownHandler))
		{
			return;
		}
		list.Clear();
		list.AddRange(this.savedHandlers);
	}

	private void OnFirstClick()
	{
		if (current == this)
		{
			this.Hide();
			EventDelegate.Execute(this.savedHandlers);
			return;
		}
		if (current != null)
		{
			current.Hide();
		}
		current = this;
		this.waitUntil = RealTime.time + WaitSeconds;
		this.SetConfirmShown(true);
	}

	private void SetConfirmShown(bool shown)
	{
		Transform confirm = this.transform.Find("Confirm");
		if (confirm != null)
		{
			confirm.gameObject.SetActive(shown);
		}
	}
}
