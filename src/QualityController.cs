/*
 * Picks a preset from an inspector list and applies its shader LOD and engine quality level, then
 * tells the environment and several managers to reapply their own quality settings. ApplyPreset
 * only stores the level and sets a flag, and the next Update performs the switch. Several requests
 * within one frame therefore collapse into the last one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes one preset, where qualityLevel is the key that UpdateCurrentPreset searches the
/// presets list by.
/// </summary>
[System.Serializable]
public class QualitySetting
{
	public QualityLevel qualityLevel;
	public int shaderMaximumLOD;
	public int engineQualityLevel;
	public int maximumFramePerSec;
	public bool enableFog;

	//환경 파라미터
	public bool enableWeatherEffect;
	public bool enableGrass;
	public bool enableCharacterWalkEffect;

	//설치물 파리마터
	public bool enableCharacterShadow;
	public bool enableLivestockShadow;	
}

public class QualityController : MonoBehaviour
{
	public QualityLevel currentPreset = QualityLevel.High;
	public QualitySetting currentSetting;
	public bool updateNow = false;
	public List<QualitySetting> presets;

#region MonoBehaviour

	private void Start()
	{
		// Start applies only the engine values and skips ApplySetting, so managers are notified
		// only on later preset changes.
		UpdateCurrentPreset ();
	}
	
#endregion

#region Public methods
	public void ApplyPreset(QualityLevel qualityLevel)
	{
		currentPreset = qualityLevel;
		updateNow = true;
	}

	/// <summary>
	/// talk에서 정의된 characterQuality값을 적용한다
	/// </summary>
	/// <param name="levelStr">Level string.</param>
	public void ApplyPreset(string levelStr)
	{
		// Matching ignores case; an unknown string leaves both the current preset and the flag
		// unchanged.
		foreach (QualityLevel qualityLevel in System.Enum.GetValues(typeof(QualityLevel)))
		{
			if (string.Compare (qualityLevel.ToString(), levelStr, true) == 0)
			{
				ApplyPreset (qualityLevel);
				return;
			}
		}
	}
#endregion

#region Private methods

	void UpdateCurrentPreset()
	{
		currentSetting = presets.Find (preset => preset.qualityLevel == currentPreset);
		updateNow = false;		

		Shader.globalMaximumLOD = currentSetting.shaderMaximumLOD;
		
		QualitySettings.SetQualityLevel(currentSetting.engineQualityLevel);
	}

	void ApplySetting()
	{
		GameManager.Scene.EnvironmentController.updateNow = true;
		ManagerBase<AvatarManager>.Instance.ApplyQualitySetting ();
		ManagerBase<NPCManager>.Instance.ApplyQualitySetting ();
		ManagerBase<LivestockManager>.Instance.ApplyQualitySetting ();
		ManagerBase<SiteManager>.Instance.ApplyQualitySetting();
	}
#endregion

	// Update is called once per frame
	void Update ()
	{
		if (updateNow)
		{
			UpdateCurrentPreset ();
			ApplySetting();
		}
	}
}
