/*
 * Fades an object's materials between opaque and a minimum alpha while something keeps calling
 * Hide. Hide sets a flag and, on its first call, collects this object's Renderer. Update then
 * switches to the Transparent shader and lowers _Alpha, or raises it again and goes back to the
 * Opaque shader once alpha reaches 1. The flag clears itself 0.1 seconds after the last Hide, so
 * callers must keep calling Hide to hold the fade, and fading pauses while a VFXSelect on the same
 * object is playing.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 가림벽이 투명해지는 처리
/// </summary>
public class VFXTransparent : MonoBehaviour
{
    /// <summary>
    /// Floor for alpha while hidden; falling from 1.0 at changeSpeed 3 per second reaches it in
    /// about 0.27 seconds.
    /// </summary>
    private const float minAlphaValue = 0.2f;
    private const float maxAlphaValue = 1.0f;
    private const float changeSpeed = 3.0f;
    /// <summary>
    /// Seconds allowed between Hide calls before hide clears on its own.
    /// </summary>
    public const float HiddenPeriod = 0.1f;

    public Shader Opaque;
    public Shader Transparent;

    public enum STATE
    {
        E_OPAQUE = 0,
        E_TRANSPARENT,
    };

    public STATE state = STATE.E_OPAQUE;

    protected float alpha = 1.0f;
    protected bool hide = false;
    protected float checkAutoUnhideTime = 0.0f;

    /// <summary>
    /// Stays null until the first Hide; while null, Update only runs the unhide timer.
    /// </summary>
    protected List<Renderer> renderers;

    VFXSelect cachedVfxSelect;

    void OnEnable()
	{
        hide = false;
        SetState(STATE.E_OPAQUE);
    }

    /// <summary>
    /// Hide resets the same timer, so each call buys a fresh 0.1 seconds.
    /// </summary>
    private void CheckAutoUnhide()
	{
        checkAutoUnhideTime += Time.deltaTime;
        if (checkAutoUnhideTime > HiddenPeriod)
        {
            checkAutoUnhideTime = 0.0f;
            OnAutoUnhide();
        }
    }

    private void Update()
    {
        if (renderers == null)
        {
            CheckAutoUnhide();
            return;
        }
            

        if (hide == true)
        {
            if (cachedVfxSelect != null)
            {
                if (cachedVfxSelect.IsPlaying())
                {
                    // Returning here also skips CheckAutoUnhide, so hide stays set for as long as
                    // the selection effect plays.
                    return;
                }
            }

            SetState(STATE.E_TRANSPARENT);
            if (alpha > minAlphaValue)
            {
                alpha -= (Time.deltaTime * changeSpeed);
                if (alpha < minAlphaValue)
                {
                    alpha = minAlphaValue;
                }
                for (int i = 0; i < renderers.Count; ++i)
                {
                    Material[] materials = renderers[i].materials;
                    for (int j = 0; j < materials.Length; ++j)
                    {
                        materials[j].SetFloat("_Alpha", alpha);
                        // Cutoff follows alpha minus 0.05, capped at 0.5: at alpha 1 it is 0.5,
                        // and at the 0.2 floor it is 0.15.
                        materials[j].SetFloat("_Cutoff", Mathf.Clamp(alpha - 0.05f, 0.0f, 0.5f));
                    }
                }
            }
        }
        else
        {
            if (alpha < maxAlphaValue)
            {
                // Fades back in at 1 per second, three times slower than fading out, so from 0.2
                // it takes 0.8 seconds.
                alpha += Time.deltaTime;
                if (alpha > maxAlphaValue)
                {
                    alpha = maxAlphaValue;
                    SetState(STATE.E_OPAQUE);
                }

                for (int i = 0; i < renderers.Count; ++i)
                {
                    Material[] materials = renderers[i].materials;
                    for (int j = 0; j < materials.Length; ++j)
                    {
                        materials[j].SetFloat("_Alpha", alpha);
                    }
                }
            }
        }

        CheckAutoUnhide();
    }

    void OnAutoUnhide()
    {
        if (hide)
        {
            hide = false;
        }
    }

    public void Hide()
    {
        hide = true;
        checkAutoUnhideTime = 0.0f;

        if (cachedVfxSelect == null)
        {
            cachedVfxSelect = GetComponent<VFXSelect>();
        }

        if (renderers == null)
        {
            renderers = new List<Renderer>();

            Renderer meshRenderer = GetComponent<Renderer>();
            if (meshRenderer != null)
            {
                renderers.Add(meshRenderer);
            }
        }
    }

    /// <summary>
    /// Also true during the fade back in, since the state returns to opaque only when alpha reaches
    /// 1.
    /// </summary>
    public bool IsHidden()
    {
        if (state == STATE.E_TRANSPARENT)
            return true;

        return false;
    }

    void SetShader(Shader shader)
    {
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Count; ++i)
            {
                // .materials returns this renderer's own material instances, so shader swaps do
                // not change the shared assets.
                Material[] materials = renderers[i].materials;
                for (int j = 0; j < materials.Length; ++j)
                {
                    materials[j].shader = shader;
                }
            }
        }
    }

    void SetState(STATE state)
    {
        // Skipping an unchanged state keeps Update from reassigning shaders on every frame.
        if (this.state == state)
            return;


        this.state = state;
        // The state changes even when the matching shader field is null; then only the flag moves
        // and the materials keep their shader.
        if (Opaque != null && state == STATE.E_OPAQUE)
        {
            SetShader(Opaque);
            alpha = 1f;
        }
        else if (Transparent != null && state == STATE.E_TRANSPARENT)
        {
            SetShader(Transparent);
        }
    }
}
