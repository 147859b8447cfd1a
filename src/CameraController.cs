using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the town camera: it looks at a point on the ground (or follows a target) from the
/// distance, pitch and yaw of the current setting, divided by the zoom rate, and eases there at the
/// setting's speed each frame. A preset (E_CAMERA_STATE) gives the setting for a way of the camera;
/// the running code may change the current setting's values. A flush puts the camera where it is
/// going at once. While nothing is looked at (after ReleaseLookAtTarget, e.g. when the player drags
/// the camera), the point looked at goes with the camera.
/// </summary>
public class CameraController : MonoBehaviour
{
	/// <summary>
	/// One value of a setting; a value that is not enabled falls back to the preset's.
	/// </summary>
	public class Value
	{
		public bool enable = true;
		public float value;

		public Value(float value)
		{
			this.value = value;
		}
	}

	public class Setting
	{
		public Value distance;
		public Value pitch;
		public Value yaw;
		/// <summary>
		/// Height above the looked-at point that the camera aims at.
		/// </summary>
		public Value lookUp;
		/// <summary>
		/// How fast the camera eases to where it is going, per second.
		/// </summary>
		public Value speed;
		public bool flush;

		public Setting(float distance, float pitch, float yaw, float lookUp, float speed)
		{
			this.distance = new Value(distance);
			this.pitch = new Value(pitch);
			this.yaw = new Value(yaw);
			this.lookUp = new Value(lookUp);
			this.speed = new Value(speed);
		}

		public Setting Clone()
		{
			Setting copy = new Setting(this.distance.value, this.pitch.value, this.yaw.value, this.lookUp.value, this.speed.value);
			copy.flush = this.flush;
			return copy;
		}
	}

	private const float DefaultYaw = 145f;
	private const float MinZoomRate = 0.5f;
	private const float MaxZoomRate = 3f;

	private static readonly Dictionary<E_CAMERA_STATE, Setting> presets = new Dictionary<E_CAMERA_STATE, Setting>
	{
		{ E_CAMERA_STATE.None, new Setting(30f, 40f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.SceneChange, new Setting(30f, 40f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.OutdoorInit, new Setting(30f, 40f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.Outdoor, new Setting(30f, 40f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.OutdoorEnter, new Setting(22f, 35f, DefaultYaw, 1f, 3f) },
		{ E_CAMERA_STATE.IndoorInit, new Setting(18f, 45f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.Indoor, new Setting(18f, 45f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.TownArrive, new Setting(26f, 38f, DefaultYaw, 1f, 2f) },
		{ E_CAMERA_STATE.Talk, new Setting(10f, 20f, DefaultYaw, 1.5f, 4f) },
		{ E_CAMERA_STATE.TargetFocus, new Setting(14f, 30f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.MyCostume, new Setting(6f, 10f, DefaultYaw, 1f, 6f) },
		{ E_CAMERA_STATE.MannequinCostume, new Setting(6f, 10f, DefaultYaw, 1f, 6f) },
		{ E_CAMERA_STATE.TryOn, new Setting(6f, 10f, DefaultYaw, 1f, 6f) },
		{ E_CAMERA_STATE.AvatarMaker, new Setting(5f, 5f, 180f, 1f, 6f) },
		{ E_CAMERA_STATE.BeautyShop, new Setting(4f, 5f, DefaultYaw, 1.5f, 6f) },
		{ E_CAMERA_STATE.Emotion, new Setting(9f, 15f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.KickAnimal, new Setting(16f, 30f, DefaultYaw, 1f, 4f) },
		{ E_CAMERA_STATE.PlayerWork, new Setting(16f, 30f, DefaultYaw, 1f, 4f) },
	};

	public Camera targetCamera;

	public E_CAMERA_STATE currentPreset = E_CAMERA_STATE.Outdoor;
	public Setting currentSetting = presets[E_CAMERA_STATE.Outdoor].Clone();

	/// <summary>
	/// How fast the zoom eases, against the setting's speed.
	/// </summary>
	public float zoomMoveSpeed = 1f;

	private Transform lookAtTarget;
	private Vector3 lookAtGoal;
	private Vector3 lookAtPos;
	private float zoomGoal = 1f;
	private float zoom = 1f;
	private float yaw = DefaultYaw;
	private float pitch;
	private float distance;
	private float lookUp;
	private Vector3 lastCameraPos;
	private bool placed;

	public Transform cameraTransform
	{
		get
		{
			return this.GetCamera().transform;
		}
	}

	/// <summary>
	/// True when the camera has come where it was going.
	/// </summary>
	public bool isIdle
	{
		get
		{
			return (this.GoalPosition() - this.lookAtPos).sqrMagnitude < 0.0001f
				&& Mathf.Abs(this.zoomGoal - this.zoom) < 0.001f
				&& Mathf.Abs(Mathf.LerpAngle(this.yaw, this.currentSetting.yaw.value, 1f) - this.yaw) < 0.01f
				&& Mathf.Abs(this.pitch - this.Wanted(this.currentSetting.pitch, p => p.pitch)) < 0.01f
				&& Mathf.Abs(this.distance - this.Wanted(this.currentSetting.distance, p => p.distance)) < 0.001f;
		}
	}

	private Camera GetCamera()
	{
		if (this.targetCamera == null)
		{
			this.targetCamera = this.GetComponent<Camera>() ?? Camera.main;
		}
		return this.targetCamera;
	}

	public Vector3 GetLookAtPos()
	{
		return this.lookAtPos;
	}

	/// <summary>
	/// Takes the preset's setting as the current one.
	/// </summary>
	public void ApplyPreset(E_CAMERA_STATE preset)
	{
		this.currentPreset = preset;
		Setting setting;
		if (!presets.TryGetValue(preset, out setting))
		{
			setting = presets[E_CAMERA_STATE.None];
		}
		this.currentSetting = setting.Clone();
	}

	public void SetLookAtTarget(Transform target)
	{
		this.lookAtTarget = target;
	}

	public void SetLookAtTarget(Vector3 position)
	{
		this.lookAtTarget = null;
		this.lookAtGoal = position;
	}

	/// <summary>
	/// Looks at the point of the ground under the position.
	/// </summary>
	public void SetLookAtGround(Vector3 position)
	{
		this.SetLookAtTarget(new Vector3(position.x, 0f, position.z));
	}

	/// <summary>
	/// Stops following: the camera stays looking where it looks now.
	/// </summary>
	public void ReleaseLookAtTarget()
	{
		this.lookAtTarget = null;
		this.lookAtGoal = this.lookAtPos;
	}

	public void SetZoomRate(float rate)
	{
		this.zoomGoal = Mathf.Clamp(rate, MinZoomRate, MaxZoomRate);
	}

	public void SetYaw(float yaw)
	{
		this.currentSetting.yaw.value = yaw;
	}

	/// <summary>
	/// Halts the camera where it is now: it goes on to nothing.
	/// </summary>
	public void StopCamera()
	{
		this.ReleaseLookAtTarget();
		this.zoomGoal = this.zoom;
	}

	/// <summary>
	/// Back to the preset's speed after a step that changed it.
	/// </summary>
	public void UnboostSpeed()
	{
		this.currentSetting.speed.enable = false;
	}

	/// <summary>
	/// Puts the camera where it is going at once.
	/// </summary>
	public void FlushCamera()
	{
		this.Step(1f);
	}

	private void LateUpdate()
	{
		if (this.currentSetting.flush || !this.placed)
		{
			this.currentSetting.flush = false;
			this.Step(1f);
			return;
		}
		float speed = this.Wanted(this.currentSetting.speed, p => p.speed);
		this.Step(1f - (float)System.Math.Exp(-speed * Time.deltaTime));
	}

	/// <summary>
	/// The value of the current setting, or the preset's when it is not enabled.
	/// </summary>
	private float Wanted(Value value, System.Func<Setting, Value> ofPreset)
	{
		if (value.enable)
		{
			return value.value;
		}
		Setting preset;
		return presets.TryGetValue(this.currentPreset, out preset) ? ofPreset(preset).value : value.value;
	}

	private Vector3 GoalPosition()
	{
		return this.lookAtTarget != null ? this.lookAtTarget.position : this.lookAtGoal;
	}

	/// <summary>
	/// Moves the fraction t of the way to where the camera is going, and places the camera.
	/// </summary>
	private void Step(float t)
	{
		if (this.GetCamera() == null)
		{
			return;
		}
		Transform cam = this.cameraTransform;
		if (this.placed && this.lookAtTarget == null && cam.position != this.lastCameraPos)
		{
			// The camera was moved from outside (a drag): the point looked at goes with it.
			Vector3 moved = cam.position - this.lastCameraPos;
			this.lookAtPos += moved;
			this.lookAtGoal += moved;
		}
		if (!this.placed)
		{
			this.lookAtPos = this.GoalPosition();
			this.pitch = this.Wanted(this.currentSetting.pitch, p => p.pitch);
			this.distance = this.Wanted(this.currentSetting.distance, p => p.distance);
			this.lookUp = this.Wanted(this.currentSetting.lookUp, p => p.lookUp);
			this.yaw = this.currentSetting.yaw.value;
			this.zoom = this.zoomGoal;
			this.placed = true;
		}
		this.lookAtPos += (this.GoalPosition() - this.lookAtPos) * t;
		this.zoom = Mathf.Lerp(this.zoom, this.zoomGoal, Mathf.Clamp01(t * this.zoomMoveSpeed));
		this.yaw = Mathf.LerpAngle(this.yaw, this.currentSetting.yaw.value, t);
		this.pitch = Mathf.Lerp(this.pitch, this.Wanted(this.currentSetting.pitch, p => p.pitch), t);
		this.distance = Mathf.Lerp(this.distance, this.Wanted(this.currentSetting.distance, p => p.distance), t);
		this.lookUp = Mathf.Lerp(this.lookUp, this.Wanted(this.currentSetting.lookUp, p => p.lookUp), t);

		Quaternion rotation = Quaternion.Euler(this.pitch, this.yaw, 0f);
		Vector3 aim = this.lookAtPos + Vector3.up * this.lookUp;
		cam.position = aim - rotation * Vector3.forward * (this.distance / this.zoom);
		cam.rotation = rotation;
		this.lastCameraPos = cam.position;
	}
}
