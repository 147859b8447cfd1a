/*
 * Each frame copies alpha onto the assigned widget, overriding any other alpha changes.
 */
using UnityEngine;

public class TWidgetAlpha : MonoBehaviour
{
    public UIWidget widget;
    public float alpha = 1.0f;

    void Update()
    {
        if (widget != null)
        {
            widget.alpha = alpha;
        }
    }
}
