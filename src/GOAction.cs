using UnityEngine;

/// <summary>
/// A callback bound to a GameObject's life, for replies that may come after the screen that
/// asked is gone: Do runs the OnLive handler while the object lives and the OnDead handler once
/// it is destroyed, then the OnAlways handler in either case. Made without an object, it counts
/// as live.
/// </summary>
public class GOAction
{
	private GameObject host;
	private bool bound;
	private Core.Action onLive;
	private Core.Action onDead;
	private Core.Action onAlways;

	public static GOAction New()
	{
		return new GOAction();
	}

	public static GOAction New(GameObject host)
	{
		return new GOAction { host = host, bound = true };
	}

	public GOAction OnLive(Core.Action action)
	{
		onLive = action;
		return this;
	}

	public GOAction OnDead(Core.Action action)
	{
		onDead = action;
		return this;
	}

	public GOAction OnAlways(Core.Action action)
	{
		onAlways = action;
		return this;
	}

	public void Do()
	{
		Core.Action action = bound == false || host != null ? onLive : onDead;
		if (action != null)
		{
			action();
		}
		if (onAlways != null)
		{
			onAlways();
		}
	}
}

/// <summary>
/// GOAction whose handlers take the result.
/// </summary>
public class GOAction<T>
{
	private GameObject host;
	private bool bound;
	private Core.Action<T> onLive;
	private Core.Action<T> onDead;
	private Core.Action<T> onAlways;

	public static GOAction<T> New()
	{
		return new GOAction<T>();
	}

	public static GOAction<T> New(GameObject host)
	{
		return new GOAction<T> { host = host, bound = true };
	}

	/// <summary>
	/// The object the callback is bound to, or null.
	/// </summary>
	public GameObject Host
	{
		get { return host; }
	}

	public GOAction<T> OnLive(Core.Action<T> action)
	{
		onLive = action;
		return this;
	}

	public GOAction<T> OnDead(Core.Action<T> action)
	{
		onDead = action;
		return this;
	}

	public GOAction<T> OnAlways(Core.Action<T> action)
	{
		onAlways = action;
		return this;
	}

	public void Do(T arg)
	{
		Core.Action<T> action = bound == false || host != null ? onLive : onDead;
		if (action != null)
		{
			action(arg);
		}
		if (onAlways != null)
		{
			onAlways(arg);
		}
	}
}

/// <summary>
/// GOAction whose handlers take two results.
/// </summary>
public class GOAction<T1, T2>
{
	private GameObject host;
	private bool bound;
	private Core.Action<T1, T2> onLive;
	private Core.Action<T1, T2> onDead;
	private Core.Action<T1, T2> onAlways;

	public static GOAction<T1, T2> New()
	{
		return new GOAction<T1, T2>();
	}

	public static GOAction<T1, T2> New(GameObject host)
	{
		return new GOAction<T1, T2> { host = host, bound = true };
	}

	public GOAction<T1, T2> OnLive(Core.Action<T1, T2> action)
	{
		onLive = action;
		return this;
	}

	public GOAction<T1, T2> OnDead(Core.Action<T1, T2> action)
	{
		onDead = action;
		return this;
	}

	public GOAction<T1, T2> OnAlways(Core.Action<T1, T2> action)
	{
		onAlways = action;
		return this;
	}

	public void Do(T1 arg1, T2 arg2)
	{
		Core.Action<T1, T2> action = bound == false || host != null ? onLive : onDead;
		if (action != null)
		{
			action(arg1, arg2);
		}
		if (onAlways != null)
		{
			onAlways(arg1, arg2);
		}
	}
}
