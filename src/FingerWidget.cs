using System.Collections;
using UnityEngine;

/// <summary>
/// 手部引导控件调度器.
/// </summary>
public class FingerWidget : MonoBehaviour
{
  /// <summary>
  /// 目标指示.
  /// </summary>
  public Transform target;

  /// <summary>
  /// 记录原始目标指示.
  /// </summary>
  public Transform oldTarget;

  /// <summary>
  /// 控件自身transform.
  /// </summary>
  public Transform selfTarget;

  /// <summary>
  /// 目标位置的Y轴偏移.
  /// </summary>
  public float height;

  /// <summary>
  /// X轴偏移.
  /// </summary>
  public float side;

  /// <summary>
  /// 是否是拖动模式.
  /// </summary>
  public bool dragMode;

  /// <summary>
  /// 起始偏移位置.
  /// </summary>
  public Vector3 StartDist = new Vector3(50f, 50f, 0f);

  /// <summary>
  /// 偏移目标位置.
  /// </summary>
  public Vector3 DestDist = new Vector3(100f ,0f, 0f);

  /// <summary>
  /// 手指偏移.
  /// </summary>
  public Vector3 TargetOffset = new Vector3(10f, 0f, 0f);

  /// <summary>
  /// 移动速度.
  /// </summary>
  public float MoveDelta = 150f;

  /// <summary>
  /// 按下停留时间.
  /// </summary>
  public float PressSec = 1.0f;

  /// <summary>
  /// 循环次数.
  /// </summary>
  public int LoopCount = 3;

  /// <summary>
  /// 起始延迟时间.
  /// </summary>
  public float DelaySec = 1.0f;

  /// <summary>
  /// The message that tells the playing cutscene to start its finger hint again.
  /// </summary>
  public string messageToResetCutScene;

  /// <summary>
  /// How the hand shows its target: pointing at it, or pressing it over and over.
  /// </summary>
  public enum EMode
  {
    POINT,
    PRESS,
  }

  /// <summary>
  /// The target the hand had before SetTarget last moved it.
  /// </summary>
  private Transform previousTarget;

  private Coroutine pressLoop;

  /// <summary>
  /// The mode last set: a hidden hand starts pressing when it shows again.
  /// </summary>
  private EMode mode = EMode.POINT;

  #region 
  /// <summary>
  /// Pointing mode places the hand once here and keeps it on the target in Update; drag mode hands
  /// all motion to the coroutine.
  /// </summary>
  private void Start()
  {
    // Hide and Show toggle the hand (Child/Finger), not the widget, so Update keeps running while
    // the target is inactive; it must be set before UpdatePosition runs.
    if (selfTarget == null)
    {
      selfTarget = transform.Find("Child/Finger");
    }

    if (!dragMode)
    {
      UpdatePosition();
    }
    else
    {
      StartCoroutine(PlayDragAnim());
    }
  }

  /// <summary>
  /// 隐藏.
  /// </summary>
  private void Hide()
  {
    selfTarget.gameObject.SetActive(false);
  }

  /// <summary>
  /// 显示.
  /// </summary>
  private void Show()
  {
    selfTarget.gameObject.SetActive(true);
  }

  private void Update()
  {
    // In drag mode the widget follows the target each frame while the coroutine moves the finger
    // inside it.
    if (dragMode)
    {
      if (target != null)
      {
        UpdatePosition();
      }
    }
    else
    {
      // Outside drag mode the finger glides toward the target rather than jumping to it.
      moveToTarget();
    }
  }

  /// <summary>
  /// 移动到目标.
  /// </summary>
  private void moveToTarget()
  {
    if (target != null)
    {
      // 定义目标点.
      Vector3 destPoint = target.position;

      // 引导控件手指的prefab.
      Transform orangeFinger = this.transform.Find("Child/Finger");

      // 是否是ui类型.
      if (target.gameObject.layer == LayerMask.NameToLayer("GUI"))
      {
        // 判断目前坐标是否达到目标点.
        if (Vector3.Distance(orangeFinger.position, destPoint) < 0.1f)
        {
          // Reaching the target clears oldTarget; target itself is left set.
          oldTarget = null;
        }
        else
        {
          // 自定义速度.
          int gFollowSpeed = 1;
          // GUI targets are compared in world space, where a speed of 1 unit per second is enough
          // for NGUI's small world scale.
          float step = gFollowSpeed * Time.deltaTime;

          // 获取距离目标点的最大移动距离, 缓慢地插值到目标点.
          orangeFinger.position = Vector3.MoveTowards(orangeFinger.position, destPoint, step);
        }
      }
      else
      {
        // 获取ui下的手指坐标.
        Vector3 localOrangeFinger = orangeFinger.localPosition + transform.localPosition;

        // 如果是物体.
        PhysicalObject physicalobj = target.GetComponent<PhysicalObject>();
        if (physicalobj != null)
        {
          // 读取目标注视点的位置.
          destPoint = physicalobj.GetTargetLookAtPosition();

          // 转换到ui界面上的坐标.
          Vector2 targetScreenPoint = GUIUtil.TownWorldToUIScreenPoint(destPoint);
          // Z is dropped so the distance check below measures only the on-screen gap.
          destPoint = new Vector3(targetScreenPoint.x, targetScreenPoint.y, 0f);
        }

        // 判断目前坐标是否达到目标点.
        if (Vector3.Distance(localOrangeFinger, destPoint) < 1)
        {
          oldTarget = null;
        }
        else
        {
          // 自定义速度.
          int gFollowSpeed = 600;
          // Speed in UI pixels per second, much larger than the GUI branch because the units
          // differ.
          float step = gFollowSpeed * Time.deltaTime;

          // 获取距离目标点的最大移动距离, 缓慢地插值到目标点.
          orangeFinger.localPosition = Vector3.MoveTowards(localOrangeFinger, destPoint, step) - transform.localPosition;
        }
      }
    }
  }

  /// <summary>
  /// 获取手指坐标.
  /// </summary>
  /// <returns>The finger position.</returns>
  public Vector3 GetFingerPos()
  {
    return transform.Find("Child/Finger").position;
  }

  /// <summary>
  /// 更新位置.
  /// </summary>
  private void UpdatePosition()
  {
    // Shown first so a target that was hidden earlier reappears once it is active again.
    Show();

    if (target != null)
    {
      if (target.gameObject.layer == LayerMask.NameToLayer("GUI"))
      {
        // GUI targets already share the UI space, so their world position is copied directly.
        transform.position = target.position;
      }
      else
      {
        Vector3 targetPos = target.position;
        PhysicalObject targetPhyObj = target.GetComponent<PhysicalObject>();

        if (targetPhyObj != null)
        {
          // An inactive world object has no meaningful screen point, so the hand hides until the
          // next update.
          if (!targetPhyObj.gameObject.activeSelf)
          {
            Hide();
            return;
          }

          targetPos = targetPhyObj.GetTargetLookAtPosition();
        }

        Vector3 realTarget = targetPos;

        // 计算目标点和偏移量.
        Vector3 orangeFingerPos = realTarget + Vector3.up * height + Vector3.right * side;

        Vector3 newFingerPoint = GUIUtil.TownWorldToUIScreenPoint(orangeFingerPos);

        transform.localPosition = newFingerPoint;
      }
    }
  }

  /// <summary>
  /// 按下.
  /// </summary>
  public void press()
  {
    transform.Find("Child/Finger/Press").gameObject.SetActive(true);
    transform.Find("Child/Finger/Normal").gameObject.SetActive(false);
  }

  /// <summary>
  /// 松开.
  /// </summary>
  public void release()
  {
    transform.Find("Child/Finger/Press").gameObject.SetActive(false);
    transform.Find("Child/Finger/Normal").gameObject.SetActive(true);
    // Releasing also hides the Drag sprite; press and drag leave it as it was.
    transform.Find("Child/Finger/Drag").gameObject.SetActive(false);
  }

  /// <summary>
  /// 拖动.
  /// </summary>
  public void drag()
  {
    transform.Find("Child/Finger/Press").gameObject.SetActive(true);
    transform.Find("Child/Finger/Normal").gameObject.SetActive(false);
  }

  /// <summary>
  /// PRESS presses and lets go every PressSec; POINT holds still.
  /// </summary>
  public void SetMode(EMode mode)
  {
    this.mode = mode;
    if (pressLoop != null)
    {
      StopCoroutine(pressLoop);
      pressLoop = null;
    }
    if (mode == EMode.PRESS && gameObject.activeInHierarchy)
    {
      pressLoop = StartCoroutine(PressLoop());
    }
    else
    {
      release();
    }
  }

  private void OnEnable()
  {
    // A hand hidden over an inactive target shows again with the widget.
    if (selfTarget != null)
    {
      Show();
    }
    if (mode == EMode.PRESS && pressLoop == null)
    {
      pressLoop = StartCoroutine(PressLoop());
    }
  }

  private void OnDisable()
  {
    // A hidden object's coroutines stop.
    pressLoop = null;
  }

  private IEnumerator PressLoop()
  {
    while (true)
    {
      press();
      yield return new WaitForSeconds(PressSec);
      release();
      yield return new WaitForSeconds(PressSec);
    }
  }

  /// <summary>
  /// Sends the hand to the object (none with null) and keeps the offset as TargetOffset; like the
  /// tutorials that set target and oldTarget, oldTarget is cleared when the hand gets there. With
  /// show, a hidden hand is shown.
  /// </summary>
  public void SetTarget(GameObject go, Vector3 offset, bool show)
  {
    Transform newTarget = go != null ? go.transform : null;
    if (newTarget != target)
    {
      previousTarget = target;
      target = newTarget;
    }
    oldTarget = newTarget;
    TargetOffset = offset;
    if (show && !gameObject.activeInHierarchy)
    {
      ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget");
    }
  }

  /// <summary>
  /// The object the hand pointed at before SetTarget last moved it, or null.
  /// </summary>
  public Component GetOldTargetInfo()
  {
    return previousTarget;
  }

  /// <summary>
  /// 设置拖拽图标.
  /// </summary>
  /// <param name="item">Item.</param>
  public GameObject SetDragIcon(GameObject item)
  {
    Transform finger = transform.Find("Child/Finger");

    // 添加移动的物体.
    GameObject dragIcon = NGUITools.AddChild(finger.gameObject, item.gameObject);
    dragIcon.transform.localPosition = new Vector3(0, 0, 0);

    // 切换到drag.
    TargetActionButton tab = dragIcon.GetComponent<TargetActionButton>();
    // Only the first of these three component types found is switched to its drag look.
    if (tab != null)
    {
      tab.SwitchToDragView();
    }
    else
    {
      FactoryRecipeSlot slot = dragIcon.GetComponent<FactoryRecipeSlot>();
      if (slot != null)
      {
        slot.SwitchToDragView();
      }
      else
      {
        StorageItemChooseButton button = dragIcon.GetComponent<StorageItemChooseButton>();
        if (button != null)
        {
          button.SwitchToDragView();
        }
      }
    }

    // Input on the clone is disabled so the demonstration copy cannot be clicked or trigger
    // actions.
    TButtonEnabler[] components = dragIcon.GetComponents<TButtonEnabler>();
    foreach (TButtonEnabler component in components)
    {
      component.enabled = false;
    }

    BoxCollider2D[] collider2Ds = dragIcon.GetComponents<BoxCollider2D>();
    foreach (BoxCollider2D collider2D in collider2Ds)
    {
      collider2D.enabled = false;
    }

    UIButton[] UIbtns = dragIcon.GetComponents<UIButton>();
    foreach (UIButton UIbtn in UIbtns)
    {
      UIbtn.enabled = false;
    }

    UIEventTrigger[] eventTriggers = dragIcon.GetComponents<UIEventTrigger>();
    foreach (UIEventTrigger eventTrigger in eventTriggers)
    {
      eventTrigger.enabled = false;
    }

    return dragIcon;
  }

  /// <summary>
  /// 播放拖动的动画文件.
  /// </summary>
  /// <returns>The drag animation.</returns>
  private IEnumerator PlayDragAnim()
  {
    // 设置该物体不可见.
    transform.transform.Find("Child").gameObject.SetActive(false);

    // 延迟时长.
    yield return new WaitForSeconds(DelaySec);

    // 设置该物体可见, 开始拖动动画.
    transform.transform.Find("Child").gameObject.SetActive(true);

    // Each loop restarts from StartDist; with LoopCount 0 or less the widget hides right away.
    for (int j = 0; j < LoopCount; ++j)
    {
      release();

      // 获取finger.
      Transform finger = this.transform.Find("Child/Finger");

      // 初始化位置.
      finger.localPosition = StartDist;

      // 初始化偏移量.
      this.transform.Find("Child/Sprite").localPosition = StartDist;

      // 目标位置为 (0, 0)
      Vector3 targetPos = Vector3.zero;
      // Moves at MoveDelta units per second; from (50,50) to the origin that takes about 0.47 s at
      // 150.
      while (Vector3.Distance(finger.localPosition, targetPos) >= 0.1f)
      {
        float step = MoveDelta * Time.deltaTime;
        finger.localPosition = Vector3.MoveTowards(finger.localPosition, targetPos, step);
        yield return null;
      }

      // 按下.
      press();

      // 停顿一段时间.
      yield return new WaitForSeconds(PressSec);

      // 拖动方式.
      drag();

      // 更改目标位置为短距离偏移.
      targetPos = DestDist;
      // Drag phase: with DestDist (100,0,0) and speed 150 this takes about 0.67 s.
      while (Vector3.Distance(finger.localPosition, targetPos) >= 0.1f)
      {
        float step = MoveDelta * Time.deltaTime;
        finger.localPosition = Vector3.MoveTowards(finger.localPosition, targetPos, step);
        yield return null;
      }
    }

    // The widget removes itself after the last loop.
    ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");

    yield break;
  }
  #endregion
}
