/*
 * Forwards the town scene's Unity lifecycle callbacks to the static GameManager, which runs the
 * scene's behaviour.
 */
using UnityEngine;
using Core;

public class TownSceneMain : MonoBehaviour
{
	/// <summary>
	/// The world scene is set up before GameManager.Awake receives this component.
	/// </summary>
	void Awake()
	{
		GameManager.InitWorldScene();
		GameManager.Awake (this);
	}

	void Start ()
	{
		GameManager.Start ();

		// 씬 전환 로딩
		SceneHelper.GetSceneTransition();
	}
	void Update ()
	{
		GameManager.Update ();
	}

	void OnApplicationFocus(bool focus)
	{
		GameManager.OnApplicationFocus(focus);
	}
	void OnApplicationPause(bool pause)
	{
		GameManager.OnApplicationPause(pause);
	}
	void OnApplicationQuit()
	{
		GameManager.OnApplicationQuit ();
	}
}
