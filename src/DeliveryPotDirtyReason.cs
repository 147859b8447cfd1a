/*
 * Bit flags let reasons combine; SceneChanged plus LevelUp gives 1|2 = 3.
 */
using System;
using UnityEngine;

[Flags]
public enum DeliveryPotDirtyReason
{
	None					= 0,
	SceneChanged			= 1 << 0,
	LevelUp					= 1 << 1,
	DragonAdd				= 1 << 2,
	DragonLeave				= 1 << 3,
	DragonCall				= 1 << 4,
}
