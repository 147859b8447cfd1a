using System;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// Dresses characters (parts from the Equipment table, "Equip/&lt;Name&gt;.prefab" of the character
/// equipment bundle, tinted with the hair or skin colours), plays their emotions and seats them
/// on props.
/// </summary>
public static class CharacterHelper
{
	private static readonly Socket[] SkinSockets = { Socket.Face, Socket.Body };

	/// <summary>
	/// Puts on every visible part of the appearence, takes off the hidden or empty ones and
	/// tints hair and skin with the appearence's colours.
	/// </summary>
	public static void ApplyOutfit(CharacterAppearenceData appearence, CharacterBase character)
	{
		var hairColor = BlueprintStorage.Instance.Tables.HairColor[appearence.HairColorRefID];
		var skinColor = BlueprintStorage.Instance.Tables.SkinColor[appearence.SkinColorRefID];
		foreach (Socket socket in Enum.GetValues(typeof(Socket)))
		{
			if (socket == Socket.Undefined || !appearence.Outfit.ContainsKey(socket))
				continue;
			var equipment = appearence.GetVisibleEquippment(socket);
			if (equipment == null)
			{
				character.UnsetEquipment(socket);
				continue;
			}
			if (socket == Socket.Hair && hairColor != null)
				ChangeHairAndHairColor(character, equipment.ID, hairColor.ColorR, hairColor.ColorG, hairColor.ColorB, hairColor.RimColor, hairColor.RimPower);
			else if (skinColor != null)
				ChangeOutfit(character, equipment.ID, FromRGB(skinColor.BaseColor), FromRGB(skinColor.RimColor), skinColor.RimPower);
			else
				ChangeOutfit(character, equipment.ID, Color.white, Color.white, 0.0);
		}
	}

	/// <summary>
	/// Wears the part in its socket, replacing what was there; face and body take the skin
	/// colours.
	/// </summary>
	public static void ChangeOutfit(CharacterBase character, int equipmentRefID, Color skinColor, Color rimColor, double rimPower)
	{
		var equipment = BlueprintStorage.Instance.Tables.Equipment[equipmentRefID];
		if (equipment == null)
			return;
		var part = LoadPart(character, equipment);
		if (part == null)
			return;
		if (Array.IndexOf(SkinSockets, equipment.Socket) >= 0)
		{
			foreach (var renderer in part.GetComponentsInChildren<Renderer>())
			{
				renderer.material.SetColor("_Color", skinColor);
				renderer.material.SetColor("_RimColor", rimColor);
				renderer.material.SetFloat("_RimPower", (float)rimPower);
			}
		}
	}

	/// <summary>
	/// Wears the hair and colours it; the colours are the packed RGB values of the HairColor
	/// table.
	/// </summary>
	public static void ChangeHairAndHairColor(CharacterBase character, int hairRefID, int color1, int color2, int color3, int rimColor, double rimPower)
	{
		var equipment = BlueprintStorage.Instance.Tables.Equipment[hairRefID];
		if (equipment == null || LoadPart(character, equipment) == null)
			return;
		character.ChangeHairColor(FromRGB(color1), FromRGB(color2), FromRGB(color3), FromRGB(rimColor), (float)rimPower);
	}

	/// <summary>
	/// Takes the item off the avatar's appearence and character; with sendToServer the server is
	/// told as well.
	/// </summary>
	public static void UnequipItem(AvatarData avatarData, int equipmentRefID, bool sendToServer)
	{
		var equipment = BlueprintStorage.Instance.Tables.Equipment[equipmentRefID];
		if (equipment == null)
			return;
		avatarData.Appearence.UnsetEquipment(equipment.Socket);
		if (avatarData.Character != null)
			avatarData.Character.UnsetEquipment(equipment.Socket);
		if (sendToServer)
			NetworkHelper.SendOutfitRemove(equipment.Socket, GOAction.New());
	}

	/// <summary>
	/// Tints every renderer of a body part with the skin colour.
	/// </summary>
	public static void SetBodySkinColor(GameObject part, Color skinColor, float rimPower)
	{
		foreach (var renderer in part.GetComponentsInChildren<Renderer>())
		{
			renderer.material.SetColor("_Color", skinColor);
			renderer.material.SetFloat("_RimPower", rimPower);
		}
	}

	/// <summary>
	/// Plays the emotion named after E_EMOTION_STATE (any case; "smile" plays "smile01"), looping
	/// or once. An unknown name plays nothing.
	/// </summary>
	public static void ExpressEmotion(CharacterBase character, string emotion, bool loop)
	{
		E_EMOTION_STATE state;
		if (character == null || !Enum.TryParse(emotion, true, out state) || state == E_EMOTION_STATE.DEFAULT)
			return;
		character.ChangeState(new CharacterStatePlayAnim(state.ToString().ToLower() + "01", loop), true);
	}

	/// <summary>
	/// Plays the emotion and shows the face with it; FacialExpressions.Undefined leaves the face.
	/// </summary>
	public static void ExpressEmotion(CharacterBase character, string emotion, FacialExpressions face, bool loop)
	{
		ExpressEmotion(character, emotion, loop);
		if (character != null && face != FacialExpressions.Undefined)
			character.ChangeFacialExpression(face);
	}

	/// <summary>
	/// Puts the character on the prop's action point, facing the way it faces, then runs
	/// onAttached.
	/// </summary>
	public static void SetPropAttached(CharacterBase character, TraitPropActionPoint actionPoint, Core.Action onAttached)
	{
		Transform point = actionPoint.transform;
		character.ResetMove();
		character.SetPosition(MathFunctions.GetLogicPosByPhysicPos(character.isOutdoor, point.position));
		character.SetAngle(point.eulerAngles.y);
		character.targetAngle = point.eulerAngles.y;
		character.ForceUpdatePhysics();
		if (onAttached != null)
			onAttached();
	}

	/// <summary>
	/// Casts the character's shadow and raises its foot dust as the quality setting says (both on
	/// without a setting).
	/// </summary>
	public static void ApplyQualitySetting(CharacterBase character, QualityController quality)
	{
		bool hasSetting = quality != null && quality.currentSetting != null;
		var shadow = character.GetComponent<CharacterShadow>();
		if (shadow != null)
			shadow.SetVisible(!hasSetting || quality.currentSetting.enableCharacterShadow);
		var footDust = character.GetComponent<CharacterFootDust>();
		if (footDust != null)
			footDust.enabled = !hasSetting || quality.currentSetting.enableCharacterWalkEffect;
	}

	/// <summary>
	/// A colour of the tables, packed as 0xRRGGBB.
	/// </summary>
	private static Color FromRGB(int rgb)
	{
		return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
	}

	private static GameObject LoadPart(CharacterBase character, Equipment equipment)
	{
		var prefab = ResourceHelper.LoadPrefab(E_BUNDLE_TYPE.CharacterEquipment, equipment.BundleNumber, "Equip/" + equipment.Name + ".prefab");
		if (prefab == null)
			return null;
		var part = UnityEngine.Object.Instantiate(prefab);
		part.name = equipment.Name;
		character.ShareBones(part);
		character.SetEquipmentResource(equipment.Socket, new CharacterBase.EquipmentResource(equipment.Name) { gameObject = part });
		return part;
	}
}
