/*
 * Runs a two-phase scene transition through one of two child transition components. FadeOut picks
 * the Unity-based component for the building enter and leave modes, passing a localized message,
 * and the NGUI one for every other mode; it stores the mode so the later FadeIn uses the same
 * component. Each phase moves the UI manager through its pre, during and post transition states
 * and sets the widget manager's scene FX state to Play. The OnAlways callback later sets that
 * state to Finish. The object survives scene loads until DestroyAll destroys it.
 */
using UnityEngine;
using Core;

public class UISceneTransition : MonoBehaviour {

	SceneTransitionNGUI ngui;
	SceneTransitionUnity unity;


    /// <summary>
    /// Written only by FadeOut and read by FadeIn. Calling FadeIn before any FadeOut branches on
    /// the enum's default value.
    /// </summary>
    SceneTransitionMode currentTransition;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
		// Passing true also finds components on inactive child objects, so the transition views
		// can stay disabled until used.
		ngui = GetComponentInChildren<SceneTransitionNGUI>(true);
		unity = GetComponentInChildren<SceneTransitionUnity>(true);
	}


	public void Show(){
		ngui.Show ();
	}

	public void FadeOut(SceneTransitionMode mode,bool destroyOnFinish){

        ManagerBase<UIManager>.Instance.ChangeState(new UIStateTransitionPre());
        ManagerBase<SoundManager>.Instance.StopAmbience();

        ManagerBase<WidgetManager>.Instance.sceneFXState = SceneFXState.Play;

        currentTransition = mode;

        switch (currentTransition)
        {
            case SceneTransitionMode.Wait_EnterBuilding:
            case SceneTransitionMode.Wait_LeaveBuilding:
                {
                    // The mode's enum name serves as the UI string key, so each of the two modes
                    // shows its own text.
                    string str = StringUtil.GetUIString(currentTransition.ToString());

                    unity.FadeOut(str, GOAction.New(this.gameObject).OnLive(OnFinishFadeOut).OnAlways(() =>
                    {
                        OnFinish(false);
                    }));
                    break;
                }
            default:
                {
                    ngui.FadeOut(GOAction.New(this.gameObject).OnLive(OnFinishFadeOut).OnAlways(() =>
                            {
                                OnFinish(false);
                            }));

                    break;
                }
        }
	}

	void OnFinishFadeOut() {
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateTransition());

        Debug.Log("OnFinishFadeOut");
	}

	public void FadeIn(Core.Action onFinishedFadeOut = null){
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateTransitionPost ());
        ManagerBase<SkyManager>.Instance.UpdateSky();
        ManagerBase<SoundManager>.Instance.PlayBgmAndAmbienceSound();

        ManagerBase<WidgetManager>.Instance.sceneFXState = SceneFXState.Play;

        // Branching on the mode stored by FadeOut keeps the fade-in on the same component that
        // faded out.
        switch (currentTransition)
        {
            case SceneTransitionMode.Wait_EnterBuilding:
            case SceneTransitionMode.Wait_LeaveBuilding:
                {
                    unity.FadeIn(GOAction.New(this.gameObject).OnLive(() =>
                                        {
                                            OnFinishFadeIn(onFinishedFadeOut);

                                        }).OnAlways(() =>
                                            {
                                                OnFinish(false);
                                            }));
                    break;
                }
            default:
                {
                    ngui.FadeIn(GOAction.New(this.gameObject).OnLive(() =>
                                        {
                                            OnFinishFadeIn(onFinishedFadeOut);

                                        }).OnAlways(() =>
                                            {
                                                OnFinish(false);
                                            }));
                    break;
                }
        }
	}

	void OnFinishFadeIn(Core.Action finishHandler)
    {
		Debug.Log("OnFinishFadeIn");
        // The parameter defaults to null, so callers that pass no handler only get the log line.
        if (finishHandler != null)
        {
            finishHandler();
        }
	}

	void OnFinish(bool destroyOnFinish){

        Debug.Log("OnFinish");
        ManagerBase<WidgetManager>.Instance.sceneFXState = SceneFXState.Finish;
	}

	public void DestroyAll(){
		Destroy(this.gameObject);
	}


}
