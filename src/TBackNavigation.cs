/*
 * Routes the back key to one of the currently enabled navigation components, which are kept in a
 * static list in enable order. OnEnable appends and OnDisable removes, so the last entry is the
 * most recently enabled one. OnPressBackKey first lets an open double-click button close itself.
 * Otherwise it picks an entry and sends a message, OnNavigateBack by default, to that entry's
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

//안드로이드 back 버튼을 받을 컴포넌트.
public class TBackNavigation : MonoBehaviour
{
	public static BetterList<TBackNavigation> list = new BetterList<TBackNavigation>();

	public GameObject target;
	public bool overrideKey = false;
    public string sendMessage;

    protected void OnEnable()
	{
		list.Add(this);
	}

	public void OnDisable()
	{
		list.Remove(this);
	}

	public static void OnPressBackKey()
	{
        if (TDoubleClickButton.current != null)
        {
            TDoubleClickButton.current.Hide();
            return;
        }
        if (list.size == 0)
			return;
        TBackNavigation item;
        // While a cutscene plays, the newest entry is kept only if it is a QuestionWidget with
        // applicationQuit set. Otherwise the oldest entry, list[0], receives the key.
        if (ManagerBase<CutsceneManager>.Instance.IsPlaying)
        {
            item = list[list.size - 1];
            var questionWidget = item.GetComponent<QuestionWidget>();
            if (questionWidget == null || questionWidget.applicationQuit == false)
                item = list[0];
        }
        else
            item = list[list.size - 1];
        
		// overrideKey lets an entry sit on top of the list and swallow the key without sending
		// anything.
		if (item != null && item.overrideKey == false)
		{
            var target = item.target;
            if (target == null)
                target = item.gameObject;
            
            if (target != null && target.activeInHierarchy)
            {
                if (target.name.Contains("Game Main"))
                {
                    if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoorReady ||
                        ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor ||
                        ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoorSelect)
                    {
                        //건설중에는 중복 실행을 막기 위해 취소시킴 (SwipeLayer의 로직을 타게됨)
                        return;
                    }
                }

                // Unity's SendMessage with default options logs an error when no component on the
                // target has a method of that name.
                if (string.IsNullOrEmpty(item.sendMessage))
                    target.SendMessage("OnNavigateBack");
                else
                    target.SendMessage(item.sendMessage);
            }
		}
	}

	[ContextMenu("Debug")]
	void DebugNavigation()
	{
		foreach (var n in list)
		{
			Debug.Log(n.name + " t:" + n.target);
		}
	}
}
