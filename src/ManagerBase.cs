/// <summary>
/// The common face of the game's managers, through which GameManager calls them: Awake and Start
/// when a scene main starts, UnloadTown when the town scene leaves, UnloadGame when the game goes
/// back to the front end. The hooks do nothing unless a manager overrides them.
/// </summary>
public abstract class ManagerBase
{
	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void UnloadTown()
	{
	}

	public virtual void UnloadGame()
	{
	}
}

/// <summary>
/// The singleton base: ManagerBase&lt;X&gt;.Instance makes the one X on first use.
/// </summary>
public abstract class ManagerBase<T> : ManagerBase where T : ManagerBase<T>, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}
