using UnityEngine;

/// <summary>
/// Receives the touches that InputManager dispatches. OnTouchDirect gets the raycast hit of a tap
/// first; returning true consumes it.
/// </summary>
public interface InputListener
{
	bool OnTouchDirect(RaycastHit hitInfo);

	InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos);

	InputResult OnTouchMove(Ray ray, Vector3 screenPos);

	InputResult OnTouchEnd(Ray ray, Vector3 screenPos);

	InputResult OnZoom(float zoom_rate);

	InputResult OnRotate(float delta_angle);
}
