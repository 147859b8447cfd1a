/*
 * Fades a renderer out over a given time by driving its material's _Alpha from 1 to 0 in a
 * coroutine. Before that, Prop and Tree shaders are swapped for their transparent variants, copied
 * from the original material. EndVFX, which also runs on disable, puts the original shared
 * material back.
 */
using UnityEngine;
using System.Collections;

public class VFXFadeOut : MonoBehaviour {

    Material originalMaterial;

    private void Awake()
    {
        // The shared asset is cached so EndVFX can restore it.
        originalMaterial = GetComponent<Renderer>().sharedMaterial;
    }

    public void StartVFX(float time)
	{
        if (originalMaterial == null)
        {
            return;
        }

        if (originalMaterial.shader.name.Contains("Prop"))
        {
            Material material = new Material(Shader.Find("Custom/Prop - Transparent"));
            material.CopyPropertiesFromMaterial(originalMaterial);
            material.SetFloat("_Alpha", 1f);
            GetComponent<Renderer>().material = material;
        }
        else if (originalMaterial.shader.name.Contains("Tree"))
        {
            Material material = new Material(Shader.Find("Custom/Tree - Transparent"));
            material.CopyPropertiesFromMaterial(originalMaterial);
            material.SetFloat("_Alpha", 1f);
            GetComponent<Renderer>().material = material;
        }

        // For any other shader, .material gives this renderer's own instance of its current
        // material, which is faded as it is.
        StartCoroutine(Play(GetComponent<Renderer>().material, time));
    }

    IEnumerator Play(Material material, float time)
    {
        float startTime = Time.time;
        float t = 0;
        do
        {
            // Example: with time 2, half a second in gives t 0.25 and _Alpha 0.75; the loop ends
            // on the frame t reaches 1, after writing 0.
            t = Mathf.Clamp01((Time.time - startTime) / time);
            material.SetFloat("_Alpha", 1f - t);
            yield return null;
        } while (t < 1f);
    }

    public void EndVFX()
	{
        if (originalMaterial == null)
        {
            return;
        }

        GetComponent<Renderer>().material = originalMaterial;
    }

    private void OnDisable()
    {
        EndVFX();
    }
}
