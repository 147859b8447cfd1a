using UnityEngine;

/// <summary>
/// Lights the scene for the sky that SkyManager or a scene main picks: full sun by day, dimmer
/// indoors, dim at night. Setting updateNow applies the current sky again on the next frame, e.g.
/// after the quality or the view changed.
/// </summary>
public class EnvironmentController : MonoBehaviour
{
	public Light sunLight;
	public bool updateNow;

	private E_SKY_STATE skyState = E_SKY_STATE.None;

	public void ApplyEnvironment(E_SKY_STATE state)
	{
		skyState = state;
		updateNow = false;
		Apply();
	}

	void Update()
	{
		if (updateNow)
		{
			updateNow = false;
			Apply();
		}
	}

	void Apply()
	{
		if (sunLight != null)
		{
			sunLight.intensity = GetIntensity(skyState);
		}
	}

	/// <summary>
	/// The weather skies run in day and night pairs from Indoor_ClearDay (1) to WizardHouse_SakuraNight
	/// (24), so the even ones are night; the studio skies are lit like day.
	/// </summary>
	static float GetIntensity(E_SKY_STATE state)
	{
		if (state < E_SKY_STATE.Indoor_ClearDay || state > E_SKY_STATE.WizardHouse_SakuraNight)
		{
			return DayIntensity;
		}
		bool night = (int)state % 2 == 0;
		bool indoor = state < E_SKY_STATE.Outdoor_ClearDay || state >= E_SKY_STATE.WizardHouse_ClearDay;
		return (night ? NightIntensity : DayIntensity) * (indoor ? IndoorFactor : 1f);
	}

	const float DayIntensity = 1f;
	const float NightIntensity = 0.4f;
	const float IndoorFactor = 0.8f;
}
