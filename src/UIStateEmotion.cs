using System.Collections;
using UnityEngine;

/// <summary>
/// The player shows an emotion: the camera comes close and the emotion's job plays; the town mode
/// comes back when it ends. The world takes no touch meanwhile.
/// </summary>
public class UIStateEmotion : UIStateBase
{
	private readonly IEnumerator emotionJob;

	public UIStateEmotion(IEnumerator emotionJob)
		: base(UIState.Emotion)
	{
		this.emotionJob = emotionJob;
	}

	public override bool HasCameraStateControl()
	{
		return true;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		GameManager.Scene.CameraController.ApplyPreset(E_CAMERA_STATE.Emotion);
		GameManager.SceneMain.StartCoroutine(this.Play());
	}

	private IEnumerator Play()
	{
		yield return this.emotionJob;
		if (ManagerBase<UIManager>.Instance.GetUIStateBase() == this)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}
}
