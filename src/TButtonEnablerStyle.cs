/*
 * Greys one UIWidget out and restores it, remembering the colors it overwrites. SetDisabled saves
 * the label or widget colors and replaces them with their luminance; for a texture it sets a
 * grayscale shader's _Ratio to 1. SetEnabled puts the saved colors back or sets _Ratio to 0. Both
 * return early when the widget is already in the requested state, so saved colors are never
 * replaced by greyed ones.
 */
using UnityEngine;

public class TButtonEnablerStyle : MonoBehaviour
{
    public UIWidget target;

    private Color color;
    private Color effectColor;

    /// <summary>
    /// Starts true, so a SetEnabled call before any SetDisabled does nothing, and colors are
    /// captured only by SetDisabled.
    /// </summary>
    bool enabledNow = true;

    public void SetEnabled()
    {
        if (enabledNow)
            return;

        if(target is UILabel)
        {
            var label = target as UILabel;
            label.color = color;
            label.effectColor = effectColor;
        }
        else if(target is UITexture)
        {
            var texture = target as UITexture;

            if(texture.material == null)
            {
                // A texture with no material gets a grayscale material that shares its main
                // texture. Both states then reuse that material.
                texture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
                texture.material.mainTexture = texture.mainTexture;
            }

            texture.material.SetFloat("_Ratio", 0.0f);
            texture.SetDirty();
            if(texture.panel != null)
                texture.panel.RebuildAllDrawCalls();
        }
        else
        {
            target.color = color;
        }

        enabledNow = true;
    }

    public void SetDisabled()
    {
        if (!enabledNow)
            return;

        if (target is UILabel)
        {
            var label = target as UILabel;
            color = label.color;
            effectColor = label.effectColor;
            
            // The original colors stay in the fields for SetEnabled, and the label shows their
            // luminance.
            label.color = color.Luminance();
            label.effectColor = effectColor.Luminance();
        }
        else if (target is UITexture)
        {
            var texture = target as UITexture;

            if (texture.material == null)
            {
                texture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
                texture.material.mainTexture = texture.mainTexture;
            }

            texture.material.SetFloat("_Ratio", 1.0f);
            texture.SetDirty();
            if (texture.panel != null)
                texture.panel.RebuildAllDrawCalls();
        }
        else
        {
            color = target.color;
            target.color = color.Luminance();
        }

        enabledNow = false;
    }
}
