/*
 * Scales one light and a list of lights by a shared ratio, each against its own base intensity,
 * and turns them off when the ratio is exactly 0. UpdateRatio reapplies only when the value
 * changes from the last one applied, and Start applies the inspector ratio.
 */
using System.Collections.Generic;
using UnityEngine;

public class VFXLight : MonoBehaviour
{
    [System.Serializable]
    public class VFXLightSetting
    {
        public Light light;
        /// <summary>
        /// This light's intensity at ratio 1.
        /// </summary>
        public float intensity;
    }
    public Light light;
    public float intensity;
    public List<VFXLightSetting> lights;
    public float ratio;
    float currentRatio = -1.0f;

    private void Start()
    {
        UpdateLight();
    }

    public void UpdateRatio(float ratio)
    {
        if (currentRatio != ratio)
        {
            this.ratio = ratio;
            UpdateLight();
        }
    }

    [ContextMenu("Update")]
    void UpdateLight()
    {
        // Clamped to 0..1: intensity 2 gives 1 at ratio 0.5 and 2 at ratio 1.5. A negative ratio
        // gives intensity 0 but leaves the light enabled, since only exactly 0 disables it.
        float truncatedRatio = Mathf.Clamp01(ratio);
        if (light != null)
        {
            light.intensity = intensity * truncatedRatio;
            if (ratio == 0f)
            {
                light.enabled = false;
            }
            else if (light.enabled == false)
                light.enabled = true;
        }

        if (lights != null)
        {
            for (int i = 0; i < lights.Count; ++i)
            {
                VFXLightSetting lightSetting = lights[i];
                // Entries with no light are skipped; the entry itself is not null-checked.
                if (lightSetting.light == null)
                {
                    continue;
                }

                lightSetting.light.intensity = lightSetting.intensity * truncatedRatio;

                if (ratio == 0f)
                {
                    lightSetting.light.enabled = false;
                }
                else if (lightSetting.light.enabled == false)
                    lightSetting.light.enabled = true;
            }
        }

        currentRatio = ratio;
    }
}
