/*
 * Acts as an inspector trigger: when updateNow is set, the next Update installs this object as the
 * parent character's body equipment, tints its skin, passes it to ShareBones and clears the flag,
 * so each trigger runs once.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class EquipBody : MonoBehaviour
{
	public bool updateNow;
	public Color skinTintColor = Color.white;
	public Color skinSpecularColor = Color.white;
	public float skinShininess = 0;

	void Update () 
	{
		if(updateNow)
		{
			var character = GetComponentInParent<CharacterBase>();
			character.SetEquipmentResource(Socket.Body, new CharacterBase.EquipmentResource(gameObject.name){gameObject = gameObject});
			CharacterHelper.SetBodySkinColor(gameObject, skinTintColor, 4f);
			character.ShareBones(gameObject);
			updateNow = false;
		}
	}
}
