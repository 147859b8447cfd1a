using System;
using UnityEngine;
using QuavaRix;

/// <summary>
/// Picks the town's sky (indoor or outdoor, day or night by the clock unless the town is set to
/// day always) and hands it to the scene's environment controller; it also runs the rose rain
/// that a posy gift brings.
/// </summary>
public class SkyManager : ManagerBase<SkyManager>, IUpdatable
{
	#region operations

	public SkyManager()
	{
	}

	/// <summary>
	/// The sky follows the clock: once a town sky is set, nightfall and daybreak change the sky and
	/// the ambience without a scene change.
	/// </summary>
	public void Update()
	{
		if (roseRain != null)
		{
			roseRainLeft -= Time.deltaTime;
			if (roseRainLeft <= 0f)
			{
				StopRoseRain();
			}
		}

		if (skyState != E_SKY_STATE.None && IsNight() != night)
		{
			UpdateSky();
			ManagerBase<SoundManager>.Instance.PlayBgmAndAmbienceSound();
		}
	}

	public override void UnloadTown()
	{
		skyState = E_SKY_STATE.None;
		StopRoseRain();
	}

	/// <summary>
	/// Outside the town (menus, avatar scene) the sky is left to the scene itself.
	/// </summary>
	public void UpdateSky()
	{
		if (!GameManager.IsTownScene())
		{
			return;
		}
		night = IsNight();
		skyState = GetSkyState();
		GameManager.Scene.EnvironmentController.ApplyEnvironment(skyState);
	}

	public bool IsNight()
	{
		if (ManagerBase<DataManager>.Instance.GetTown().TownDayNightState == TownDayNightState.DayAlways)
		{
			return false;
		}
		int hour = DateTime.Now.Hour;
		return hour >= NightStartHour || hour < DayStartHour;
	}

	/// <summary>
	/// Roses fall around the player for a time that grows with the tickets sent; a second gift while
	/// it rains makes the rain last longer.
	/// </summary>
	public void ShowRoseRain(int ticketCount)
	{
		float duration = Mathf.Clamp(ticketCount * RoseRainSecondsPerTicket, RoseRainMinSeconds, RoseRainMaxSeconds);
		if (roseRain == null)
		{
			roseRain = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, RoseRainFX, GameManager.Scene.FXGroup.transform);
			roseRain.transform.position = PlayerHelper.GetPlayer().transform.position;
			roseRainLeft = 0f;
		}
		roseRainLeft = Mathf.Min(roseRainLeft + duration, RoseRainMaxSeconds);
	}

	/// <summary>
	/// The skies come in day and night pairs, clear weather first, indoor and outdoor.
	/// </summary>
	private E_SKY_STATE GetSkyState()
	{
		E_SKY_STATE day = ManagerBase<DataManager>.Instance.IsOutdoor() ? E_SKY_STATE.Outdoor_ClearDay : E_SKY_STATE.Indoor_ClearDay;
		return night ? day + 1 : day;
	}

	private void StopRoseRain()
	{
		if (roseRain != null)
		{
			UnityEngine.Object.Destroy(roseRain);
			roseRain = null;
		}
	}

	#endregion

	#region attributes

	private const int DayStartHour = 6;
	private const int NightStartHour = 19;

	private const string RoseRainFX = "FX_RoseRain";
	private const float RoseRainSecondsPerTicket = 1f;
	private const float RoseRainMinSeconds = 3f;
	private const float RoseRainMaxSeconds = 10f;

	private E_SKY_STATE skyState = E_SKY_STATE.None;
	private bool night;

	private GameObject roseRain;
	private float roseRainLeft;

	#endregion
}
