using UnityEngine;


/// <summary>
/// VFX를 클릭(TouchEffect) 했을때 처리하도록 도와줌
/// </summary>
public abstract class TouchableFX : MonoBehaviour
{
    public abstract void OnClick();
}
