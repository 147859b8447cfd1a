/*
 * Shows a popup for releasing one aquarium fish, with a Sea or River background, icon, name, grade
 * stars, size, rarity and coin rate per hour. targetFish and habitat must be set before the view
 * updates. Show adds a backscreen whose callback hides the popup, and Hide removes it. Releasing
 * sends a sell request whose callback refreshes the aquarium widget and closes this popup.
 */
using UnityEngine;

using QuavaRix.Blueprint;

public class AquariumReleaseWidget : PopupBaseType1
{
    public QuavaRix.Fish targetFish;
    public FishHabitat habitat;

    private WareHouse curStorageRef;
    private WareHouse nextStorageRef;
    private bool upgradable;
    private StorageStuffData matStorageData;
    public bool isSeed;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        UpdateView();
    }

    public override void Show()
    {
        base.Show();
        
        // The backscreen is placed under this panel, and its callback hides the popup, which in
        // turn removes the backscreen.
        ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>(), GOAction.New(gameObject).OnLive(() => {
            Hide();
        }), true, false);
    }

    public override void Hide()
    {
        base.Hide();
        ManagerBase<WidgetManager>.Instance.HideBackscreen();
    }

    private void UpdateView()
    {
        Transform releaseView = viewTransform.Find("ReleaseView");
        Fish fish = BlueprintStorage.Instance.Tables.Fish[targetFish.FishRef];

        releaseView.Find("Sea").gameObject.SetActive(habitat == FishHabitat.Sea);
        releaseView.Find("River").gameObject.SetActive(habitat == FishHabitat.River);

        releaseView.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFishIconTexture(fish.Name);
        releaseView.Find("Name").GetComponent<UILabel>().text = fish.L10N().ExtName;

        // Grades 1 to 3 light that many stars under Rate; any other grade leaves the star objects
        // as they were. Reposition then lays out the visible stars.
        switch(targetFish.Grade)
        {
            case 1:
                {
                    releaseView.Find("Rate/0").gameObject.SetActive(true);
                    releaseView.Find("Rate/1").gameObject.SetActive(false);
                    releaseView.Find("Rate/2").gameObject.SetActive(false);
                    break;
                }
            case 2:
                {
                    releaseView.Find("Rate/0").gameObject.SetActive(true);
                    releaseView.Find("Rate/1").gameObject.SetActive(true);
                    releaseView.Find("Rate/2").gameObject.SetActive(false);
                    break;
                }
            case 3:
                {
                    releaseView.Find("Rate/0").gameObject.SetActive(true);
                    releaseView.Find("Rate/1").gameObject.SetActive(true);
                    releaseView.Find("Rate/2").gameObject.SetActive(true);
                    break;
                }
            default:
                {
                    break;
                }
        }

        releaseView.Find("Rate").GetComponent<UIGrid>().Reposition();

        // FishSize is divided by 1000 before formatting, so 2500 becomes 2.5.
        releaseView.Find("Size").GetComponent<UILabel>().text = StringUtil.GetWeight(targetFish.FishSize / 1000f);
        releaseView.Find("Dividend/Value").GetComponent<UILabel>().text = StringUtil.GetUIString("FGB_Rarity" + fish.FishRarity);

        FishGrade grade = FindFishGrade(targetFish.FishRef, targetFish.Grade);
        // CoinPerTime times 60 is shown per hour with at most one decimal, so 0.25 shows "15". A
        // missing grade record shows 0.
        releaseView.Find("Fee").GetComponent<UILabel>().text = string.Format("{0:0.#} / {1}", grade == null ? 0f : (grade.CoinPerTime * 60f), StringUtil.GetUIString("Time_Hour"));
    }

    /// <summary>
    /// Scans the FishGrade table and returns the first record matching both fish ID and grade, or
    /// null when none matches.
    /// </summary>
    private FishGrade FindFishGrade(int refId, short grade)
    {
        foreach (var obj in BlueprintStorage.Instance.Tables.FishGrade.Records)
        {
            if (obj.Value.FishID == refId && obj.Value.Grade == grade) {
                return obj.Value;
            }
        }
        return null;
    }

    public void OnClickRelease()
    {
        NetworkHelper.SendAquariumFishSell(targetFish.FishNo, targetFish.FishRef, targetFish.Grade, GOAction.New(gameObject).OnLive(() => {
            RefreshView();
        }));
    }

    /// <summary>
    /// The popup hides only if the Aquarium Widget is found; otherwise it stays open.
    /// </summary>
    private void RefreshView()
    {
        AquariumWidget uiAquarium = ManagerBase<WidgetManager>.Instance.GetWidget<AquariumWidget>("Aquarium Widget");
        if (uiAquarium != null)
        {
            uiAquarium.RefreshView();
            Hide();
        }
    }

    public void OnClickExpandClose()
    {
        // Closing is ignored unless IsExpanded reports true.
        if (!IsExpanded())
            return;

        Hide();
    }

    private void OnNavigateBack()
    {
        OnClickExpandClose();
    }
}
