/*
 * On Start, activates the child named MSG_ plus the message value. Its view-keepnet button routes
 * by the keepnet's contents. With fish waiting, LevelUp opens the fishing result for the first
 * fish, and any other message opens the aquarium on that fish's habitat. An empty keepnet just
 * returns to the basic state.
 */
using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// Fishing message widget for alert notifying the player is able to release 
/// the fish into the aquarium or released immediatly by level up.
/// </summary>
public class FishingMessageWidget : WidgetBase
{
  public FishingMessage message;

  protected override void Start()
  {
    base.Start();
    transform.Find("MSG_" + message.ToString()).gameObject.SetActive(true);

    List<FishKeepnet> fishKeepnet = ManagerBase<DataManager>.Instance.GetMyAvatar().Keepnet;
    if (fishKeepnet.Count > 0)
    {
      if (message == FishingMessage.AquariumFull)
      {
        // For AquariumFull, the habitat of the first keepnet fish chooses between the Sea and
        // River pictures.
        QuavaRix.Blueprint.FishHabitat habitat = BlueprintStorage.Instance.Tables.Fish[fishKeepnet[0].FishRef].Habitat;
        transform.Find("MSG_" + message.ToString() + "/Aquarium/Sea").gameObject.SetActive(habitat == QuavaRix.Blueprint.FishHabitat.Sea);
        transform.Find("MSG_" + message.ToString() + "/Aquarium/River").gameObject.SetActive(habitat == QuavaRix.Blueprint.FishHabitat.River);
      }
    }

    if (fishKeepnet.Count > 0 && message == FishingMessage.LevelUp)
    {
      // Change "view keepnet" string to "OK"
      transform.Find("Yes/O").GetComponent<TLocalizedString>().stringID = "OK";
    }
  }

  public void OnClickViewKeepnet()
  {
    List<FishKeepnet> fishKeepnet = ManagerBase<DataManager>.Instance.GetMyAvatar().Keepnet;
    if (fishKeepnet.Count > 0)
    {
      if (message == FishingMessage.LevelUp)
      {
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateFishingResult(fishKeepnet[0].FishRef, fishKeepnet[0].FishGrade, fishKeepnet[0].FishSize));
      }
      else
      {
        QuavaRix.Blueprint.FishHabitat habitat = BlueprintStorage.Instance.Tables.Fish[fishKeepnet[0].FishRef].Habitat;
        // The habitat reaches the aquarium widget through the callback, which sets activeHabitat
        // on it.
        ManagerBase<UIManager>.Instance.ChangeToGUIView<AquariumWidget>("Aquarium Widget",
          GUIViewOption.Default,
          (AquariumWidget a) =>
          {
            a.activeHabitat = habitat;
          });
      }
    }
    else
    {
      ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }
  }

  public void OnClickClose()
  {
    ManagerBase<UIManager>.Instance.ChangeToBasicState();
  }

  /// <summary>
  /// Back navigation closes the widget the same way as the close button.
  /// </summary>
  private void OnNavigateBack()
  {
    OnClickClose();
  }
}
