using UnityEngine;

/// <summary>
/// A settings asset of which the game uses one: Instance is the asset named after the type in a
/// Resources folder, or, when there is none, a fresh one with the defaults its class sets.
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load<T>(typeof(T).Name) ?? new T();
			}
			return instance;
		}
	}
}
