/*
 * Scene component for one shellfish. It stores the model's bundle number and name, loads the model
 * in OnLoadResource (synchronously or asynchronously), and fades it in or out through a coroutine
 * queue. In the player's own town, it shows a lock icon above itself while the avatar's level is
 * below the level limit of the reward item. Start pauses the queue and SetupModelObject resumes
 * it, so fades queued before the model exists wait for it. OnFreeResource destroys the model,
 * cancels a pending load and removes the lock.
 */
using UnityEngine;
using QuavaRix.Blueprint;

[RequireComponent(typeof(TraitTimeTrigger))]
[RequireComponent(typeof(TraitDelayLoading))]
[RequireComponent(typeof(TraitTouchable))]
[RequireComponent(typeof(TraitCoroutineQ))]
public class ShellfishObject : FieldObject
{
	int bundleNumber;
	string modelName;
	GameObject modelObject;
	/// <summary>
	/// Non-zero while an asynchronous load is pending. The load callback resets it to 0, and
	/// OnFreeResource cancels the load if it is still set.
	/// </summary>
	long asyncOpID;

	// level lock element
	GameObject levLock;

	private void Start()
	{
		// The queue stays paused until SetupModelObject resumes it, so ChangeView never runs
		// before the model is set up.
		GetComponent<TraitCoroutineQ>().Pause();
		// Begin is passed the child named "default" and whether a model is already present.
		GetComponent<TraitDelayLoading>().Begin(transform.Find("default"), modelObject != null);
	}

	public void OnFreeResource()
	{
		if (modelObject != null)
		{
			GOHelper.DisableAlpha(modelObject);
			ResourceHelper.DestroyWildObject(modelName, modelObject);
		}

		// A load that is still pending is cancelled, so its callback does not set up a model after
		// the resources are freed.
		if (asyncOpID != 0)
		{
			ManagerBase<ResourceManager>.Instance.CancelAsyncOperation(ref asyncOpID);
		}

		DestroyLevelLock();
	}

	void OnDestroy()
	{
	}


	private void OnLoadResource()
	{
		LoadModelObject(bundleNumber, modelName);
	}

	public void SetResourceInfo(int bundleNumber, string resName)
	{
		this.bundleNumber = bundleNumber;
		this.modelName = resName;
	}

	void LoadModelObject(int bundleNumber, string resName)
	{
		if (GameConfig.IsSupportedAsyncLoading())
		{
			// The asynchronous path stores the operation ID. Its callback clears the ID before
			// setting up the model, so a later free does not try to cancel a finished load.
			asyncOpID = ResourceHelper.CreateWildObjectAsync(bundleNumber, resName, transform, GOAction<GameObject>.New(gameObject).OnLive(
				(go) =>
				{
					asyncOpID = 0;
					SetupModelObject(go);
				}));
		}
		else
		{
			var go = ResourceHelper.CreateWildObject(bundleNumber, resName, transform);
			SetupModelObject(go);
		}
	}

	void SetupModelObject(GameObject go)
	{
		modelObject = go;
		UpdateLevelLock();

		// 껍질 켜기
		var ctrlQ = GetComponent<TraitCoroutineQ>();
		// A fade-in is queued only when the queue is empty. If OnPickUpBeach queued a fade-out
		// before the model loaded, only that fade-out plays once the queue resumes.
		if (!ctrlQ.HasRoutines())
		{
			ctrlQ.Enqueue(ChangeView(true));
		}
		ctrlQ.Resume();
	}

	private void OnEnable()
	{
		// The lock is spawned under the FX group, not under this object, so its visibility has to
		// follow this object's enable and disable by hand.
		if (levLock != null)
		{
			levLock.gameObject.SetActive(true);
		}
	}

	private void OnDisable()
	{
		if (levLock != null)
		{
			levLock.gameObject.SetActive(false);
		}
	}

	public void OnLevelUp()
	{
		UpdateLevelLock();
	}

	public void OnPickUpBeach()
	{
		GetComponent<TraitCoroutineQ>().Enqueue(ChangeView(false));
	}

	System.Collections.IEnumerator ChangeView(bool active)
	{
		if (modelObject == null)
			yield break;

		GOHelper.EnableAlpha(modelObject, 0);

		// At speed 1, alphaTime reaches 1 after about one second. The do-while loop writes at
		// least one frame even when deltaTime is large.
		float alphaTime = 0f;
		float speed = 1f;
		if (active)
		{
			do
			{
				alphaTime = Mathf.Clamp01(alphaTime + Time.deltaTime * speed);
				GOHelper.SetAlpha(modelObject, 1f - MathFunctions.TweenCurve(LeanTweenType.easeInQuad, 1f, 0f, alphaTime));
				yield return null;
			} while (alphaTime < 1f);

			// Only the fade-in turns alpha mode off at the end; the fade-out leaves the model in
			// alpha mode.
			GOHelper.DisableAlpha(modelObject);
		}
		else
		{
			do
			{
				alphaTime = Mathf.Clamp01(alphaTime + Time.deltaTime * speed);
				GOHelper.SetAlpha(modelObject, 1f - MathFunctions.TweenCurve(LeanTweenType.easeInQuad, 0f, 1f, alphaTime));
				yield return null;
			} while (alphaTime < 1f);
		}
	}

	private void DestroyLevelLock()
	{
		if (levLock != null)
		{
			Object.Destroy(levLock);
			levLock = null;
		}
	}

	private void UpdateLevelLock()
	{
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			// The level limit comes from the reward item of a fixed Shellfish table entry, not
			// from this shellfish's own data.
			var itemRefWild = BlueprintStorage.Instance.Tables.Shellfish[1000];
			var itemRef = BlueprintStorage.Instance.Tables.Stuff[itemRefWild.Reward];
			var resLevel = itemRef.LevLimit;
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().Level < resLevel)
			{
				if (levLock == null)
				{
					levLock = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_LockA01", GameManager.Scene.FXGroup.transform);
				}
				// The lock is placed 1 unit above the object and is shown only if the object
				// itself is active.
				levLock.transform.position = transform.position + new Vector3(0f, 1f, 0f);
				levLock.gameObject.SetActive(gameObject.activeSelf);
			}
			else
			{
				DestroyLevelLock();
			}
		}
		else
		{
			DestroyLevelLock();
		}
	}
}
