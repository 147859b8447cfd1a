/*
 * Holds a UITexture target together with normal, hover and pressed sprite names; Start fills an
 * unassigned target with the first UITexture found on this object or its children.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TTextureButton : MonoBehaviour
{
    public UITexture target;

    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;


    void OnEnable()
    {
        if (target != null)
        {
        }
    }

    // Use this for initialization
    void Start ()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UITexture>();
        }
    }

    void OnHover(bool isOver)
    {
        // Acts only while the component is enabled and a target exists.
        if (enabled)
        {
            if (target != null)
            {
            }
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled)
        {
            if (target != null)
            {
            }
        }
    }
}
