/*
 * Keeps the pop-up widgets and 3D cue markers that belong to one game object. 2D widgets are
 * spawned and destroyed through WidgetManager and cached by their string id in ui2Ds. 3D cues are
 * spawned with ResourceHelper from FX prefabs, made to follow this transform through AttachAsChild
 * and cached by UI3D key in ui3Ds. Show and Hide work on the 2D cache, while SpawnActionCue,
 * SpawnQuestCue, GetUI3D and Despawn work on the 3D cache. Disabling the object destroys every 2D
 * widget but only deactivates the 3D cues, and enabling it reactivates whatever is still cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetHolder : MonoBehaviour
{
    /// <summary>
    /// Spawned 2D widgets keyed by widget id, with at most one entry per id.
    /// </summary>
    private Dictionary<string, GameObject> ui2Ds = new Dictionary<string, GameObject>();
    /// <summary>
    /// 3D cue objects keyed by UI3D value, one per key.
    /// </summary>
    private Dictionary<UI3D, GameObject> ui3Ds = new Dictionary<UI3D, GameObject>();

    /// <summary>
    /// Destroys the cached 2D widgets through WidgetManager; the 3D cues are not touched here.
    /// </summary>
    private void OnDestroy()
    {
        foreach (KeyValuePair<string, GameObject> keyValuePair in this.ui2Ds)
        {
            // A Unity object destroyed elsewhere compares equal to null, so such entries are
            // skipped rather than destroyed again.
            if (keyValuePair.Value != null)
            {
                ManagerBase<WidgetManager>.Instance.DestroyWidget(keyValuePair.Value);
            }
        }
        this.ui2Ds.Clear();
    }

    private void OnEnable()
    {
        // ui2Ds only holds widgets shown since the last OnDisable here, because OnDisable empties
        // that map.
        foreach (KeyValuePair<string, GameObject> keyValuePair in this.ui2Ds)
        {
            if (keyValuePair.Value != null)
            {
                keyValuePair.Value.gameObject.SetActive(true);
            }
        }
        foreach (KeyValuePair<UI3D, GameObject> keyValuePair2 in this.ui3Ds)
        {
            if (keyValuePair2.Value != null)
            {
                keyValuePair2.Value.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 2D widgets are destroyed and forgotten, so a later Show spawns fresh ones, while 3D cues
    /// stay cached and are only deactivated for OnEnable to bring back.
    /// </summary>
    private void OnDisable()
    {
        foreach (KeyValuePair<string, GameObject> keyValuePair in this.ui2Ds)
        {
            if (keyValuePair.Value != null)
            {
                ManagerBase<WidgetManager>.Instance.DestroyWidget(keyValuePair.Value);
            }
        }
        this.ui2Ds.Clear();
        foreach (KeyValuePair<UI3D, GameObject> keyValuePair2 in this.ui3Ds)
        {
            if (keyValuePair2.Value != null)
            {
                keyValuePair2.Value.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For a known id, spawns the widget on first use, attaches it to this transform, shows it and
    /// returns its component; an unknown id or null returns null and spawns nothing. Each branch
    /// repeats the same steps with its own widget type.
    /// </summary>
    public WidgetBase Show(string widgetID)
    {
        string text = widgetID;
        if (text != null)
        {
            if (text == "Avatar Locator Widget")
            {
                
                // A second Show with the same id reuses the cached object, so the widget is shown
                // again instead of duplicated.
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("Avatar Locator Widget"));
                }
                AvatarLocatorWidget component = this.ui2Ds[widgetID].GetComponent<AvatarLocatorWidget>();
                // Only the avatar widget also gets a visitor id, read from the Identity component,
                // which must be on this object.
                component.visitorID = base.GetComponent<Identity>().instanceID.id;
                component.attachTo = base.transform;
                component.Show();
                return component;
            }
            if (text == "Friend Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("Friend Locator Widget"));
                }
                FriendLocatorWidget component2 = this.ui2Ds[widgetID].GetComponent<FriendLocatorWidget>();
                component2.attachTo = base.transform;
                component2.Show();
                return component2;
            }
            if (text == "Object Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("Object Locator Widget"));
                }
                ObjectLocatorWidget component3 = this.ui2Ds[widgetID].GetComponent<ObjectLocatorWidget>();
                component3.attachTo = base.transform;
                component3.Show();
                return component3;
            }
            if (text == "Specialty Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("Specialty Locator Widget"));
                }
                SpecialtyLocatorWidget component4 = this.ui2Ds[widgetID].GetComponent<SpecialtyLocatorWidget>();
                component4.attachTo = base.transform;
                component4.Show();
                return component4;
            }
            if (text == "Raft Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("Raft Locator Widget"));
                }
                RaftLocatorWidget component5 = this.ui2Ds[widgetID].GetComponent<RaftLocatorWidget>();
                component5.attachTo = base.transform;
                component5.Show();
                return component5;
            }
            if (text == "DragonBoat Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("DragonBoat Locator Widget"));
                }
                DragonBoatLocatorWidget component6 = this.ui2Ds[widgetID].GetComponent<DragonBoatLocatorWidget>();
                component6.attachTo = base.transform;
                component6.Show();
                return component6;
            }
            if (text == "TalkTree Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("TalkTree Locator Widget"));
                }
                TalkTreeLocatorWidget component7 = this.ui2Ds[widgetID].GetComponent<TalkTreeLocatorWidget>();
                component7.attachTo = base.transform;
                component7.Show();
                return component7;
            }
            if (text == "CallDweller Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("CallDweller Locator Widget"));
                }
                CallDwellerLocatorWidget component8 = this.ui2Ds[widgetID].GetComponent<CallDwellerLocatorWidget>();
                component8.attachTo = base.transform;
                component8.Show();
                return component8;
            }
            if (text == "CallDwellerOrder Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("CallDwellerOrder Locator Widget"));
                }
                CallDwellerOrderLocatorWidget component9 = this.ui2Ds[widgetID].GetComponent<CallDwellerOrderLocatorWidget>();
                component9.attachTo = base.transform;
                component9.Show();
                return component9;
            }
            if (text == "Gacha Locator Widget")
            {
                if (!this.ui2Ds.ContainsKey(widgetID))
                {
                    this.ui2Ds.Add(widgetID, ManagerBase<WidgetManager>.Instance.SpawnWidget("Gacha Locator Widget"));
                }
                GachaLocatorWidget component10 = this.ui2Ds[widgetID].GetComponent<GachaLocatorWidget>();
                component10.attachTo = base.transform;
                component10.Show();
                return component10;
            }
        }

        return null;
    }

    /// <summary>
    /// Shows the widget as Show(widgetID) does, then for the friend widget overwrites its visitor
    /// id; the lookup cannot miss, because that Show call has just cached the friend entry.
    /// </summary>
    public void Show(string widgetID, bool questMode, long visitorID)
    {
        this.Show(widgetID);
        if (widgetID == "Friend Locator Widget")
        {
           FriendLocatorWidget component = this.ui2Ds[widgetID].GetComponent<FriendLocatorWidget>();
           component.visitorID = visitorID;
        }
    }

    /// <summary>
    /// Destroys and forgets the widget for a known id; ids that are unknown or not currently shown
    /// are ignored. Each branch returns after removing its entry, so at most one branch acts.
    /// </summary>
    public void Hide(string widgetID)
    {
        GameObject value = null;
        string text = widgetID;
        if (text != null)
        {
            if (text == "Avatar Locator Widget")
            {
                // TryGetValue lets a Hide without an earlier Show pass without throwing.
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "Friend Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "Object Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "Specialty Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "Raft Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "DragonBoat Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "TalkTree Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "CallDweller Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "CallDwellerOrder Locator Widget")
            {
                if (this.ui2Ds.TryGetValue(widgetID, out value))
                {
                    ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                    this.ui2Ds.Remove(widgetID);
                    return;
                }
            }
            else if (text == "Gacha Locator Widget" && this.ui2Ds.TryGetValue(widgetID, out value))
            {
                ManagerBase<WidgetManager>.Instance.DestroyWidget(value);
                this.ui2Ds.Remove(widgetID);
            }
        }
    }

    /// <summary>
    /// Returns null when no cue is cached for the key.
    /// </summary>
    public GameObject GetUI3D(UI3D ui3D)
    {
        GameObject result;
        if (this.ui3Ds.TryGetValue(ui3D, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Destroys the cached cue at once with DestroyImmediate and drops the key; removing a key that
    /// is not there does not throw.
    /// </summary>
    public void Despawn(UI3D ui3D)
    {
        UnityEngine.Object.DestroyImmediate(this.GetUI3D(ui3D));
        this.ui3Ds.Remove(ui3D);
    }

    /// <summary>
    /// Spawns the action cue on the first call, names it _ActionCue and makes AttachAsChild follow
    /// this transform; later calls return the cached object.
    /// </summary>
    public GameObject SpawnActionCue()
    {
        GameObject gameObject;
        if (!this.ui3Ds.TryGetValue(UI3D.ActionCue, out gameObject))
        {
            gameObject = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_ExclamationMarkA01", base.transform);
            gameObject.name = "_ActionCue";
            AttachAsChild component = gameObject.GetComponent<AttachAsChild>();
            component.Target = base.transform;
            // ActionCue and QuestCue are separate keys, so both cues can exist at once even though
            // the exclamation variant uses the same prefab.
            this.ui3Ds.Add(UI3D.ActionCue, gameObject);
        }
        return gameObject;
    }

    /// <summary>
    /// Keeps one quest cue, either the question or the exclamation variant, and uses the object's
    /// name to tell which variant is cached.
    /// </summary>
    public GameObject SpawnQuestCue(bool isQuestion)
    {
        string text;
        if (isQuestion)
        {
            text = "_Question";
        }
        else
        {
            text = "_Exclam";
        }
        GameObject gameObject;
        bool flag = this.ui3Ds.TryGetValue(UI3D.QuestCue, out gameObject);
        // A cached cue of the other variant is replaced: with _Exclam cached, a call with
        // isQuestion true compares _Question against _Exclam, despawns the old cue and spawns the
        // question prefab. A call for the variant already cached returns the existing object.
        if (flag && !text.Equals(gameObject.name))
        {
            this.Despawn(UI3D.QuestCue);
            flag = false;
        }
        if (!flag)
        {
            if (isQuestion)
            {
                gameObject = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_QuestionMarkA01", base.transform);
            }
            else
            {
                gameObject = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_ExclamationMarkA01", base.transform);
            }
            // The next call compares against this name, so it must match text.
            gameObject.name = text;
            AttachAsChild component = gameObject.GetComponent<AttachAsChild>();
            component.Target = base.transform;
            this.ui3Ds.Add(UI3D.QuestCue, gameObject);
        }
        return gameObject;
    }
}
