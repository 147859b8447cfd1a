using System.Collections;
using UnityEngine;

/// <summary>
/// Moves between scenes and towns, and finds things in the current scene. The scene names are the
/// ones the host builds.
/// </summary>
public static class SceneHelper
{
	public const string FrontendMenuScene = "FrontendMenu";
	public const string DownloadScene = "Download";
	public const string AvatarScene = "Avatar";
	public const string TownScene = "Town";

	/// <summary>
	/// The scene transition view (Resources "SceneTransition"); it is made once and outlives scene
	/// loads.
	/// </summary>
	private static UISceneTransition sceneTransition;

	public static UISceneTransition GetSceneTransition()
	{
		if (sceneTransition == null)
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("SceneTransition"));
			sceneTransition = go.GetComponent<UISceneTransition>();
		}
		return sceneTransition;
	}

	public static void LoadDownloadScene()
	{
		GameManager.LoadLevel(DownloadScene);
	}

	/// <summary>
	/// A new player makes an avatar; the town server session stays open for the registration.
	/// </summary>
	public static void LoadAvatarScene()
	{
		GameManager.LoadLevel(AvatarScene);
	}

	/// <summary>
	/// Ends both server sessions and starts over at the front end.
	/// </summary>
	public static void BackToFrontendMenu()
	{
		ManagerBase<NetworkManager>.Instance.EndAuthSessions();
		GameManager.LoadLevel(FrontendMenuScene);
	}

	/// <summary>
	/// A warp context of the given kind for the current scene and the player's place in it.
	/// </summary>
	public static T GetCurrentWarpContext<T>() where T : WarpContext, new()
	{
		AgentLocation position = ManagerBase<DataManager>.Instance.GetMyAvatar().Position;
		return new T
		{
			preScene = new WorldSceneData(ManagerBase<DataManager>.Instance.GetWorldScene()),
			prePos = new AgentLocation
			{
				indoor = position.indoor,
				interiorID = position.interiorID,
				buildingID = position.buildingID,
				targetPos = position.targetPos,
				targetAngle = position.targetAngle,
			},
		};
	}

	/// <summary>
	/// Goes to another town: the screen fades out while the dispatch server books the town. When
	/// the town is on the town server already in use, the visit goes on at once; otherwise that
	/// town's server is signed in to first.
	/// </summary>
	public static void LeaveTown(long townID)
	{
		AuthCtxVisitTown authCtx = new AuthCtxVisitTown(townID);
		GetSceneTransition().FadeOut(SceneTransitionMode.Normal, false);
		GameFlow.VisitTown(authCtx);
		GameManager.GameMain.StartCoroutine(VisitWhenPrepared(authCtx, townID));
	}

	/// <summary>
	/// Goes back to where the player's last warp started.
	/// </summary>
	public static void WarpBack()
	{
		GetSceneTransition().FadeOut(SceneTransitionMode.Normal, false);
		GameFlow.VisitTown(new AuthCtxWarpBack());
	}

	/// <summary>
	/// The exit of the interior the player is in.
	/// </summary>
	public static Warp FindExitWarp()
	{
		return Object.FindObjectOfType(typeof(Warp)) as Warp;
	}

	/// <summary>
	/// A named spawn point of the current scene: where it stands and which way it faces.
	/// </summary>
	public static bool FindSpawnPoint(string name, out Vector3 physicPos, out float angle)
	{
		GameObject spawnPoint = GOHelper.FindChild(GameManager.Scene.gameObject, name);
		physicPos = spawnPoint != null ? spawnPoint.transform.position : Vector3.zero;
		angle = spawnPoint != null ? spawnPoint.transform.eulerAngles.y : 0f;
		return spawnPoint != null;
	}

	/// <summary>
	/// The point the given distance short of the target, on the way from the mover to it.
	/// </summary>
	public static Vector3 GetApproachPos(GameObject mover, GameObject target, float distance)
	{
		Vector3 targetPos = target.transform.position;
		Vector3 away = mover.transform.position - targetPos;
		away.y = 0f;
		if (away.sqrMagnitude < Mathf.Epsilon)
		{
			away = Vector3.forward;
		}
		return targetPos + away.normalized * distance;
	}

	/// <summary>
	/// A free walkable cell at the given distance around the actor: count points are tried evenly
	/// round the circle, starting in front of the actor. The angle found faces the actor. When no
	/// point is free, the actor's own place is given and false returned.
	/// </summary>
	public static bool FindEmptyPositionAroundActor(CharacterBase actor, float radius, int count, out Vector2 logicPos, out float physicHeight, out float angle)
	{
		Vector2 center = actor.currentPosition;
		for (int i = 0; i < count; i++)
		{
			float around = actor.currentAngle + 360f * i / count;
			Vector3 dir = Quaternion.Euler(0f, around, 0f) * Vector3.forward;
			Vector2 pos = center + new Vector2(dir.x, dir.z) * radius;
			Grid grid = ManagerBase<GridSystem>.Instance.GetGrid(actor.isOutdoor, new GridPos(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y)));
			if (grid != null && grid.TestGridAttribute(GridAttributes.Walkable) && !grid.HasOccupant())
			{
				logicPos = pos;
				physicHeight = MathFunctions.GetRaycastHeightByLogicPos(actor.isOutdoor, pos, LayerDef.maskForGroundHeight);
				angle = Mathf.Repeat(around + 180f, 360f);
				return true;
			}
		}

		logicPos = center;
		physicHeight = actor.currentHeight;
		angle = actor.currentAngle;
		return false;
	}

	private static IEnumerator VisitWhenPrepared(AuthCtxVisitTown authCtx, long townID)
	{
		while (authCtx.result == AuthCtxVisitTown.Result.NotRespond)
		{
			yield return null;
		}

		if (authCtx.result != AuthCtxVisitTown.Result.Succeed)
		{
			yield break;
		}

		if (authCtx.townServerIp == GameManager.Connection.TownUrl && authCtx.townServerPort == GameManager.Connection.TownPort)
		{
			JobHelper.Push(Jobs.VisitTown(authCtx.AvatarID, townID, true, authCtx));
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.BeginTSAuthSession(authCtx.townServerIp, authCtx.townServerPort, authCtx);
		}
	}

	/// <summary>
	/// Effects on scene objects.
	/// </summary>
	public static class VFX
	{
		/// <summary>
		/// Fades the object out over half a second and hides it.
		/// </summary>
		public static void FadeOut(GameObject go)
		{
			GOHelper.EnableAlpha(go, 0);
			LeanTween.value(go, (float a) => { GOHelper.SetAlpha(go, a); }, 1f, 0f, 0.5f).setOnComplete(() =>
			{
				GOHelper.DisableAlpha(go);
				go.SetActive(false);
			});
		}
	}
}
