using UnityEngine;
using IgaworksUnityAOS;

public class Igaworks : MonoBehaviour
{
	public static bool initialized = false;

	// Use this for initialization
	public void Start ()
	{
#if UNITY_ANDROID
		if (!GameConfig.Build.IgaworksEnabled)
			return;

		if (initialized)
			return;

		IgaworksUnityPluginAOS.InitPlugin();			
		
		IgaworksUnityPluginAOS.Common.startApplication();
		IgaworksUnityPluginAOS.Common.startSession();	

		initialized = true;		
#endif
	}

	void OnApplicationPause(bool paused)
	{		
#if UNITY_ANDROID
		if (!initialized)
			return;

		if (paused)
		{			
			IgaworksUnityPluginAOS.Common.endSession();
		}		
		else
		{
			IgaworksUnityPluginAOS.Common.startSession();
		}
#endif
	}
}
