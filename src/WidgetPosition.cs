/*
 * Inspector settings that place a widget: panel, anchor and offset.
 */
using UnityEngine;

public class WidgetPosition : MonoBehaviour
{
    public PanelType panel = PanelType.Undefined;
    public WidgetAnchor anchor = WidgetAnchor.Undefined;
    public Vector2 offset = Vector2.zero;
}
