/*
 * Shows a loading screen with a tip image and text, and fades it by changing a UIPanel's alpha.
 * Visibility is switched through the child camera's object, which Awake hides. Show fills in the
 * tip only when that camera was inactive. FadeIn runs alpha from 1 to 0, calls onFinish and hides
 * the screen; FadeOut runs alpha from 0 to 1, calls onFinish and leaves the screen up.
 */
using UnityEngine;

public class SceneTransitionNGUI : MonoBehaviour
{
    Camera uiCamera;
    UIPanel uiPanel;

    /// <summary>
    /// Alpha changes by deltaTime each frame, so each fade lasts about one second.
    /// </summary>
    const float FadeSpeed = 1.0f;

    void Awake()
    {
        uiCamera = GetComponentInChildren<Camera>(true);
        uiPanel = GetComponentInChildren<UIPanel>(true);
        Hide();
    }

    public void Show()
    {
        if(uiCamera.gameObject.activeSelf == true)
            return;
        uiCamera.gameObject.SetActive(true);
        
        int tipIndex;
        GOHelper.FindChild(uiPanel.gameObject,"screenshot",false).GetComponent<UITexture>().mainTexture = ResourceHelper.GetLoadingTipTexture(out tipIndex);
        // Tip index 0 reads its title and message from the app strings; other indices read from
        // the UI strings.
        if(tipIndex == 0)
        {
            GOHelper.FindChild(uiPanel.gameObject,"title",false).GetComponent<UILabel>().text             = StringUtil.GetAppUIString( "tip_title_" + tipIndex);
            GOHelper.FindChild(uiPanel.gameObject,"message",false).GetComponent<UILabel>().text           = StringUtil.GetAppUIString( "tip_msg_"   + tipIndex );
        }
        else
        {
            GOHelper.FindChild(uiPanel.gameObject,"title",false).GetComponent<UILabel>().text             = StringUtil.GetUIString( "tip_title_" + tipIndex);
            GOHelper.FindChild(uiPanel.gameObject,"message",false).GetComponent<UILabel>().text           = StringUtil.GetUIString( "tip_msg_"   + tipIndex );
        }

    }

    public void Hide()
    {
        uiCamera.gameObject.SetActive(false);
    }

    public void FadeIn(GOAction onFinish)
    {
        StartCoroutine(OnFadeIn(onFinish));
    }

	System.Collections.IEnumerator OnFadeIn(GOAction onFinish)
    {
        Show();
        uiPanel.alpha = 1;

        while (uiPanel.alpha > 0)
        {
            yield return null;
            uiPanel.alpha = Mathf.Max(uiPanel.alpha - (Time.deltaTime * FadeSpeed), 0);
        }
        
        // One extra frame passes after the last alpha step before onFinish runs.
        yield return null;

        if (onFinish != null)
            onFinish.Do();

        Hide();
    }

    public void FadeOut(GOAction onFinish)
    {
        StartCoroutine(OnFadeOut(onFinish));
    }

	System.Collections.IEnumerator OnFadeOut(GOAction onFinish)
    {
        Show();
        uiPanel.alpha = 0;

        while (uiPanel.alpha < 1f)
        {
            yield return null;
            uiPanel.alpha = Mathf.Min(uiPanel.alpha + (Time.deltaTime * FadeSpeed), 1f);
        }

        yield return null;

        if (onFinish != null)
            onFinish.Do();
    }
}
