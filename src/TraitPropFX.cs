using UnityEngine;

/// <summary>
/// The base of a prop's effect (a prop that plays clips while characters use it). It runs its
/// steps on its TraitCoroutineQ and is kept by PropFXManager from when it is set up until it goes,
/// so placing objects can hold every effect still. OnLoadPool runs once when the prop is made,
/// OnEnablePool each time it shows.
/// </summary>
[RequireComponent(typeof(TraitCoroutineQ))]
public class TraitPropFX : MonoBehaviour
{
	public bool IsPlaying { get; private set; }

	void Awake()
	{
		OnLoadPool();
	}

	void OnEnable()
	{
		ManagerBase<PropFXManager>.Instance.Add(this);
		OnEnablePool();
	}

	void OnDisable()
	{
		ManagerBase<PropFXManager>.Instance.Remove(this);
	}

	protected virtual void OnLoadPool()
	{
	}

	protected virtual void OnEnablePool()
	{
	}

	public virtual void Play()
	{
		IsPlaying = true;
	}

	public virtual void Stop()
	{
		IsPlaying = false;
	}
}
