/*
 * Runs an animated screen shown while asset bundles download: a repeating script of scene steps,
 * two character figures that swap poses, faces and mouths and play small effects, speech dialogs,
 * a progress bar with a rotating tip line, and a nine-slot minigame. Play clears the record of
 * bundles seen, activates the object and starts a coroutine that resets the figures and dialogs
 * once, then runs every step coroutine of every scene in order and starts over from the first
 * scene after the last. The public methods reach the UI only through fixed child paths under this
 * transform, so the prefab hierarchy must contain those names. Most animation uses LeanTween value
 * tweens whose callbacks capture child transforms, which is why OnDestroy cancels all tweens.
 * Dialog read state combines a per-side click flag with one start time shared by both sides.
 */
using Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadScreen : WidgetBase
{
  #region Field
  // 배경 그림 왼쪽으로 offset
  private const float FigureLOffsetX = 230.0f;
  // 배경 그림 오른쪽으로 offset
  private const float FigureROffsetX = 195.0f;
  // 초기 대사 출력 대기 시간
  private const float DialogReadTimeOut = 3.0f;

  // 왼쪽 캐릭터 대사 읽음
  private bool dialogNextLeft = false;
  // 오른쪽 캐릭터 대사 읽음
  private bool dialogNextRight = false;
  // 대사 출력 시작 시간
  private float dialogMessageBeginAt = 0.0f;
  // 불투명한 배경화면
  private bool opaqueBackground = false;
  // 미니게임 모드
  public bool isMinigameMode = false;
  /// <summary>
  /// Filled by MiniGameSet with the nine slot components in slot order; it is static, so every
  /// instance of this screen shares one list.
  /// </summary>
  private static List<MinigameFarmSlot> minigameFarmSlots;
  // 프로그래스 약관 출력하기
  private int progressDescIndex = 0;
  /// <summary>
  /// Time at which progressDescIndex was last chosen; an index of 0 means no tip has been chosen
  /// yet.
  /// </summary>
  private float progressDescSelectedAt = 0.0f;

  /// <summary>
  /// Names of bundles reported to DisplayProgress since the last Play; its count is shown as the
  /// number of bundles handled so far, and a duplicate name does not raise it.
  /// </summary>
  private HashSet<string> assetBundles = new HashSet<string>();
  
  public DownloadScreen()
  {
  }

  protected override void OnDestroy()
  {
    // LeanTween.cancelAll stops every active tween, including those of other objects, so that no
    // pending callback touches this screen's children after they are destroyed.
    LeanTween.cancelAll();
  }

  public bool IsOpaqueBackground()
  {
    return opaqueBackground;
  }

  public void Play(List<List<Func<IEnumerator>>> scenes)
  {
    // The count shown on the progress label restarts from zero on each Play.
    assetBundles.Clear();
    gameObject.SetActive(true);
    StartCoroutine(PlayScenes(scenes));
  }

  /// <summary>
  /// Each step is awaited by yielding its StartCoroutine, so steps run one after another, and the
  /// outer loop replays the whole list until the coroutine is stopped.
  /// </summary>
  private IEnumerator PlayScenes(List<List<Func<IEnumerator>>> scenes)
  {
    // The figures and dialogs are reset once before the first scene, not again when the list
    // repeats.
    InitFigures();
    InitDialogs();

    // 내부에 명시된 Waiting으로 처리
    while (true)
    {
      for (int i = 0; i < scenes.Count; ++i)
      {
        for (int j = 0; j < scenes[i].Count; ++j)
        {
          yield return StartCoroutine(scenes[i][j]());
        }
      }
    }
  }

  /// <summary>
  /// Shows the background in two phases: alpha rises from 0 to 1 over 1.8 s, and after a 2 s delay
  /// the shader's _Distance value rises over another 1.8 s. When the second tween finishes,
  /// opaqueBackground is set. In the shown code nothing sets it back to false.
  /// </summary>
  public void FadeInBackground(string bgResName)
  {
    UITexture bg = transform.Find("Background/BG").GetComponent<UITexture>();
    bg.mainTexture = Resources.Load<Texture2D>("Textures/" + bgResName); 
    bg.gameObject.SetActive(true);
    bg.alpha = 0.0f;
    // The shared material's _Distance is reset to 0, while the tween below drives the copy that
    // NGUI's draw call uses.
    bg.material.SetFloat("_Distance", 0.0f);
    // Marks the widget changed so NGUI rebuilds it with the new texture and alpha.
    bg.SetDirty();
    LeanTween.value(gameObject, (float v) =>
    {
      bg.alpha = v;
    }, 0.0f, 1.0f, 1.8f).setEase(LeanTweenType.easeOutExpo);
    LeanTween.value(gameObject, (float v) =>
    {
      bg.drawCall.dynamicMaterial.SetFloat("_Distance", v);
    }, 0.0f, 0.0019042969f, 1.8f).setDelay(2.0f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
    {
      opaqueBackground = true;
    });
  }

  public void FadeOutBackground()
  {
    UITexture bg = transform.Find("Background/BG").GetComponent<UITexture>();
    bg.gameObject.SetActive(false);
    // Alpha runs from 1 to 0 over 1.8 s, and the completion callback deactivates the texture
    // object.
    LeanTween.value(gameObject, (float v) =>
    {
      bg.alpha = 1.0f - v;
    }, 0.0f, 1.0f, 1.8f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
    {
      bg.gameObject.SetActive(false);
    });
  }

  /// <summary>
  /// Places the figures at the start positions used by AppearFigures and on a baseline derived from
  /// the screen. The UI height equals the UI width scaled by the screen's aspect ratio: a width of
  /// 1280 on a 1920x1080 screen gives 720, so the half height is 360. A fence marker at y -400 lies
  /// outside that range, so the baseline becomes -360. A marker at -300 stays at -300.
  /// </summary>
  public void InitFigures()
  {
    Transform figureLBase = transform.Find("FigureL/Base");
    Transform figureRBase = transform.Find("FigureR/Base");
    Transform fenceReferenceTransform = transform.Find("Background/FenceHeight");
    float height = ManagerBase<WidgetManager>.Instance.GetWidth() / (float)Screen.width * Screen.height;
    float baseY = 0.0f;
    if (height / 2.0f < Mathf.Abs(fenceReferenceTransform.localPosition.y))
    {
      baseY = -height / 2.0f;
    }
    else
    {
      baseY = fenceReferenceTransform.localPosition.y;
    }
    // The Bottom bar sits 10 units above the baseline.
    transform.Find("Bottom").localPosition = new Vector3(0.0f, baseY + 10.0f, 0.0f);
    figureLBase.transform.localPosition = new Vector3(-FigureLOffsetX, baseY, 0.0f);
    figureRBase.transform.localPosition = new Vector3(FigureROffsetX, baseY, 0.0f);
    // All effect children start hidden, so an effect shows only while PlayFigureFX runs it.
    foreach (Transform child in figureLBase.Find("FX"))
    {
      child.gameObject.SetActive(false);
    }
    foreach (Transform child in figureRBase.Find("FX"))
    {
      child.gameObject.SetActive(false);
    }
  }
  
  /// <summary>
  /// Switches instantly, with no fade: the child named after the pose, and the children named after
  /// the face in both the face and mouth groups, are shown at full alpha, and all others are
  /// hidden. Alpha is forced to 1 because ChangeFigure can leave a child faded.
  /// </summary>
  private void SetFigure(Transform poseT, Transform faceT, Transform mouthT, FigurePoses pose, FigureFaces face)
  {
    string poseName = pose.ToString();
    foreach (Transform child in poseT)
    {
      if (child.name == poseName)
      {
        child.gameObject.SetActive(true);
        SetWidgetAlpha(child, 1.0f);
      }
      else
      {
        child.gameObject.SetActive(false);
      }
    }

    string faceName = face.ToString();
    foreach (Transform child in faceT)
    {
      if (child.name == faceName)
      {
        child.gameObject.SetActive(true);
        SetWidgetAlpha(child, 1.0f);
      }
      else
      {
        child.gameObject.SetActive(false);
      }
    }

    // Mouth children are matched against the face name, so a mouth child is shown only if it
    // shares the face's name.
    foreach (Transform child in mouthT)
    {
      if (child.name == faceName)
      {
        child.gameObject.SetActive(true);
        SetWidgetAlpha(child, 1.0f);
      }
      else
      {
        child.gameObject.SetActive(false);
      }
    }
  }

  public void LFigureSet(FigurePoses pose, FigureFaces face)
  {
    Transform poseT = transform.Find("FigureL/Base/Pose");
    Transform faceT = transform.Find("FigureL/Base/Face");
    Transform mouthT = transform.Find("FigureL/Base/Mouth");
    SetFigure(poseT, faceT, mouthT, pose, face);
  }

  public void RFigureSet(FigurePoses pose, FigureFaces face)
  {
    Transform poseT = transform.Find("FigureR/Base/Pose");
    Transform faceT = transform.Find("FigureR/Base/Face");
    Transform mouthT = transform.Find("FigureR/Base/Mouth");
    SetFigure(poseT, faceT, mouthT, pose, face);
  }

  /// <summary>
  /// Snaps the left base to x -230 and the right base to x 195, keeping y, then moves them to +230
  /// and -195 over 1.5 s. The easeInOutBack curve overshoots slightly at both ends.
  /// </summary>
  public void AppearFigures()
  {
    Transform figureLBase = transform.Find("FigureL/Base");
    Transform figureRBase = transform.Find("FigureR/Base");
    figureLBase.transform.localPosition = new Vector3(-FigureLOffsetX, figureLBase.transform.localPosition.y, 0.0f);
    figureRBase.transform.localPosition = new Vector3(FigureROffsetX, figureRBase.transform.localPosition.y, 0.0f);
    LeanTween.moveLocalX(figureLBase.gameObject, FigureLOffsetX, 1.5f).setEase(LeanTweenType.easeInOutBack);
    LeanTween.moveLocalX(figureRBase.gameObject, -FigureROffsetX, 1.5f).setEase(LeanTweenType.easeInOutBack);
  }

  /// <summary>
  /// Mirrors AppearFigures: it starts from the appeared positions and moves back to -230 and +195,
  /// using easeInBack.
  /// </summary>
  public void DisappearFigures()
  {
    Transform figureLBase = transform.Find("FigureL/Base");
    Transform figureRBase = transform.Find("FigureR/Base");
    figureLBase.transform.localPosition = new Vector3(FigureLOffsetX, figureLBase.transform.localPosition.y, 0.0f);
    figureRBase.transform.localPosition = new Vector3(-FigureROffsetX, figureRBase.transform.localPosition.y, 0.0f);
    LeanTween.moveLocalX(figureLBase.gameObject, -FigureLOffsetX, 1.5f).setEase(LeanTweenType.easeInBack);
    LeanTween.moveLocalX(figureRBase.gameObject, FigureROffsetX, 1.5f).setEase(LeanTweenType.easeInBack);
  }

  /// <summary>
  /// Cross-fades each of the three groups separately. For each group it finds the active child and
  /// the child whose name matches the request. Children that are neither are hidden at once. When
  /// the two differ, the old child fades out over 0.3 s and is then hidden, while the new one is
  /// shown at alpha 0 and fades in over the same 0.3 s.
  /// </summary>
  private void ChangeFigure(Transform poseT, Transform faceT, Transform mouthT, FigurePoses pose, FigureFaces face, FigureMouths mouth)
  {
    string poseName = pose.ToString();
    Transform currentPoseT = null;
    Transform nextPoseT = null;
    foreach (Transform child in poseT)
    {
      // A child stays untouched if it is active or is the requested one. If several children are
      // active, the last one in order is treated as current.
      bool late = true;
      if (child.gameObject.activeSelf)
      {
        currentPoseT = child;
        late = false;
      }
      if (child.name == poseName)
      {
        nextPoseT = child;
        late = false;
      }
      if (late)
      {
        child.gameObject.SetActive(false);
      }
    }

    string faceName = face.ToString();
    Transform currentFaceT = null;
    Transform nextFaceT = null;
    foreach (Transform child in faceT)
    {
      bool late = true;
      if (child.gameObject.activeSelf)
      {
        currentFaceT = child;
        late = false;
      }
      if (child.name == faceName)
      {
        nextFaceT = child;
        late = false;
      }
      if (late)
      {
        child.gameObject.SetActive(false);
      }
    }

    string mouthName = mouth.ToString();
    Transform currentMouthT = null;
    Transform nextMouthT = null;
    foreach (Transform child in mouthT)
    {
      bool late = true;
      if (child.gameObject.activeSelf)
      {
        currentMouthT = child;
        late = false;
      }
      if (child.name == mouthName)
      {
        nextMouthT = child;
        late = false;
      }
      if (late)
      {
        child.gameObject.SetActive(false);
      }
    }

    // 포즈
    if (currentPoseT != nextPoseT)
    {
      if (currentPoseT != null)
      {
        // 페이드아웃
        LeanTween.value(gameObject, (float v) =>
        {
          SetWidgetAlpha(currentPoseT, 1.0f - v);
        }, 0.0f, 1.0f, 0.3f)
        .setOnComplete(() =>
        {
          currentPoseT.gameObject.SetActive(false);
        });
      }

      // If no child matches the requested name, nextPoseT is null, so the current pose only fades
      // out and nothing replaces it.
      if (nextPoseT != null)
      {
        nextPoseT.gameObject.SetActive(true);
        SetWidgetAlpha(nextPoseT, 0.0f);

        // 페이드인
        LeanTween.value(gameObject, (float v) =>
        {
          SetWidgetAlpha(nextPoseT, v);
        }, 0.0f, 1.0f, 0.3f);
      }
    }
    // 표정
    if (currentFaceT != nextFaceT)
    {
      if (currentFaceT != null)
      {
        // 페이드아웃
        LeanTween.value(gameObject, (float v) =>
        {
          SetWidgetAlpha(currentFaceT, 1.0f - v);
        }, 0.0f, 1.0f, 0.3f)
        .setOnComplete(() =>
        {
          currentFaceT.gameObject.SetActive(false);
        });
      }

      if (nextFaceT != null)
      {
        nextFaceT.gameObject.SetActive(true);
        SetWidgetAlpha(nextFaceT, 0.0f);

        // 페이드인
        LeanTween.value(gameObject, (float v) =>
        {
          SetWidgetAlpha(nextFaceT, v);
        }, 0.0f, 1.0f, 0.3f);
      }
    }
    // 입
    if (currentMouthT != nextMouthT)
    {
      if (currentMouthT != null)
      {
        // 페이드아웃
        LeanTween.value(gameObject, (float v) =>
        {
          SetWidgetAlpha(currentMouthT, 1.0f - v);
        }, 0.0f, 1.0f, 0.3f)
        .setOnComplete(() =>
        {
          currentMouthT.gameObject.SetActive(false);
        });
      }

      if (nextMouthT != null)
      {
        nextMouthT.gameObject.SetActive(true);
        SetWidgetAlpha(nextMouthT, 0.0f);

        // 페이드인
        LeanTween.value(gameObject, (float v) =>
        {
          SetWidgetAlpha(nextMouthT, v);
        }, 0.0f, 1.0f, 0.3f);
      }
    }
  }

  public void LFigureChange(FigurePoses pose, FigureFaces face, FigureMouths mouth = FigureMouths.None)
  {
    Transform poseT = transform.Find("FigureL/Base/Pose");
    Transform faceT = transform.Find("FigureL/Base/Face");
    Transform mouthT = transform.Find("FigureL/Base/Mouth");
    ChangeFigure(poseT, faceT, mouthT, pose, face, mouth);
  }

  public void RFigureChange(FigurePoses pose, FigureFaces face, FigureMouths mouth = FigureMouths.None)
  {
    Transform poseT = transform.Find("FigureR/Base/Pose");
    Transform faceT = transform.Find("FigureR/Base/Face");
    Transform mouthT = transform.Find("FigureR/Base/Mouth");
    ChangeFigure(poseT, faceT, mouthT, pose, face, mouth);
  }

  public void LFigureFX(FigureFXs fx, float startDelay = 0.0f)
  {
    Transform fxT = transform.Find("FigureL/Base/FX");
    PlayFigureFX(fxT, fx, startDelay);
  }

  public void RFigureFX(FigureFXs fx, float startDelay = 0.0f)
  {
    Transform fxT = transform.Find("FigureR/Base/FX");
    PlayFigureFX(fxT, fx, startDelay);
  }

  /// <summary>
  /// The effect child is looked up by the enum value plus one: a member whose value is 0 maps to
  /// the child named "1". Members other than the three handled cases do nothing.
  /// </summary>
  private void PlayFigureFX(Transform fxT, FigureFXs fx, float startDelay)
  {
    Transform currentFxT = fxT.Find(((int)(fx + 1)).ToString());
    switch (fx)
    {
      case FigureFXs.Emphasize:
        // Blink schedule measured from the call: shown at startDelay, hidden at +0.4 s, shown
        // again at +0.6 s, hidden at +1.0 s.
        LeanTween.delayedCall(startDelay, () =>
        {
          currentFxT.gameObject.SetActive(true);
          LeanTween.delayedCall(0.4f, () =>
          {
            currentFxT.gameObject.SetActive(false);
            LeanTween.delayedCall(0.2f, () =>
            {
              currentFxT.gameObject.SetActive(true);
              LeanTween.delayedCall(0.4f, () =>
              {
                currentFxT.gameObject.SetActive(false);
              });
            });
          });
        });
        break;
      case FigureFXs.Sweat:
        {
          PlaySweat(currentFxT, startDelay);
        }
        break;
      case FigureFXs.Sigh:
        {
          PlaySigh(currentFxT, startDelay);
        }
        break;
    }
  }

  /// <summary>
  /// The effect object is activated at once but stays invisible because the sprite starts at alpha
  /// 0. After startDelay it fades in over 0.3 s, drifts 20 units toward the Dir marker over 0.2 s,
  /// waits 0.3 s, fades out over 0.3 s and then deactivates.
  /// </summary>
  private void PlaySigh(Transform fxT, float startDelay)
  {
    fxT.gameObject.SetActive(true);
    Transform spriteT = fxT.Find("Sprite");
    UIWidget sprite = spriteT.GetComponent<UIWidget>();
    spriteT.localPosition = Vector3.zero;
    sprite.alpha = 0.0f;
    LeanTween.value(gameObject, (float v) =>
    {
      sprite.alpha = v;
    }, 0.0f, 1.0f, 0.3f)
      .setDelay(startDelay)
      .setOnComplete(() =>
      {
        // The sprite is still at zero when this runs, so the target is Dir's direction scaled to
        // length 20. For example, Dir at (30, 40) gives (0.6, 0.8) × 20 = (12, 16).
        LeanTween.moveLocal(spriteT.gameObject, (fxT.Find("Dir").localPosition - spriteT.localPosition).normalized * 20.0f, 0.2f)
        .setOnComplete(() =>
        {
          LeanTween.value(gameObject, (float v2) =>
          {
            sprite.alpha = 1.0f - v2;
          }, 0.0f, 1.0f, 0.3f)
          .setDelay(0.3f)
          .setOnComplete(() =>
          {
            fxT.gameObject.SetActive(false);
          });
        });
      });
  }

  /// <summary>
  /// Same fade pattern as PlaySigh, but the sprite drops to y -50 over 0.6 s. The effect ends about
  /// startDelay + 1.5 s after the call.
  /// </summary>
  private void PlaySweat(Transform fxT, float startDelay)
  {
    fxT.gameObject.SetActive(true);
    Transform spriteT = fxT.Find("Sprite");
    UIWidget sprite = spriteT.GetComponent<UIWidget>();
    spriteT.localPosition = Vector3.zero;
    sprite.alpha = 0.0f;
    LeanTween.value(gameObject, (float v) =>
    {
      sprite.alpha = v;
    }, 0.0f, 1.0f, 0.3f)
    .setDelay(startDelay)
    .setOnComplete(() =>
    {
      LeanTween.moveLocalY(spriteT.gameObject, -50.0f, 0.6f)
      .setOnComplete(() =>
      {
        LeanTween.value(gameObject, (float v2) =>
        {
          sprite.alpha = 1.0f - v2;
        }, 0.0f, 1.0f, 0.3f)
        .setDelay(0.3f)
        .setOnComplete(() =>
        {
          fxT.gameObject.SetActive(false);
        });
      });
    });
  }

  /// <summary>
  /// Every transform passed here must carry a UIWidget; otherwise GetComponent returns null and the
  /// assignment throws.
  /// </summary>
  private void SetWidgetAlpha(Transform t, float alpha)
  {
    UIWidget widget = t.GetComponent<UIWidget>();
    widget.alpha = alpha;
  }

  // 대사 + 캐릭터 그림 서서히 화면에서 사라짐
  public void DisappearAll()
  {
    // The dialogs fade over 0.3 s while the figures slide out over 1.5 s.
    LDialogDisappear();
    RDialogDisappear();
    DisappearFigures();
  }

  // 인트로/아웃트로 초기 대사 설정
  public void InitDialogs()
  {
    Transform lDialog = transform.Find("FigureL/Base/Dialog");
    Transform rDialog = transform.Find("FigureR/Base/Dialog");
    lDialog.gameObject.SetActive(false);
    rDialog.gameObject.SetActive(false);
  }

  // 왼쪽 인물 대사 배경 나타나기
  public void LDialogAppear()
  {
    Transform lDialog = transform.Find("FigureL/Base/Dialog");
    lDialog.gameObject.SetActive(true);
    // The previous message is cleared so it does not show while the bubble fades in over 0.5 s.
    lDialog.Find("Message").GetComponent<UILabel>().text = string.Empty;

    UIWidget widget = lDialog.GetComponent<UIWidget>();
    widget.alpha = 0.0f;
    LeanTween.value(gameObject, (float v) =>
    {
      widget.alpha = v;
    }, 0.0f, 1.0f, 0.5f).setEase(LeanTweenType.easeOutExpo);
  }

  // 왼쪽 인물 대사 배경 사라지기
  public void LDialogDisappear()
  {
    Transform dialog = transform.Find("FigureL/Base/Dialog");
    // An already hidden dialog is left alone, so no fade tween runs on an inactive object.
    if (!dialog.gameObject.activeSelf)
    {
      return;
    }
    UIWidget widget = dialog.GetComponent<UIWidget>();
    LeanTween.value(gameObject, (float v) =>
    {
      widget.alpha = 1.0f - v;
    }, 0.0f, 1.0f, 0.3f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
    {
      dialog.gameObject.SetActive(false);
    });
  }

  // 왼쪽 인물 대사
  public void LFigureTalk(string stringID)
  {
    SetLeftDialogMessage(StringUtil.GetAppUIString(stringID));
  }

  // 왼쪽 대사 설정
  public void SetLeftDialogMessage(string message)
  {
    dialogNextLeft = false;
    // The start time is shared by both sides, so setting a message on either side restarts the
    // timeout for both.
    dialogMessageBeginAt = Time.time;
    transform.Find("FigureL/Base/Dialog/Message").GetComponent<UILabel>().text = message;
    // Restarts the typewriter so the new text is revealed from its first character.
    transform.Find("FigureL/Base/Dialog/Message").GetComponent<TypewriterEffect>().ResetToBeginning();
  }

  // 오른쪽 인물 대사 배경 나타나기
  public void RDialogAppear()
  {
    Transform rDialog = transform.Find("FigureR/Base/Dialog");
    rDialog.gameObject.SetActive(true);
    rDialog.Find("Message").GetComponent<UILabel>().text = string.Empty;

    UIWidget widget = rDialog.GetComponent<UIWidget>();
    widget.alpha = 0.0f;
    LeanTween.value(gameObject, (float v) =>
    {
      widget.alpha = v;
    }, 0.0f, 1.0f, 0.5f).setEase(LeanTweenType.easeOutExpo);
  }

  // 오른쪽 인물 대사 배경 사라지기
  public void RDialogDisappear()
  {
    Transform dialog = transform.Find("FigureR/Base/Dialog");
    if (!dialog.gameObject.activeSelf)
    {
      return;
    }
    UIWidget widget = dialog.GetComponent<UIWidget>();
    LeanTween.value(gameObject, (float v) =>
    {
      widget.alpha = 1.0f - v;
    }, 0.0f, 1.0f, 0.3f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
    {
      dialog.gameObject.SetActive(false);
    });
  }

  // 오른쪽 인물 대사
  public void RFigureTalk(string stringID)
  {
    SetRightDialogMessage(StringUtil.GetAppUIString(stringID));
  }

  // 오른쪽 대사 설정
  public void SetRightDialogMessage(string message)
  {
    dialogNextRight = false;
    dialogMessageBeginAt = Time.time;
    transform.Find("FigureR/Base/Dialog/Message").GetComponent<UILabel>().text = message;
    transform.Find("FigureR/Base/Dialog/Message").GetComponent<TypewriterEffect>().ResetToBeginning();
  }

  /// <summary>
  /// True once the player has clicked this dialog or more than 3 s have passed since the last
  /// message on either side. For example, a message set at t=10 counts as read at t=13.5 but not at
  /// exactly t=13.
  /// </summary>
  public bool LDialogIsRead()
  {
    return dialogNextLeft || Time.time -  dialogMessageBeginAt > DialogReadTimeOut;
  }

  public bool RDialogIsRead()
  {
    return dialogNextRight || Time.time - dialogMessageBeginAt > DialogReadTimeOut;
  }

  public void OnClickLeftDialog()
  {
    dialogNextLeft = true;
  }

  public void OnClickRightDialog()
  {
    dialogNextRight = true;
  }

  // 프로그래스 바 출력
  public void DisplayProgress(string bundleName, AssetBundleLoader.AssetProgress abProgress)
  {
    // 프로그래스 바의 ProgressBar 컴포넌트 가져오기
    UIProgressBar bar = transform.Find("Anchor/Progress").GetComponent<UIProgressBar>();
    // 팁 프로그래스 바의 Current 컴포넌트 가져오기
    UILabel currentLabel = transform.Find("Anchor/Progress/Offset/Current").GetComponent<UILabel>();
    // 팁 프로그래스 바의 Total 컴포넌트 가져오기
    UILabel totalLabel = transform.Find("Anchor/Progress/Offset/Total").GetComponent<UILabel>();

    // A new bundle name can trigger a new tip. Random.Range with integer bounds excludes the
    // maximum, so the index is 1 to 5. The tip changes only when no tip is set yet or the last
    // choice is over 10 s old, so it changes at most once per new bundle and at most once every 10
    // s.
    if (!assetBundles.Contains(bundleName))
    {
      assetBundles.Add(bundleName);
      if (progressDescIndex == 0 || Time.time - progressDescSelectedAt > 10.0f)
      {
        progressDescIndex = UnityEngine.Random.Range(0, 5) + 1;
        progressDescSelectedAt = Time.time;
      }
    }

    // 다운로드 현재 상황처리
    if (abProgress.progress == 0.0f || abProgress.progress == 1.0f)
    {
      // 파일 체크 처리
      totalLabel.text = StringUtil.GetAppUIString("ABProgress_CheckSum", assetBundles.Count.ToString(), abProgress.bundleCount.ToString());
    }
    else
    {
      // 파일 다운로드 처리
      totalLabel.text = StringUtil.GetAppUIString("ABProgress_DownloadSum", assetBundles.Count.ToString(), abProgress.bundleCount.ToString());
    }
    bar.value = abProgress.progress;
    // The percentage is truncated, not rounded: 0.456 gives 45. The tip text key is
    // "ABProgress_Download" followed by the chosen index.
    currentLabel.text = StringUtil.GetAppUIString("ABProgress_Download" + progressDescIndex.ToString(), ((int)(abProgress.progress * 100.0f)).ToString());
  }

  // 미니게임용 텍스트들 끄기
  public void DisappearMiniGame()
  {
    Transform minigameFinish = transform.Find("MiniGame/FinishGame");
    if (minigameFinish.gameObject.activeSelf)
    {
      minigameFinish.gameObject.SetActive(false);
    }

    // 벌초 미니게임 종료 연출
    Transform minigameRoot = transform.Find("MiniGame");
    // If the minigame root is already hidden, the method returns here and isMinigameMode keeps its
    // current value.
    if (!minigameRoot.gameObject.activeSelf)
    {
      return;
    }

    if (minigameRoot.gameObject.activeSelf)
    {
      minigameRoot.gameObject.SetActive(false);
    }
    isMinigameMode = false;
  }

  /// <summary>
  /// 벌초 게임 출력
  /// </summary>
  public void MiniGameSet()
  {
    // 튜토리얼 텍스트
    Transform minigameRoot = transform.Find("MiniGame");
    minigameRoot.Find("Tip01/Title").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_Tip_Title");
    minigameRoot.Find("Tip01/Message").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_Tip_Desc1");
    minigameRoot.Find("Tip02/Title").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_Tip_Title");
    minigameRoot.Find("Tip02/Message").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_Tip_Desc2");

    // 점수 타이틀
    minigameRoot.Find("Score/ScoreTitle").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_Score");

    minigameRoot.gameObject.SetActive(true);
    // The dialogs and figures are faded out and the Bottom bar is hidden so the minigame takes
    // over the screen.
    DisappearAll();
    transform.Find("Bottom").gameObject.SetActive(false);

    // 슬롯가져오기
    minigameFarmSlots = new List<MinigameFarmSlot>();
    // The slot children must be named "MiniGame Farm Slot 0" through "MiniGame Farm Slot 8". Each
    // call builds a new list, and each slot receives its index plus two callbacks that refer to
    // the private score methods by name, so renaming those methods breaks the link.
    for (int slot = 0; slot < 9; slot++)
    {
      minigameFarmSlots.Add(transform.Find("MiniGame/Farms/MiniGame Farm Slot " + slot).GetComponent<MinigameFarmSlot>());
      minigameFarmSlots[slot].UpdateDelegateSlot(
        slot,
        new EventDelegate(this, "SetWildPigScore"),
        new EventDelegate(this, "SetFarmScore")
        );
    }

    isMinigameMode = true;
  }

  private void SetWildPigScore(GameObject selected)
  {
    // The slot decides through ClickPigAction whether the click counts; a false result leaves the
    // score unchanged.
    MinigameFarmSlot MFS = selected.GetComponent<MinigameFarmSlot>();

    // 픽 후 멈추는 클릭
    if (MFS.ClickPigAction() == false) return;

    UILabel MiniScore = transform.Find("MiniGame/Score/ScoreBox/Score").GetComponent<UILabel>();
    // The score lives only as the label's text, so that text must parse as an integer. A negative
    // value is raised to 0 before 20 is added: "40" becomes "60".
    int score = int.Parse(MiniScore.text);
    if (score < 0)
    {
      score = 0;
    }

    // 점수 관련 연출
    score += 20;

    MiniScore.text = score + "";

  }

  private void SetFarmScore(GameObject selected)
  {
    MinigameFarmSlot MFS = selected.GetComponent<MinigameFarmSlot>();

    // 픽 후 멈추는 클릭
    if (MFS.ClickFarmAction() == false) return;

    UILabel MiniScore = transform.Find("MiniGame/Score/ScoreBox/Score").GetComponent<UILabel>();
    int score = int.Parse(MiniScore.text);
    if (score < 0)
    {
      score = 0;
    }

    // 점수 관련 연출
    score += 50;

    MiniScore.text = score + "";

  }

  public void FinishMiniGame()
  {
    Transform finish = transform.Find("MiniGame/FinishGame");

    // 점후 타이틀
    finish.Find("Score/ScoreTitle").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_Score");

    // 벌초 게임 종료
    finish.Find("Title").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_GameEnd_Title");

    // 점후설명
    finish.Find("ScoreBG/ScoreBGBox/Desc01").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_GameEnd_Desc1");
    finish.Find("ScoreBG/ScoreBGBox/Desc02").GetComponent<UILabel>().text = StringUtil.GetAppUIString("Minigame_GameEnd_Desc2");
    
    // After the panel is shown, it copies the running score label's text unchanged onto the finish
    // panel.
    finish.gameObject.SetActive(true);

    UILabel FinishScore = transform.Find("MiniGame/FinishGame/Score/ScoreBox/Score").GetComponent<UILabel>();
    FinishScore.text = transform.Find("MiniGame/Score/ScoreBox/Score").GetComponent<UILabel>().text;
  }

  public void FinishMiniGameClick()
  {
    Transform finish = transform.Find("MiniGame/FinishGame");
    // Only the finish panel is hidden; the minigame root and isMinigameMode are left as they are.
    if (finish.gameObject.activeSelf)
    {
      finish.gameObject.SetActive(false);
    }
  }

  public void SetMiniGameDelegate(EventDelegate OnClickFinish)
  {
    Transform finish = transform.Find("MiniGame/FinishGame");
    UIEventTrigger eventTrigger = finish.GetComponent<UIEventTrigger>();
    // EventDelegate.Set replaces the panel's click handlers with this one, so calling it again
    // does not stack handlers.
    EventDelegate.Set(eventTrigger.onClick, OnClickFinish);
  }
  #endregion
}
