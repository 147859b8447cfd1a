using System.Collections.Generic;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A person in the town (the player, other avatars, NPCs): it walks along a path on the logic
/// plane, turns, plays clips from its animation sets, wears parts in sockets and runs one
/// CharacterState at a time.
/// </summary>
public class CharacterBase : PhysicalObject
{
	public enum MoveType
	{
		Undefined,
		Fixed,
		Waypoint,
		Follow,
	}

	public enum WaypointPlayMode
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>
	/// A part worn in a socket: the resource name it was made from and its object.
	/// </summary>
	public class EquipmentResource
	{
		public string name;
		public GameObject gameObject;

		public EquipmentResource(string name)
		{
			this.name = name;
		}
	}

	public const float WalkSpeed = 1.5f;
	public const float RunSpeed = 3.5f;
	public const float TurnSpeed = 540f;
	public const float ArriveDistance = 0.05f;

	public float targetAngle;
	public bool useGravity = true;
	public bool canRun = true;
	public bool onRiding;
	public bool ImmediatePartsLoading;

	private Identity _identity;
	private CharacterStateManager stateManager;
	private readonly List<Vector2> path = new List<Vector2>();
	private bool running;
	private Core.Action onArrive;
	private Core.Action onCancel;
	private Transform followTarget;
	private float followRange;
	private readonly Dictionary<string, Animation> animSets = new Dictionary<string, Animation>();
	private readonly Dictionary<Socket, EquipmentResource> equipments = new Dictionary<Socket, EquipmentResource>();
	private Transform skeleton;
	private FacialExpressions facialExpression;
	private TraitVisibility visibility;

	public Identity identity
	{
		get
		{
			if (_identity == null)
				_identity = GOHelper.GetComponent<Identity>(gameObject);
			return _identity;
		}
	}

	public Vector2 currentPosition
	{
		get { return logicPos; }
	}

	public float currentHeight
	{
		get { return height; }
	}

	public float currentAngle
	{
		get { return angle; }
	}

	public Grid currentGrid
	{
		get { return ManagerBase<GridSystem>.Instance.GetGrid(isOutdoor, new GridPos(Mathf.FloorToInt(logicPos.x), Mathf.FloorToInt(logicPos.y))); }
	}

	public bool IsMoving
	{
		get { return path.Count > 0 || followTarget != null; }
	}

	protected override void Awake()
	{
		base.Awake();
		stateManager = new CharacterStateManager(this);
		visibility = GOHelper.GetComponent<TraitVisibility>(gameObject);
	}

	protected virtual void Update()
	{
		UpdateMove(Time.deltaTime);
		UpdateTurn(Time.deltaTime);
		if (useGravity)
			height = MathFunctions.GetRaycastHeightByLogicPos(isOutdoor, logicPos, LayerDef.maskForGroundHeight);
		ForceUpdatePhysics();
	}

	//--------------------------------------------------
	// States
	//--------------------------------------------------
	public CharacterStateManager GetCharacterStateManager()
	{
		return stateManager;
	}

	public void ChangeState(CharacterState state, bool force = false)
	{
		stateManager.ChangeState(state, force);
	}

	/// <summary>
	/// The running state's kind; with none, WALK or RUN while on a path, else IDLE.
	/// </summary>
	public E_CHARACTER_STATE GetCurrentCharacterState()
	{
		var state = stateManager.GetCurrentState();
		if (state != null)
			return state.ID;
		if (IsMoving && !IsArrived())
			return running ? E_CHARACTER_STATE.RUN : E_CHARACTER_STATE.WALK;
		return E_CHARACTER_STATE.IDLE;
	}

	internal virtual void OnStateDone()
	{
		ChangeCharacterAnimation("idle01", true, true);
	}

	//--------------------------------------------------
	// Moving
	//--------------------------------------------------
	public void MoveTo(Vector2 logicPos, float speedRate, Core.Action onArrive)
	{
		MoveAlong(new List<Vector2> { logicPos }, speedRate > 1f, onArrive);
	}

	public void MoveTo(Vector2 logicPos, bool run, Core.Action onArrive)
	{
		MoveAlong(new List<Vector2> { logicPos }, run, onArrive);
	}

	/// <summary>
	/// Walks to the physic position, stopping distance short of it; onArrive runs there, and
	/// onCanceled when another move or a stop comes first.
	/// </summary>
	public void MoveTo(Vector3 physicPos, float distance, Core.Action onArrive, Core.Action onCanceled)
	{
		Vector2 dest = MathFunctions.GetLogicPosByPhysicPos(isOutdoor, physicPos);
		Vector2 d = dest - logicPos;
		if (distance > 0f)
			dest = d.magnitude > distance ? dest - d.normalized * distance : logicPos;
		MoveAlong(new List<Vector2> { dest }, false, onArrive);
		onCancel = onCanceled;
	}

	public void MoveAlong(List<Vector2> points, bool run, Core.Action onArrive)
	{
		ResetMove();
		path.AddRange(points);
		running = run && canRun;
		this.onArrive = onArrive;
		ChangeCharacterAnimation(running ? "run01" : "walk01", true, true);
	}

	/// <summary>
	/// Walks to where the transform stands and faces the way it faces on arrival; onCanceled runs
	/// when another move or a stop comes first.
	/// </summary>
	public void MoveToTransform(Transform target, bool run, Core.Action onArrive, Core.Action onCanceled = null)
	{
		Vector2 dest = MathFunctions.GetLogicPosByPhysicPos(isOutdoor, target.position);
		float destAngle = target.eulerAngles.y;
		MoveTo(dest, run, () =>
		{
			targetAngle = destAngle;
			if (onArrive != null)
				onArrive();
		});
		onCancel = onCanceled;
	}

	public void Follow(Transform target, float range, bool run)
	{
		ResetMove();
		followTarget = target;
		followRange = range;
		running = run && canRun;
	}

	/// <summary>
	/// With checkTurn, the character must also have turned to its target angle.
	/// </summary>
	public bool IsArrived(bool checkTurn = true)
	{
		if (path.Count > 0)
			return false;
		if (followTarget != null)
			return Vector2.Distance(logicPos, MathFunctions.GetLogicPosByPhysicPos(isOutdoor, followTarget.position)) <= followRange;
		return !checkTurn || Mathf.Abs(DeltaAngle(angle, targetAngle)) < 1f;
	}

	public void StopPathMove(bool playIdle = true)
	{
		ResetMove();
		if (playIdle && stateManager.GetCurrentState() == null)
			ChangeCharacterAnimation("idle01", true, true);
	}

	public void ResetMove()
	{
		var canceled = onCancel;
		path.Clear();
		followTarget = null;
		onArrive = null;
		onCancel = null;
		if (canceled != null)
			canceled();
	}

	/// <summary>
	/// Turns to face the physic position; onTurned runs when facing it, onCanceled if a move or
	/// another turn comes first.
	/// </summary>
	public void TurnTo(Vector3 physicPos, Core.Action onTurned, Core.Action onCanceled)
	{
		Vector2 dest = MathFunctions.GetLogicPosByPhysicPos(isOutdoor, physicPos);
		targetAngle = AngleTo(dest);
		StartCoroutine(WaitTurned(targetAngle, onTurned, onCanceled));
	}

	private System.Collections.IEnumerator WaitTurned(float angleWanted, Core.Action onTurned, Core.Action onCanceled)
	{
		while (Mathf.Abs(DeltaAngle(angle, angleWanted)) >= 1f)
		{
			if (targetAngle != angleWanted || IsMoving)
			{
				if (onCanceled != null)
					onCanceled();
				yield break;
			}
			yield return null;
		}
		if (onTurned != null)
			onTurned();
	}

	/// <summary>
	/// Angle in degrees about the vertical axis from here to the logic position; 0 faces +y.
	/// </summary>
	public float AngleTo(Vector2 dest)
	{
		Vector2 d = dest - logicPos;
		return (float)(System.Math.Atan2(d.x, d.y) * 180.0 / System.Math.PI);
	}

	/// <summary>
	/// The shortest turn from one angle to another, from -180 to 180 degrees.
	/// </summary>
	public static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
			d -= 360f;
		else if (d < -180f)
			d += 360f;
		return d;
	}

	/// <summary>
	/// Clip names of one gender carry "_f" or "_m" before their number ("sit_f01"); the short name
	/// drops it ("sit01"), so a clip shared by both genders is found.
	/// </summary>
	public static string GetShortAnimName(Gender gender, string clipName)
	{
		string mark = gender == Gender.Female ? "_f" : "_m";
		int end = clipName.Length;
		while (end > 0 && char.IsDigit(clipName[end - 1]))
			--end;
		if (end >= mark.Length && string.CompareOrdinal(clipName, end - mark.Length, mark, 0, mark.Length) == 0)
			return clipName.Remove(end - mark.Length, mark.Length);
		return clipName;
	}

	private void UpdateMove(float dt)
	{
		if (followTarget != null)
		{
			Vector2 dest = MathFunctions.GetLogicPosByPhysicPos(isOutdoor, followTarget.position);
			if (Vector2.Distance(logicPos, dest) > followRange)
				Step(dest, dt);
			return;
		}
		if (path.Count == 0)
			return;

		if (Step(path[0], dt))
		{
			path.RemoveAt(0);
			if (path.Count == 0)
			{
				var arrived = onArrive;
				onArrive = null;
				onCancel = null;
				if (stateManager.GetCurrentState() == null)
					ChangeCharacterAnimation("idle01", true, true);
				if (arrived != null)
					arrived();
			}
		}
	}

	/// <summary>
	/// Moves toward dest at walking or running speed; true once there.
	/// </summary>
	private bool Step(Vector2 dest, float dt)
	{
		float speed = running ? RunSpeed : WalkSpeed;
		Vector2 d = dest - logicPos;
		if (d.magnitude > ArriveDistance)
			targetAngle = AngleTo(dest);
		if (d.magnitude <= speed * dt || d.magnitude <= ArriveDistance)
		{
			logicPos = dest;
			return true;
		}
		logicPos += d.normalized * speed * dt;
		return false;
	}

	private void UpdateTurn(float dt)
	{
		float delta = DeltaAngle(angle, targetAngle);
		float step = TurnSpeed * dt;
		angle = Mathf.Abs(delta) <= step ? targetAngle : angle + Mathf.Sign(delta) * step;
	}

	//--------------------------------------------------
	// Animation
	//--------------------------------------------------
	/// <summary>
	/// Replaces the animation sets whose clips the character can play.
	/// </summary>
	public void InitAnimation(params string[] sets)
	{
		animSets.Clear();
		foreach (var set in sets)
			LoadAnimSet(E_BUNDLE_TYPE.CharacterAnimation, 0, set);
	}

	public void AddAnimSet(E_BUNDLE_TYPE bundleType, int bundleNumber, string animSet)
	{
		if (animSets.ContainsKey(animSet))
			return;
		LoadAnimSet(bundleType, bundleNumber, animSet);
	}

	public bool HasAnimation(string animSet, string clipName)
	{
		Animation source;
		return animSets.TryGetValue(animSet, out source) && source != null && source[clipName] != null;
	}

	/// <summary>
	/// Takes in the set: the Animation of its prefab ("Anim/&lt;set&gt;.prefab"), whose clips the
	/// character picks up when it first plays them.
	/// </summary>
	private void LoadAnimSet(E_BUNDLE_TYPE bundleType, int bundleNumber, string animSet)
	{
		var prefab = ResourceHelper.LoadPrefab(bundleType, bundleNumber, "Anim/" + animSet + ".prefab");
		animSets[animSet] = prefab != null ? prefab.GetComponent<Animation>() : null;
		GOHelper.GetComponent<Animation>(gameObject);
	}

	/// <summary>
	/// The character's state of the clip, the clip taken from the first set that has it when the
	/// character has not played it yet; null when no set has it.
	/// </summary>
	private AnimationState FindClip(string clipName)
	{
		var anim = GetComponent<Animation>();
		if (anim == null)
			return null;
		var state = anim[clipName];
		if (state != null)
			return state;
		foreach (var source in animSets.Values)
		{
			var sourceState = source != null ? source[clipName] : null;
			if (sourceState != null)
			{
				anim.AddClip(sourceState.clip, clipName);
				return anim[clipName];
			}
		}
		return null;
	}

	/// <summary>
	/// Plays the clip and answers its length, or 0 when the character has no such clip.
	/// </summary>
	public float ChangeCharacterAnimation(string clipName, bool loop, bool crossFade)
	{
		var state = FindClip(clipName);
		if (state == null)
			return 0f;
		var anim = GetComponent<Animation>();
		state.clip.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
		if (crossFade)
			anim.CrossFade(clipName, 0.2f);
		else
			anim.Play(clipName);
		return state.length;
	}

	public void ChangeFacialExpression(FacialExpressions expr)
	{
		facialExpression = expr;
		var face = GetComponent<CharacterFace>();
		if (face != null)
			face.ChangeFacialExpr(expr.ToString(), false, false);
	}

	public void StopFacialExpression()
	{
		facialExpression = FacialExpressions.Undefined;
		var face = GetComponent<CharacterFace>();
		if (face != null)
			face.ChangeFacialExpr("Idle", false, true);
	}

	//--------------------------------------------------
	// Parts
	//--------------------------------------------------
	/// <summary>
	/// Makes the bone skeleton of the body kind ("human") and gender that the parts bind to.
	/// </summary>
	public void InitBones(string bodyKind, Gender gender)
	{
		if (skeleton != null)
			Destroy(skeleton.gameObject);
		var prefab = ResourceHelper.LoadPrefab(E_BUNDLE_TYPE.CharacterEquipment, 0, string.Format("Bones/{0}_{1}.prefab", bodyKind, gender.ToString().ToLower()));
		var bones = prefab != null ? Instantiate(prefab) : new GameObject(bodyKind);
		bones.name = "Bones";
		skeleton = bones.transform;
		skeleton.SetParent(transform, false);
	}

	/// <summary>
	/// Puts the part under the character's skeleton so it moves with the shared bones.
	/// </summary>
	public void ShareBones(GameObject part)
	{
		part.transform.SetParent(skeleton != null ? skeleton : transform, false);
	}

	public void SetEquipmentResource(Socket socket, EquipmentResource resource)
	{
		EquipmentResource old;
		if (equipments.TryGetValue(socket, out old) && old.gameObject != null && old.gameObject != resource.gameObject)
			Destroy(old.gameObject);
		equipments[socket] = resource;
	}

	public EquipmentResource GetEquipment(Socket socket)
	{
		EquipmentResource resource;
		return equipments.TryGetValue(socket, out resource) ? resource : null;
	}

	public void UnsetEquipment(Socket socket)
	{
		EquipmentResource old;
		if (equipments.TryGetValue(socket, out old))
		{
			if (old.gameObject != null)
				Destroy(old.gameObject);
			equipments.Remove(socket);
		}
	}

	/// <summary>
	/// Loads now the parts that are still waiting for a delayed load.
	/// </summary>
	public void EnsurePartsLoaded()
	{
		var delayed = GetComponentsInChildren<TraitDelayLoading>(true);
		foreach (var part in delayed)
			part.OnLoadScheduledResource(null);
	}

	public void ChangeHairColor(Color color1, Color color2, Color color3, Color rimColor, float rimPower)
	{
		var hair = GetEquipment(Socket.Hair);
		if (hair == null || hair.gameObject == null)
			return;
		foreach (var renderer in hair.gameObject.GetComponentsInChildren<Renderer>())
		{
			var material = renderer.material;
			material.SetColor("_Color", color1);
			material.SetColor("_Color2", color2);
			material.SetColor("_Color3", color3);
			material.SetColor("_RimColor", rimColor);
			material.SetFloat("_RimPower", rimPower);
		}
	}

	public Transform GetNeckTransform()
	{
		var neck = skeleton != null ? skeleton.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck") : null;
		return neck != null ? neck : transform;
	}

	//--------------------------------------------------
	// Visibility
	//--------------------------------------------------
	public TraitVisibility GetVisibility()
	{
		return visibility;
	}

	public bool IsVisible()
	{
		return gameObject.activeInHierarchy && visibility != null && visibility.isVisible;
	}
}
