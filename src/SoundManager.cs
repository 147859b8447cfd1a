using UnityEngine;

/// <summary>
/// Plays the background music, the ambience and the effect sounds by name from the SoundMusic
/// bundles, on the channels of E_SOUND_CHANNEL: music follows the music setting, ambience and
/// effects the effect setting. The engine stand-in has no audio output, so a sound that would be
/// heard is written to the log; the manager keeps the music and ambience that are on, so a setting
/// switched back on or a scene change picks them up again.
/// </summary>
public class SoundManager : ManagerBase<SoundManager>
{
	#region operations

	public SoundManager()
	{
	}

	/// <summary>
	/// The same music keeps running; a new name replaces it, a new level only changes its volume.
	/// </summary>
	public void PlayBackground(int bundleNumber, string name, float mixLevel = 1f)
	{
		if (name == bgm.name && mixLevel == bgm.volume)
		{
			return;
		}
		bgm = new Sound(bundleNumber, name, mixLevel);
		Play(E_SOUND_CHANNEL.BGM, bgm, 1f, null);
	}

	public void StopAmbience()
	{
		if (ambience.name != null)
		{
			Debug.Log("[Sound] AMBIENCE stop " + ambience.name);
			ambience = new Sound();
		}
	}

	/// <summary>
	/// Picks the music and ambience of where the player is: the building's own music indoors, the
	/// town's music with the day or night ambience outdoors, and the menu music outside the town.
	/// </summary>
	public void PlayBgmAndAmbienceSound()
	{
		if (!GameManager.IsTownScene())
		{
			PlayBackground(0, GameManager.CurrentScene == SceneType.Avatar ? AvatarBgm : TitleBgm);
			StopAmbience();
		}
		else if (ManagerBase<DataManager>.Instance.IsOutdoor())
		{
			PlayBackground(0, TownBgm);
			PlayAmbience(0, ManagerBase<SkyManager>.Instance.IsNight() ? TownNightAmbience : TownDayAmbience);
		}
		else
		{
			BuildingData building = ManagerBase<DataManager>.Instance.GetBuilding(ManagerBase<DataManager>.Instance.GetWorldScene().BuildingID);
			PlayBackground(0, building != null && !string.IsNullOrEmpty(building.BGM) ? building.BGM : IndoorBgm);
			StopAmbience();
		}
	}

	/// <summary>
	/// Effects are picked a little higher or lower each time unless noPitch is set.
	/// </summary>
	public void PlayUI(int bundleNumber, string name, float volume = 1f, bool noPitch = true)
	{
		Play(E_SOUND_CHANNEL.UI, new Sound(bundleNumber, name, volume), Pitch(noPitch), null);
	}

	public void PlayGameObject(int bundleNumber, string name, float volume, bool noPitch, GameObject target)
	{
		Play(E_SOUND_CHANNEL.UI, new Sound(bundleNumber, name, volume), Pitch(noPitch), target.name + " " + target.transform.position);
	}

	public void PlayPosition(int bundleNumber, string name, float volume, bool noPitch, Vector3 position)
	{
		Play(E_SOUND_CHANNEL.UI, new Sound(bundleNumber, name, volume), Pitch(noPitch), position.ToString());
	}

	/// <summary>
	/// One blip per typed letter or digit, its pitch set by the character so a word always sounds
	/// the same; spaces and punctuation are silent.
	/// </summary>
	public void PlayTalk(char c, float volume)
	{
		if (char.IsLetterOrDigit(c))
		{
			Play(E_SOUND_CHANNEL.UI, new Sound(-1, TalkSound, volume), MinPitch + (c % 5) * (MaxPitch - MinPitch) / 4f, null);
		}
	}

	/// <summary>
	/// Called when the music setting changes: off silences the music, on starts it again.
	/// </summary>
	public void ApplyBackgroundMusic()
	{
		Apply(E_SOUND_CHANNEL.BGM, bgm);
	}

	/// <summary>
	/// Called when the effect setting changes; the ambience follows it.
	/// </summary>
	public void ApplyFXSound()
	{
		Apply(E_SOUND_CHANNEL.AMBIENCE, ambience);
	}

	public override void UnloadGame()
	{
		StopAmbience();
		if (bgm.name != null)
		{
			Debug.Log("[Sound] BGM stop " + bgm.name);
			bgm = new Sound();
		}
	}

	private void PlayAmbience(int bundleNumber, string name)
	{
		if (name != ambience.name)
		{
			ambience = new Sound(bundleNumber, name, 1f);
			Play(E_SOUND_CHANNEL.AMBIENCE, ambience, 1f, null);
		}
	}

	private void Apply(E_SOUND_CHANNEL channel, Sound sound)
	{
		if (sound.name == null)
		{
			return;
		}
		if (IsOn(channel))
		{
			Play(channel, sound, 1f, null);
		}
		else
		{
			Debug.Log("[Sound] " + channel + " off " + sound.name);
		}
	}

	private static bool IsOn(E_SOUND_CHANNEL channel)
	{
		return channel == E_SOUND_CHANNEL.BGM ? GameConfig.CurrentSetting.BackgroundMusic : GameConfig.CurrentSetting.FXSound;
	}

	private static float Pitch(bool noPitch)
	{
		return noPitch ? 1f : Random.Range(MinPitch, MaxPitch);
	}

	/// <summary>
	/// Where the engine would load the clip from the SoundMusic bundle and play it, the sound is
	/// logged; a muted channel plays nothing.
	/// </summary>
	private static void Play(E_SOUND_CHANNEL channel, Sound sound, float pitch, string at)
	{
		if (!IsOn(channel))
		{
			return;
		}
		Debug.Log(string.Format("[Sound] {0} {1} bundle {2} volume {3:0.00} pitch {4:0.00}{5}",
			channel, sound.name, sound.bundleNumber, sound.volume, pitch, at != null ? " at " + at : ""));
	}

	#endregion

	#region attributes

	private const string TitleBgm			= "BGM-Title";
	private const string AvatarBgm			= "BGM-Avatar";
	private const string TownBgm			= "BGM-Town";
	private const string IndoorBgm			= "BGM-House";
	private const string TownDayAmbience	= "AMB-Town-Day";
	private const string TownNightAmbience	= "AMB-Town-Night";
	private const string TalkSound			= "2D-Dialog-Talk";

	private const float MinPitch = 0.9f;
	private const float MaxPitch = 1.1f;

	/// <summary>
	/// A sound by name: the bundle it comes from and its volume.
	/// </summary>
	private struct Sound
	{
		public Sound(int bundleNumber, string name, float volume)
		{
			this.bundleNumber = bundleNumber;
			this.name = name;
			this.volume = volume;
		}

		public int bundleNumber;
		public string name;
		public float volume;
	}

	private Sound bgm;
	private Sound ambience;

	#endregion
}
