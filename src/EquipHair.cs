/*
 * Acts as an inspector trigger for hair: on the frame updateNow is set, this object is registered
 * as the parent character's hair and passed to ShareBones. It is then recoloured with the three
 * colours and the rim settings, and the flag is cleared so each trigger runs once.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class EquipHair : MonoBehaviour
{
	public bool updateNow;
	public Color color1 = Color.black;
	public Color color2 = Color.black;
	public Color color3 = Color.black;
	public Color rimColor = Color.blue;
	public float rimPower;

	void Update () 
	{
		if(updateNow)
		{
			var character = GetComponentInParent<CharacterBase>();
			character.SetEquipmentResource(Socket.Hair, new CharacterBase.EquipmentResource(gameObject.name){gameObject = gameObject});
			character.ShareBones(gameObject);
			character.ChangeHairColor(color1, color2, color3, rimColor, rimPower);
			updateNow = false;
		}
	}
}
