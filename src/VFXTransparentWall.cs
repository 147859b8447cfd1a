/*
 * Fades a wall between opaque and a 0.2 alpha floor, like the plain transparency fade, but maps
 * the Indoor shaders to their Transparent variants by exact name and hides itself. Every 0.1
 * seconds OnAutoUnhide clears the hide flag and sets it again through Hide if the camera looks
 * along the wall's offset forward direction. It also turns off the BoxCollider while hidden.
 * SetDirty and Restore push state and alpha to the materials again, and Restore copies both from
 * another wall. Fading pauses while a VFXSelect on the object is playing.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 가림벽이 투명해지는 처리
/// </summary>
public class VFXTransparentWall : MonoBehaviour
{
    private const float minAlphaValue = 0.2f;
    private const float maxAlphaValue = 1.0f;
    private const float changeSpeed = 3.0f;
    public const float HiddenPeriod = 0.1f;

    public enum STATE
    {
        E_OPAQUE = 0,
        E_TRANSPARENT,
    };

    public STATE state = STATE.E_OPAQUE;

    protected float alpha = 1.0f;
    protected bool hide = false;
    protected float checkAutoUnhideTime = 0.0f;

    protected List<Renderer> renderers;

    public Camera camera;
    /// <summary>
    /// Euler angles that rotate transform.forward before it is compared with the camera's forward;
    /// zero uses the wall's own forward.
    /// </summary>
    public Vector3 forwardEulerOffset;
    private BoxCollider boxCollider;
    private VFXSelect cachedVfxSelect;

    void OnEnable()
	{
        hide = false;
        // Not forced, so with the default opaque state nothing changes here, and renderers is
        // still null on first enable anyway.
        SetState(STATE.E_OPAQUE, false);

        if (camera == null)
        {
            // Falls back to the camera controller's target camera; if that is null too,
            // OnAutoUnhide returns early and never clears hide.
            camera = GameManager.Scene.CameraController.targetCamera;
        }
        boxCollider = transform.GetComponent<BoxCollider>();
    }

    private void CheckAutoUnhide()
	{
        checkAutoUnhideTime += Time.deltaTime;
        // This runs even before the first Hide, because Update calls it while renderers is null,
        // and that is how the wall first hides itself.
        if (checkAutoUnhideTime > HiddenPeriod)
        {
            checkAutoUnhideTime = 0.0f;
            OnAutoUnhide();
        }
    }

    void OnAutoUnhide()
    {
        if (camera == null)
        {
            return;
        }

        // Clearing and then maybe re-hiding means hide survives a check only if the facing test
        // still passes.
        if (hide)
        {
            hide = false;
        }

        // autohide
        if (Vector3.Dot(camera.transform.forward, (Quaternion.Euler(forwardEulerOffset) * transform.forward).normalized) >= 0f)
        {
            // A dot product of at least 0 means the directions are at most 90 degrees apart:
            // camera forward (0,0,1) with wall forward (0,0,1) gives 1 and hides, while wall
            // forward (0,0,-1) gives -1 and the wall stays opaque.
            Hide();
        }

        // 컬라이더사용 하고 있는 오브젝트 컬라이더에서 제외 (Raycast Mask 이슈)
        if (boxCollider != null)
        {
            // Runs after the facing test, so the collider follows the flag just worked out.
            boxCollider.enabled = !hide;
        }
    }

    public void Hide()
    {
        hide = true;
        // Resetting the timer gives a full 0.1 seconds before the next check clears the flag.
        checkAutoUnhideTime = 0.0f;

        if (cachedVfxSelect == null)
        {
            cachedVfxSelect = GetComponent<VFXSelect>();
        }
        // The list is built once, from this object's own Renderer only.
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

    public void SetDirty()
    {
        // Forcing reapplies the shader mapping to the current materials even though the state is
        // unchanged; in the opaque state it also resets alpha to 1 before UpdateAlpha writes it.
        SetState(state, true);
        UpdateAlpha();
    }

    void SetState(STATE state, bool forced = false)
    {
        if (forced == false && this.state == state)
            return;


        this.state = state;
        // Both states always act here, because the name mapping needs no assigned shader.
        if (state == STATE.E_OPAQUE)
        {
            SetOpaqueShader();
            alpha = 1f;
        }
        else if (state == STATE.E_TRANSPARENT)
        {
            SetTranparentShader();
        }
    }

    private void SetOpaqueShader()
    {
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Count; ++i)
            {
                Material[] materials = renderers[i].materials;
                for (int j = 0; j < materials.Length; ++j)
                {
                    string shaderName = materials[j].shader.name;
                    // Only exact name matches change; materials on other shaders are left alone,
                    // and ones already converted match nothing, so a repeat has no further effect.
                    if (shaderName == "Custom/Indoor - Transparent")
                    {
                        materials[j].shader = Shader.Find("Custom/Indoor");
                    }
                    else if (shaderName == "Custom/Indoor (3 Masks) - Transparent")
                    {
                        materials[j].shader = Shader.Find("Custom/Indoor (3 Masks)");
                    }
                }
            }
        }
    }
    private void SetTranparentShader()
    {
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Count; ++i)
            {
                Material[] materials = renderers[i].materials;
                for (int j = 0; j < materials.Length; ++j)
                {
                    string shaderName = materials[j].shader.name;
                    if (shaderName == "Custom/Indoor")
                    {
                        materials[j].shader = Shader.Find("Custom/Indoor - Transparent");
                    }
                    else if (shaderName == "Custom/Indoor (3 Masks)")
                    {
                        materials[j].shader = Shader.Find("Custom/Indoor (3 Masks) - Transparent");
                    }

                }
            }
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
                    // Returning early skips CheckAutoUnhide too, so the facing test pauses while
                    // the selection plays.
                    return;
                }
            }

            SetState(STATE.E_TRANSPARENT, false);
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
                        // Same cutoff rule: alpha 1 gives 0.5, and the 0.2 floor gives 0.15.
                        materials[j].SetFloat("_Cutoff", Mathf.Clamp(alpha - 0.05f, 0.0f, 0.5f));
                    }
                }
            }
        }
        else
        {
            if (alpha < maxAlphaValue)
            {
                // Rises at 1 per second, so a full return from 0.2 takes 0.8 seconds; switching to
                // opaque happens only on overshoot.
                alpha += Time.deltaTime;
                if (alpha > maxAlphaValue)
                {
                    alpha = maxAlphaValue;
                    SetState(STATE.E_OPAQUE, false);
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

    public void Restore(VFXTransparentWall vfx)
    {
        if (renderers == null)
        {
            // A wall that has never been hidden has no renderer list, so nothing is restored.
            return;
        }

        // Forced so the copied state's shaders are applied even when this wall already holds that
        // state; alpha is copied afterwards because an opaque SetState resets it to 1.
        SetState(vfx.state, true);
        this.alpha = vfx.alpha;
        UpdateAlpha();
    }

    void UpdateAlpha()
    {
        if (renderers == null)
        {
            return;
        }

        for (int i = 0; i < renderers.Count; ++i)
        {
            Material[] materials = renderers[i].materials;

            // _Cutoff is written only in the transparent state, as in Update, which sets it only
            // while fading out.
            if (state == STATE.E_TRANSPARENT)
            {
                for (int j = 0; j < materials.Length; ++j)
                {
                    materials[j].SetFloat("_Alpha", alpha);
                    materials[j].SetFloat("_Cutoff", Mathf.Clamp(alpha - 0.05f, 0.0f, 0.5f));
                }
            }
            else
            {
                for (int j = 0; j < materials.Length; ++j)
                {
                    materials[j].SetFloat("_Alpha", alpha);
                }
            }
        }
    }
}
