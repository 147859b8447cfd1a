/*
 * Registers a DevConsole action with Lunar Console, bound to an empty handler.
 */
using UnityEngine;
using LunarConsolePlugin;

public class TLunarActions : MonoBehaviour
{	
	void Start()
	{
		LunarConsole.RegisterAction("DevConsole", ShowDevConsole);
	}
	
	public void ShowDevConsole()
	{
	}
}
