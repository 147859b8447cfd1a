/*
 * Plays a circular curtain transition by animating a _Radius float on a copy of the curtain's
 * material, and shows a loading icon and message while the screen is covered. FadeOut shrinks the
 * radius from 1.5 to 0, then shows the progress group. FadeIn grows the radius back to 1.5 and
 * deactivates the object. Between the two, Update cycles the icon sprites and the ellipsis. Start
 * must have run before either fade, since it looks up the progress objects both fades use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneTransitionUnity : MonoBehaviour
{
    public List<Sprite> loadingSprites;

    bool isPlaying = false;

    const float FadeSpeed   = 1.0f;
    const float SafeRadius  = 1.5f;
    const float VisibleRadius = 1.0f;

    GameObject progress;
    UnityEngine.UI.Image
               loadingSprite;      //Progress/Icon
    UnityEngine.UI.Text
               loadingText,        //Progress/Message/Text
               ellipsisText;       //Progress/Message/Ellipsis

    string     message;
    int        spriteIndex;
    float      nextSpriteTime;
    int        textIndex;
    float      nextTextTime;

    void Start()
    {
        var curtain = transform.Find("FXCanvas/Curtain") as RectTransform;
		var rect = transform.Find("FXCanvas").GetComponent<Canvas>().pixelRect;
		// The curtain is made square, with a side equal to the larger canvas dimension, so it
		// covers the screen in either orientation.
		if(rect.xMax >= rect.yMax)
		{
			curtain.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.xMax);
			curtain.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.xMax);
		}
		else
		{
			curtain.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.yMax);
			curtain.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.yMax);
		}

        progress = transform.Find("UICanvas/Progress").gameObject;
        progress.SetActive(false);
        loadingSprite   = progress.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>();
        loadingText     = progress.transform.Find("Message/Text").GetComponent<UnityEngine.UI.Text>();
        ellipsisText    = progress.transform.Find("Message/Ellipsis").GetComponent<UnityEngine.UI.Text>();
    }
    
    public void FadeIn(GOAction onFinish)
    {
        isPlaying = true;
        gameObject.SetActive(true);
        HideProgress();
        StartCoroutine(PlayFadeIn(onFinish));
    }

    System.Collections.IEnumerator PlayFadeIn(GOAction onFinish)
    {
        UnityEngine.UI.RawImage
               rawImage = transform.Find("FXCanvas/Curtain").GetComponent<UnityEngine.UI.RawImage>();
        // Copying the material keeps the _Radius changes off the shared material asset.
        Material
               mat      = new Material(rawImage.material);
        rawImage.material = mat;
        
        float radius = 0;
        while (radius < VisibleRadius)
        {
            mat.SetFloat("_Radius", radius);
            radius += Time.deltaTime * FadeSpeed;
            yield return null;
        }

        // From radius 1 to 1.5 the curtain moves twice as fast: about 1 s for the visible part,
        // then 0.25 s more.
        while (radius < SafeRadius)
        {
            mat.SetFloat("_Radius", radius);
            radius += Time.deltaTime * FadeSpeed * 2;
            yield return null;
        }

        // isPlaying is cleared only here, so after FadeOut it stays true until a FadeIn completes.
        isPlaying = false;
        rawImage.texture = null;
        mat.color = Color.black;
        gameObject.SetActive(false);

        if (onFinish != null)
            onFinish.Do();
    }
    
    public void FadeOut(string message, GOAction onFinish)
    {
        isPlaying = true;
        this.message = message;
        gameObject.SetActive(true);
        HideProgress();
        StartCoroutine(PlayFadeOut(onFinish));
    }
    
    System.Collections.IEnumerator PlayFadeOut(GOAction onFinish)
    {
        UnityEngine.UI.RawImage
               rawImage = transform.Find("FXCanvas/Curtain").GetComponent<UnityEngine.UI.RawImage>();
        Material
               mat      = new Material(rawImage.material);

        rawImage.texture = null;
        mat.color = Color.black;
        rawImage.material = mat;

        // Runs the FadeIn steps in reverse: 0.25 s from 1.5 down to 1, then about 1 s down to 0.
        float radius = SafeRadius;
        while (radius > VisibleRadius)
        {
            mat.SetFloat("_Radius", radius);
            radius -= Time.deltaTime * FadeSpeed * 2;
            yield return null;
        }

        while (radius > 0)
        {
            mat.SetFloat("_Radius", radius);
            radius -= Time.deltaTime * FadeSpeed;
            yield return null;
        }
        
        ShowProgress();
        // Radius is set to exactly 0 because the loop stops on the first value at or below 0
        // without writing it.
        mat.SetFloat("_Radius", 0);
        yield return null;

        if (onFinish != null)
            onFinish.Do();
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }



    void ShowProgress()
    {
        progress.SetActive(true);

        spriteIndex = textIndex = 0;
        UpdateSprite();
        UpdateText();

        loadingSprite .CrossFadeAlpha(1, 0.3f, false);
        loadingText   .CrossFadeAlpha(1, 0.3f, false);
        ellipsisText  .CrossFadeAlpha(1, 0.3f, false);
    }

    void HideProgress()
    {
		// Alpha fades toward 0.01 over 0.3 s, and the group itself is deactivated a second later.
		loadingSprite.CrossFadeAlpha(0.01f, 0.3f, false);
		loadingText.CrossFadeAlpha(0.01f, 0.3f, false);
		ellipsisText.CrossFadeAlpha(0.01f, 0.3f, false);

		StartCoroutine (SetInactiveProgressAfterCrossFade ());
    }

    System.Collections.IEnumerator SetInactiveProgressAfterCrossFade()
    {
        yield return new WaitForSeconds(1f);
        progress.SetActive(false);
    }

    void UpdateSprite()
    {
        loadingSprite.sprite = loadingSprites[spriteIndex];
        spriteIndex = NGUIMath.RepeatIndex(spriteIndex + 1, loadingSprites.Count);
        // A full sprite cycle takes one second; with 4 sprites, each stays up for 0.25 s.
        // loadingSprites must not be empty.
        nextSpriteTime = Time.time + 1.0f / loadingSprites.Count;
    }

    void UpdateText()
    {
        string text = string.Empty;
        switch (textIndex)
        {
            case 0: text = ""; break;
            case 1: text = "."; break;
            case 2: text = ".."; break;
            case 3: text = "..."; break;
        }

        loadingText.text = message;
        ellipsisText.text = text;

        textIndex = NGUIMath.RepeatIndex(textIndex + 1, 4);
        // The ellipsis steps through 0 to 3 dots, one step every third of a second, and the
        // message is rewritten on each step.
        nextTextTime = Time.time + 1.0f / 3;
    }

    void Update()
    {
        // This runs only while the progress group is active, from the end of FadeOut until the
        // deactivation after HideProgress.
        if (!progress.activeSelf)
            return;

        if (nextSpriteTime < Time.time)
            UpdateSprite();

        if (nextTextTime < Time.time)
            UpdateText();
    }
}
