/*
 * Drives the _Alpha of one glow renderer and a list of others from a single ratio, and turns them
 * off when the ratio is exactly 0. UpdateRatio reapplies only when the ratio differs from the last
 * one applied, and Start applies the inspector value once.
 */
using System.Collections.Generic;
using UnityEngine;

public class VFXGlow : MonoBehaviour
{
    public Renderer glow;
    public List<Renderer> glows;
    public float ratio;
    /// <summary>
    /// Starts at -1, so the first UpdateRatio with any ratio other than -1 always applies.
    /// </summary>
    float currentRatio = -1.0f;

    private void Start()
    {
        UpdateGlowEffect();
    }

    public void UpdateRatio(float ratio)
    {
        if (currentRatio != ratio)
        {
            this.ratio = ratio;
            UpdateGlowEffect();
        }
    }

    [ContextMenu("Update")]
    void UpdateGlowEffect()
    {
        // The ratio goes to _Alpha as given, without clamping.
        float truncatedRatio = ratio;
        if (glow != null)
        {
            if (ratio == 0f)
            {
                glow.enabled = false;
            }
            else if (glow.enabled == false)
                glow.enabled = true;

            glow.material.SetFloat("_Alpha", truncatedRatio);
        }

        if (glows != null)
        {
            for (int i = 0; i < glows.Count; ++i)
            {
                Renderer renderer = glows[i];
                if (renderer == null)
                {
                    // Null entries are skipped so the remaining renderers still update.
                    continue;
                }

                if (ratio == 0f)
                {
                    renderer.enabled = false;
                }
                else if (renderer.enabled == false)
                    renderer.enabled = true;

                renderer.material.SetFloat("_Alpha", truncatedRatio);
            }
        }

        currentRatio = ratio;
    }
}
