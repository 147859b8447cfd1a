/// <summary>
/// Layer 정의.
/// </summary>
using UnityEngine;

/// <summary>
/// Layer indices are looked up by name when the class is first used. A layer name missing from the
/// project settings gives -1, and shifting by -1 sets bit 31 of a mask.
/// </summary>
public static class LayerDef
{
	/// <summary>
	/// defualt를 제외하고 builit-in 값들과 겹치지 않도록 8부터 정의
	/// --- building-in
	/// 8, Ground - 이동, 사용, 설치가 모두 가능
	/// 9, Water - 이동이 불가능
	/// 10, Touchable - 설치물의 충돌 표현은 없이 눌리기만 가능
	/// 11, Collision_Touchable - 설치물의 충돌 표현이 있고, 눌리기도 가능
	/// 12, Collision - 설치물의 충돌 표현이 있고, 눌리지도 않음
	/// 13, Stackable - 설치물에 올라갈 수 있고, 충돌 표현이 있고, 눌리지도 않음
	/// 14, Mountable - 설치물에 올라갈 수 있고, 충돌 표현이 있고, 눌리지도 않음
	/// 15, Mountable_Stackable - 설치물에 올라갈 수 있고, 충돌 표현이 있고, 눌리지도 않음
	/// 16, Stackable_Touchable - 설치물에 올라갈 수 있고, 충돌 표현이 있고, 눌리지도 않음
	/// 17, Mountable_Stackable_Touchable - 설치물에 올라갈 수 있고, 충돌 표현이 있고, 눌리지도 않음
	/// 18, Place_Selected - 선택되어 강조된 설치물
	/// 19, Overlay - 앞에 겹쳐 있어 간섭이 가능한 설치물
	/// 20, Overlay_Touchable - 앞에 겹쳐 있어 간섭이 가능하면서 선택까지 가능한 설치물
	/// --- etc
	/// 21, Character - 캐릭터
	/// 22, GUI - z값 무시의 UI
	/// 23, GUIHUD - HUD, 물리충돌이 없고 UI마지막에 출력, 레이캐스팅이 안됨
	/// 24, GUI3D - 3D Object의 UI
	/// 25, GUIOverlay - HUD 상단에 보이는 UI
	/// </summary>

	public static int ground = LayerMask.NameToLayer("Ground");
	public static int water = LayerMask.NameToLayer("Water");
	public static int touchable = LayerMask.NameToLayer("Touchable");
	public static int collision_touchable = LayerMask.NameToLayer("Collision_Touchable");
	public static int collision = LayerMask.NameToLayer("Collision");
	public static int mountable = LayerMask.NameToLayer("Mountable");
	public static int stackable = LayerMask.NameToLayer("Stackable");
	public static int mountable_stackable = LayerMask.NameToLayer("Mountable_Stackable");
	public static int stackable_touchable = LayerMask.NameToLayer("Stackable_Touchable");
	public static int mountable_stackable_touchable = LayerMask.NameToLayer("Mountable_Stackable_Touchable");
	public static int place_selected = LayerMask.NameToLayer("Place_Selected");
	public static int overlay = LayerMask.NameToLayer("Overlay");
	public static int overlay_touchable = LayerMask.NameToLayer("Overlay_Touchable");
	public static int character = LayerMask.NameToLayer("Character");
	public static int gui = LayerMask.NameToLayer("GUI");
	public static int guiHud = LayerMask.NameToLayer("GUIHud");
	public static int gui3D = LayerMask.NameToLayer("GUI3D");
	public static int guiOverlay = LayerMask.NameToLayer("GUIOverlay");

	public static int maskForNone = 0;
	/// <summary>
	/// "GUIPhysics" has no field of its own and appears only in this mask.
	/// </summary>
	public static int maskForGUI = 1 << LayerMask.NameToLayer("GUI") |
		1 << LayerMask.NameToLayer("GUIPhysics") | 1 << LayerMask.NameToLayer("GUIHud") | 1 << LayerMask.NameToLayer("GUIOverlay");
	/// <summary>
	/// Layers that can take a press. This includes place_selected, so a highlighted placement stays
	/// pressable.
	/// </summary>
	public static int maskForTouch =
		1 << touchable | 1 << collision_touchable |
		1 << stackable_touchable | 1 << mountable_stackable_touchable |
		1 << place_selected |
		1 << overlay_touchable;
	public static int maskForHUD = 1 << LayerMask.NameToLayer("GUIHud");
	/// <summary>
	/// Layers whose placements have collision, taken from the layer list above. water, touchable,
	/// overlay and place_selected are left out.
	/// </summary>
	public static int maskForProp = 1 << collision | 1 << mountable | 1 << stackable | 1 << mountable_stackable | 1 << collision_touchable | 1 << stackable_touchable | 1 << mountable_stackable_touchable;
	public static int maskForWater = 1 << water;
	public static int maskForGround = 1 << ground;
	/// <summary>
	/// Height probes hit ground, water and every prop layer.
	/// </summary>
	public static int maskForGroundHeight = 1 << ground | 1 << water | maskForProp;
	/// <summary>
	/// Layers a touch can move a character onto. Plain collision, stackable and collision_touchable
	/// are left out.
	/// </summary>
	public static int maskForTouchMove =
		1 << ground | 1 << water | 1 << mountable |
		1 << mountable_stackable | 1 << stackable_touchable | 1 << mountable_stackable_touchable;
	public static int maskForMoveCollision =
		1 << ground | maskForProp;
	/// <summary>
	/// Path checks see only ground and the two plain collision layers, not the mountable or
	/// stackable ones.
	/// </summary>
	public static int maskForMovePathCollision = 
		1 << ground | 1 << collision | 1 << collision_touchable;
	public static int maskForMountableCollision = 
		1 << ground | 1 << mountable | 1 << mountable_stackable | 1 << mountable_stackable_touchable;
	public static int maskForAllCollision = 
		1 << ground | 1 << water | maskForProp;
	/// <summary>
	/// Differs from maskForAllCollision: only mountable props are added, not every prop layer.
	/// </summary>
	public static int maskForAllPathCollision =
		1 << ground | 1 << water | maskForMountableCollision;
	public static int maskForPlaceHang =
		1 << ground | 1 << collision;
	public static int maskForPlace =
		1 << ground;
}
