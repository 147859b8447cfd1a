using UnityEngine;

/// <summary>
/// Keeps a UI object on a side or corner of the screen, moved inward by the screen's safe area
/// (e.g. past a notch) and by its own offset in UI units.
/// </summary>
public class TAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
	public Vector2 offset;

	private void Update()
	{
		WidgetManager widgets = ManagerBase<WidgetManager>.Instance;
		float halfWidth = widgets.GetWidth() * 0.5f;
		float halfHeight = widgets.GetHeight() * 0.5f;
		Vector2 pos = Vector2.zero;
		switch (this.side)
		{
		case Side.BottomLeft:
			pos = new Vector2(-halfWidth, -halfHeight);
			break;
		case Side.Left:
			pos = new Vector2(-halfWidth, 0f);
			break;
		case Side.TopLeft:
			pos = new Vector2(-halfWidth, halfHeight);
			break;
		case Side.Top:
			pos = new Vector2(0f, halfHeight);
			break;
		case Side.TopRight:
			pos = new Vector2(halfWidth, halfHeight);
			break;
		case Side.Right:
			pos = new Vector2(halfWidth, 0f);
			break;
		case Side.BottomRight:
			pos = new Vector2(halfWidth, -halfHeight);
			break;
		case Side.Bottom:
			pos = new Vector2(0f, -halfHeight);
			break;
		}
		pos += GUIUtil.GetPixelOffsetOfSafeArea(this.gameObject, this.side) + this.offset;
		this.transform.localPosition = new Vector3(pos.x, pos.y, this.transform.localPosition.z);
	}
}
