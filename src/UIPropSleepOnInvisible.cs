/*
 * Turns the child LookAtCamera and UITweener components on while this object's renderer is seen by
 * a camera and off while it is not, using Unity's OnBecameVisible and OnBecameInvisible callbacks,
 * which need a Renderer on this GameObject.
 */
using UnityEngine;


public class UIPropSleepOnInvisible : MonoBehaviour
{
    LookAtCamera lookAtCamera;
    UITweener[] uiTweeners;

    void Start()
    {
        lookAtCamera = GetComponentInChildren<LookAtCamera>(true);
        // Passing true also collects components on inactive children; the null checks below cover
        // visibility callbacks that arrive before Start.
        uiTweeners = GetComponentsInChildren<UITweener>(true);
    }

    void OnBecameVisible()
    {
        if (lookAtCamera != null)
        {
            lookAtCamera.enabled = true;
        }
        if (uiTweeners != null)
        {
            for (int i = 0; i < uiTweeners.Length; ++i)
            {
                uiTweeners[i].enabled = true;
            }
        }
    }

    void OnBecameInvisible()
    {
        if (lookAtCamera != null)
        {
            lookAtCamera.enabled = false;
        }
        if (uiTweeners != null)
        {
            for (int i = 0; i < uiTweeners.Length; ++i)
            {
                uiTweeners[i].enabled = false;
            }
        }
    }
}
