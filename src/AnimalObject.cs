using System.Collections;
using UnityEngine;

/// <summary>
/// A wild animal of an animal slot. Its model loads from the animal's table record; what it does
/// is a queue of AnimalStates, and with none queued it idles around its slot: it stands for a
/// while, then walks to a spot near where it started.
/// </summary>
[RequireComponent(typeof(TraitCoroutineQ))]
[RequireComponent(typeof(TraitTouchable))]
public class AnimalObject : FieldObject
{
	const float WanderRadius = 2f;
	const float MinIdleSeconds = 3f;
	const float MaxIdleSeconds = 8f;

	int bundleNumber;
	string modelName;
	float walkSpeed;
	float runSpeed;
	GameObject modelObject;
	GameObject levLock;
	int refID;
	Vector2 home;
	AnimalState current;

	public void SetResourceInfo(int bundleNumber, int refID, string resName, string boneName, double walkSpeed, double runSpeed, int slotID)
	{
		this.bundleNumber = bundleNumber;
		modelName = resName;
		this.walkSpeed = (float)walkSpeed;
		this.runSpeed = (float)runSpeed;
		this.refID = refID;
		GetComponent<Identity>().refID = refID;
	}

	void Start()
	{
		modelObject = ResourceHelper.CreateAnimal(bundleNumber, 0, modelName, transform);
		home = logicPos;
		UpdateLevelLock();
		EnqueueIdleState();
	}

	/// <summary>
	/// In the player's own town a lock shows over the animal while the resident's level is below
	/// the animal's level limit.
	/// </summary>
	public void OnLevelUp()
	{
		UpdateLevelLock();
	}

	void UpdateLevelLock()
	{
		DataManager data = ManagerBase<DataManager>.Instance;
		bool locked = data.IsInMyTown() && data.GetResident().Level < BlueprintStorage.Instance.Tables.Animal[refID].LevLimit;
		if (locked && levLock == null)
		{
			levLock = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_LockA01", transform);
			levLock.transform.localPosition = new Vector3(0f, 1f, 0f);
		}
		else if (!locked && levLock != null)
		{
			Destroy(levLock);
			levLock = null;
		}
	}

	public void OnFreeResource()
	{
		GetComponent<TraitCoroutineQ>().StopAll();
		if (modelObject != null)
		{
			Destroy(modelObject);
			modelObject = null;
		}
	}

	public Vector2 GetLogicPos()
	{
		return logicPos;
	}

	public E_ANIMAL_STATE GetCurrentState()
	{
		return current != null ? current.ID : E_ANIMAL_STATE.IDLE;
	}

	/// <summary>
	/// Queues the state; unless append, what the animal was doing and had queued is dropped.
	/// </summary>
	public void EnqueueChangeState(AnimalState state, bool append)
	{
		TraitCoroutineQ queue = GetComponent<TraitCoroutineQ>();
		if (!append)
		{
			queue.StopAll();
			current = null;
		}
		queue.Enqueue(RunState(state));
	}

	/// <summary>
	/// Drops everything queued and lets the animal idle.
	/// </summary>
	public void EnqueueIdleState()
	{
		TraitCoroutineQ queue = GetComponent<TraitCoroutineQ>();
		queue.StopAll();
		current = null;
		queue.Enqueue(Idle());
	}

	IEnumerator RunState(AnimalState state)
	{
		current = state;
		yield return state.Run(this);
		current = null;
	}

	IEnumerator Idle()
	{
		while (true)
		{
			PlayClip("idle01", true);
			yield return new WaitForSeconds(Random.Range(MinIdleSeconds, MaxIdleSeconds));
			yield return MoveTo(home + RandomOffset(Random.Range(0f, WanderRadius)), false);
		}
	}

	/// <summary>
	/// Walks or runs straight to the logic position, facing the way it goes.
	/// </summary>
	public IEnumerator MoveTo(Vector2 dest, bool run)
	{
		float speed = run ? runSpeed : walkSpeed;
		PlayClip(run ? "run01" : "walk01", true);
		Vector2 d = dest - logicPos;
		if (d.sqrMagnitude > 0f)
		{
			SetAngle((float)(System.Math.Atan2(d.x, d.y) * 180.0 / System.Math.PI));
		}
		while (speed > 0f && (dest - logicPos).sqrMagnitude > 0.0001f)
		{
			Vector2 left = dest - logicPos;
			float step = speed * Time.deltaTime;
			SetPosition(left.magnitude <= step ? dest : logicPos + left.normalized * step);
			SetHeight(MathFunctions.GetRaycastHeightByLogicPos(isOutdoor, logicPos, LayerDef.maskForGroundHeight));
			ForceUpdatePhysics();
			yield return null;
		}
		PlayClip("idle01", true);
	}

	/// <summary>
	/// A random offset of that length in any direction.
	/// </summary>
	public static Vector2 RandomOffset(float length)
	{
		float a = Random.Range(0f, 360f) * (float)System.Math.PI / 180f;
		return new Vector2(Mathf.Sin(a), Mathf.Cos(a)) * length;
	}

	/// <summary>
	/// Plays the model's clip and answers its length (0 when the model has no such clip).
	/// </summary>
	public float PlayClip(string clipName, bool loop)
	{
		Animation anim = modelObject != null ? modelObject.GetComponentInChildren<Animation>() : null;
		if (anim == null || anim[clipName] == null)
		{
			return 0f;
		}
		anim[clipName].clip.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
		anim.Play(clipName);
		return anim[clipName].length;
	}
}
