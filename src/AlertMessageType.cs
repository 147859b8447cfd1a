/*
 * Defines the three categories an alert message can be shown as.
 */
using UnityEngine;

public enum AlertMessageType
{
	Info,
	Prohibition,
	Guidance
}
