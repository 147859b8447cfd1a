/*
 * Gathers non-asset change lists (mail, main, event and side quests, time orders) with a fluent
 * builder. New starts an empty instance. Each Set overload stores one list and returns the same
 * object, so calls can be chained. IsEmpty reports whether any non-empty list was given.
 */
using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// Components = Any combination of Mail, MainQuest, EventQuest, SideQuest and TimeOrder.
/// </summary>
public class NonAssetArgs
{
    string TimeQuestText;
    /// <summary>
    /// This flag only ever turns on. A later Set with a null or empty list replaces the stored list
    /// but does not clear the flag.
    /// </summary>
    bool notEmpty = false;

    public static NonAssetArgs New()
    {
        return new NonAssetArgs();
    }

    public List<MailChangeBase> Mail { get; private set; }
    public Vector2? MailFxStartAt { get; private set; }
    public List<MainQuestChangeBase> MainQuest { get; private set; }
    public List<EventQuestChangeBase> EventQuest { get; private set; }
    public List<SideQuestChangeBase> SideQuest { get; private set; }
    public List<TimeOrderChangeBase> TimeOrder { get; private set; }
    public bool CallByDialog { get; private set; }

    public NonAssetArgs Set(List<MailChangeBase> mailChanges)
    {
        if (mailChanges != null && mailChanges.Count > 0)
            notEmpty = true;
        Mail = mailChanges;
        return this;
    }

    /// <summary>
    /// Also records the screen point where the mail effect starts. The point is stored even when
    /// the list is null or empty.
    /// </summary>
    public NonAssetArgs Set(Vector2 position, List<MailChangeBase> mailChanges)
    {
        if (mailChanges != null && mailChanges.Count > 0)
            notEmpty = true;
        Mail = mailChanges;
        MailFxStartAt = position;
        return this;
    }

    public NonAssetArgs Set(List<MainQuestChangeBase> mainQuestChanges)
    {
        if (mainQuestChanges != null && mainQuestChanges.Count > 0)
            notEmpty = true;
        MainQuest = mainQuestChanges;
        return this;
    }

    public NonAssetArgs Set(List<EventQuestChangeBase> eventQuestChanges)
    {
        if (eventQuestChanges != null && eventQuestChanges.Count > 0)
            notEmpty = true;
        EventQuest = eventQuestChanges;
        return this;
    }

    public NonAssetArgs Set(List<SideQuestChangeBase> sideQuestChanges)
    {
        if (sideQuestChanges != null && sideQuestChanges.Count > 0)
            notEmpty = true;
        SideQuest = sideQuestChanges;
        return this;
    }

    public NonAssetArgs Set(List<TimeOrderChangeBase> timeOrderChanges)
    {
        if (timeOrderChanges != null && timeOrderChanges.Count > 0)
            notEmpty = true;
        TimeOrder = timeOrderChanges;
        return this;
    }

    /// <summary>
    /// Marks the changes as triggered from a dialog. It does not affect IsEmpty.
    /// </summary>
    public NonAssetArgs SetCallByDialog()
    {
        CallByDialog = true;
        return this;
    }

    /// <summary>
    /// Only the lists count here. For example, Set(emptyMailList).SetCallByDialog() still reports
    /// empty. Set(listWithOneMail) reports not empty, even after a later Set(null) for mail.
    /// </summary>
    public bool IsEmpty()
    {
        return !notEmpty;
    }
}
