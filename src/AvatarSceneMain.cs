/*
 * Sets up and runs the avatar-maker scene: Awake hands the scene to GameManager and builds the
 * world environment, then registers the component for both input and world events. OnDestroy
 * undoes both registrations. Start announces the scene change, applies the avatar-maker camera
 * preset while the maker object is inactive, re-enables and resets the maker, and applies the sky
 * one frame later. Horizontal drags turn the player character. Every input and event handler
 * reports the input or message as not consumed, so other listeners still receive it.
 */
using UnityEngine;
using System.Collections;
using QuavaRix.Blueprint;

public class AvatarSceneMain : MonoBehaviour, EventListener, InputListener
{
    public AvatarMaker makeoverHandler;

    public Camera camera;
    public Light light;

    /// <summary>
    /// Screen position of the previous touch sample, used by OnTouchMove to compute the horizontal
    /// drag delta between frames.
    /// </summary>
    private Vector3 lastTouchPos;

    // ------------------------------------------------------

    void Awake()
    {
        // GameManager.Awake runs before InitWorldEnvironment, which receives this scene's camera
        // and light.
        GameManager.Awake(this);
        GameManager.Scene.InitWorldEnvironment(camera, light);

        // Both registrations here must match the removals in OnDestroy so the managers never keep
        // a destroyed listener.
        InputManager.Instance.AddInputListener(this, false);
        ManagerBase<WorldEventManager>.Instance.AddEventListener(this);

        SoundManager.Instance.PlayBgmAndAmbienceSound();
    }

    void OnDestroy()
    {
        ManagerBase<WorldEventManager>.Instance.RemoveEventListener(this);
        ManagerBase<InputManager>.Instance.RemoveInputListener(this);
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Start runs after every Awake, so the managers registered above are ready when the
        // scene-change event is sent.
        GameManager.Start();

        ManagerBase<EventLogManager>.Instance.FirstTimeExperience("avatar_scene_enter");
        ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.SCENE_CHANGED, new SceneChangedEventArgs(SceneType.Avatar));

        // The maker is kept inactive while the camera preset is applied and flushed, then
        // reactivated and reset with no gender chosen.
        makeoverHandler.gameObject.SetActive(false);

        GameManager.Scene.CameraController.ApplyPreset(E_CAMERA_STATE.AvatarMaker);
        GameManager.Scene.CameraController.FlushCamera();

        makeoverHandler.gameObject.SetActive(true);

        makeoverHandler.Reset(Gender.Undefined);

        // Waits one frame before the sky state is applied.
        yield return null;

        GameManager.Scene.EnvironmentController.ApplyEnvironment(E_SKY_STATE.SceneAvatar);
    }

    public void BackToFrontmenu()
    {
        GameManager.LoadLevel("FrontendMenu");
    }

    // Update is called once per frame
    void Update()
    {
        GameManager.Update();
    }

    void OnApplicationFocus(bool focus)
    {
        GameManager.OnApplicationFocus(focus);
    }

    void OnApplicationPause(bool pause)
    {
        GameManager.OnApplicationPause(pause);
    }

    void OnApplicationQuit()
    {
        GameManager.OnApplicationQuit();
    }

    #region InputListener

    /// <summary>
    /// Returning false leaves direct touches to other listeners.
    /// </summary>
    public bool OnTouchDirect(RaycastHit hitInfo)
    {
        return false;
    }

    public InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
    {
        lastTouchPos = screenPos;
        return InputResult.Fallback;
    }

    public InputResult OnTouchMove(Ray ray, Vector3 screenPos)
    {
        // A drag of 30 pixels to the right gives delta 30 and lowers targetAngle by 10; a leftward
        // drag raises it. Nothing happens while no player character exists.
        float delta = screenPos.x - lastTouchPos.x;
        PlayerCharacter pc = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
        if (pc != null)
            pc.targetAngle -= (delta / 3.0f);
        lastTouchPos = screenPos;
        return InputResult.Fallback;
    }

    public InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
    {
        return InputResult.Fallback;
    }

    public InputResult OnZoom(float zoom_rate)
    {
        return InputResult.Fallback;
    }

    public InputResult OnRotate(float delta_angle)
    {
        return InputResult.Fallback;
    }

    #endregion InputListener

    #region EventListener

    public virtual bool OnMessage(EventBase msg)
    {
        switch (msg)
        {
            case WorldEvent worldEvent:
                switch ((E_WORLD_EVENT)worldEvent.MsgType)
                {
                    case E_WORLD_EVENT.SCENE_CHANGED:
                        {
                            var sceneChangedEvent = (SceneChangedEventArgs)worldEvent.GetParam(0);
                            // Both outcomes of this check end in returning false, so the message
                            // is never marked as handled.
                            if (sceneChangedEvent.sceneType != SceneType.Avatar) return false;
                            break;
                        }
                }
                break;
        }

        return false;
    }

    #endregion EventListener
}
