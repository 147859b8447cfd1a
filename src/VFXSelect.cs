/*
 * Highlights an object by swapping its renderer to a rim-lit selected material chosen from the
 * original shader's name, then restores the original and destroys that material on deselect. Play
 * keeps the highlight until DeselectTargetFX or disable, while PlayOnce removes it after one
 * second. The playing flag blocks a second selection and is read through IsPlaying by the
 * transparency components, which pause fading while it is set.
 */
using UnityEngine;
using System.Collections;


public class VFXSelect : MonoBehaviour
{
    Material originalMaterial;
    bool playing = false;

    private void Awake()
    {
        // The shared asset is cached so deselect can restore it and tell it apart from the
        // generated material.
        originalMaterial = GetComponent<Renderer>().sharedMaterial;
    }

    public bool IsPlaying()
    {
        return playing;
    }

    public void Play()
    {
        SelectTargetFX(false);
    }

    public void PlayOnce()
    {
        SelectTargetFX(true);
    }

    void SelectTargetFX(bool once)
	{
        if (originalMaterial == null)
        {
            return;
        }

        if (playing)
        {
            return;
        }

        // Checks run in order on substring matches, so any shader name containing Tree takes this
        // branch whatever else it contains.
        if (originalMaterial.shader.name.Contains("Tree"))
        {
            Material material = new Material(originalMaterial);
            material.EnableKeyword("RIMLIGHT_ON");
            material.EnableKeyword("SELECTVFX_ON");
            // Rim colour 131/255, about 0.514 on each channel, a mid grey used by every branch.
            material.SetColor("_RimColor", new Color(131f / 255f, 131f / 255f, 131f / 255f));
            GetComponent<Renderer>().material = material;
        }
        else if(originalMaterial.shader.name.Contains("Window Frame"))
        {
            Material material = new Material(Shader.Find("Custom/Window Frame - Selected"));
            material.CopyPropertiesFromMaterial(originalMaterial);
            material.SetFloat("_Alpha", 1f);
            material.SetColor("_RimColor", new Color(131f / 255f, 131f / 255f, 131f / 255f));
            GetComponent<Renderer>().material = material;
        }
        else if (originalMaterial.shader.name.Contains("Prop - (2Tex) Illum"))
        {
            Material material = new Material(Shader.Find("Custom/Prop - (2Tex) Illum Selected"));
            material.CopyPropertiesFromMaterial(originalMaterial);
            material.SetColor("_RimColor", new Color(131f / 255f, 131f / 255f, 131f / 255f));
            GetComponent<Renderer>().material = material;
        }
        else if (originalMaterial.shader.name.Contains("Prop - (2Tex, 3CH) Illum"))
        {
            // These two shader families get no highlight, and playing stays false, so IsPlaying
            // reports nothing to wait for.
            return;
        }
        else if (originalMaterial.shader.name.Contains("Prop - Normal Rim"))
        {
            return;
        }
        else
        {
            Material material = new Material(Shader.Find("Custom/Prop - Selected"));
            material.CopyPropertiesFromMaterial(originalMaterial);
            material.SetFloat("_Alpha", 1f);
            material.SetColor("_RimColor", new Color(131f / 255f, 131f / 255f, 131f / 255f));
            GetComponent<Renderer>().material = material;
        }

        playing = true;
        if (once)
        {
            // Single plays restore the original after 1 second.
            StartCoroutine(WaitAndStopFX(1f));
        }
    }

    IEnumerator WaitAndStopFX(float time)
    {
        yield return new WaitForSeconds(time);
        DeselectTargetFX();
    }

    public void DeselectTargetFX()
    {
        if (originalMaterial == null)
        {
            return;
        }

        Renderer rend = GetComponent<Renderer>();
        if (playing && rend.sharedMaterial != originalMaterial)
        {
            // Only the material built in SelectTargetFX is destroyed; the comparison keeps the
            // shared original from being destroyed.
            Destroy(rend.sharedMaterial);
        }

        playing = false;
        // Playing is cleared even when nothing was selected, so repeated calls just reassign the
        // original.
        rend.material = originalMaterial;
    }

    private void OnDisable()
    {
        DeselectTargetFX();
    }
}
