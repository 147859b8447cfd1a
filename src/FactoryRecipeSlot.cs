/*
 * Drives one recipe entry in the factory's scrollable list. SetSlotItem fills the slot from
 * blueprint tables and the avatar's storages, marks it locked or craftable, and records in
 * lastSeeds any crop seed the recipe would use up. UpdateView wires the slot into its scroll view
 * and press/release events. PressSlot remembers the list position. OnDrag then turns a mostly
 * downward drag into a DragDropFactorySlot drag, and springs the list back to that position once
 * the scroll drag ends. FactoryProductSlot forwards its click to the widget registered as "Factory
 * Widget", if it exists.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;


public class FactoryProductSlot : MonoBehaviour
{
    public void OnClickExpandSlot()
    {
        var factoryWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FactoryWidget>("Factory Widget");
        if (factoryWidget != null)
        {
            factoryWidget.OnClickExpandSlot();
        }
    }
}

public class FactoryRecipeSlot : MonoBehaviour
{
    public UITexture itemTexture;
    public GameObject lockView;

    public FactoryRecipe recipe;
    public long factoryId;
    public int factoryRefID;
    /// <summary>
    /// Seed ids whose whole stock a recipe material needs. Only SetSlotItem clears the list; each
    /// CheckMaterials call appends to it.
    /// </summary>
    public List<int> lastSeeds = new List<int>();

    private UIScrollView scrollView;
    private Vector3 startOffset;

    /// <summary>
    /// Each UIDragScrollView got from the slot's BoxCollider2D objects is pointed at the given
    /// list, so dragging the slot scrolls it. The first parameter of each delegate is replaced by
    /// one that reads this slot's gameObject field, so the delegates must declare at least one
    /// parameter.
    /// </summary>
    public void UpdateView(UIScrollView scrollView, EventDelegate onPress, EventDelegate onRelease)
    {
        this.scrollView = scrollView;

        var nguis = transform.GetComponents<BoxCollider2D>();
        foreach (var ngui in nguis)
        {
            var tmp = GOHelper.GetComponent<UIDragScrollView>(ngui.gameObject);
            tmp.scrollView = scrollView;
        }

        var evt = GetComponent<UIEventTrigger>();
        onPress.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
        EventDelegate.Set(evt.onPress, onPress);
        onRelease.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
        EventDelegate.Set(evt.onRelease, onRelease);

        transform.GetComponent<DragDropFactorySlot>().enabled = false;
    }

    /// <summary>
    /// The slot is locked when the recipe's LevLimit is above the avatar level. For example,
    /// LevLimit 10 at level 9 locks it. A locked slot hides Arrow and Storage and always shows
    /// BG/Impossible. An unlocked slot shows the stock of the product it makes and whether
    /// CheckMaterials passes.
    /// </summary>
    public void SetSlotItem(FactoryRecipe recipe, long factoryId, int factoryRefID)
    {
        gameObject.SetActive(true);
        lastSeeds.Clear();

        this.factoryId = factoryId;
        this.factoryRefID = factoryRefID;
        this.recipe = recipe;

        var stuffInfo = BlueprintStorage.Instance.Tables.Stuff[recipe.ID];
        itemTexture.mainTexture = ResourceHelper.GetItemIconTextureByName(stuffInfo.Name);

        var factoryRecipeInfo = BlueprintStorage.Instance.Tables.FactoryRecipe[recipe.ID];

        lockView.SetActive(factoryRecipeInfo.LevLimit > ManagerBase<DataManager>.Instance.GetMyAvatar().Level);
        if (lockView.activeSelf)
        {
            lockView.transform.Find("Label").GetComponent<UILabel>().text = StringUtil.GetLevel(factoryRecipeInfo.LevLimit);
            transform.Find("Arrow").gameObject.SetActive(false);
            transform.Find("Storage").gameObject.SetActive(false);
        }

        if (!lockView.activeSelf)
        {
            var stuffStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;

            transform.Find("Arrow").gameObject.SetActive(true);
            transform.Find("Storage").gameObject.SetActive(true);
            transform.Find("Storage/Mine").GetComponent<UILabel>().text =
                stuffStorage.FindItemByRefID(stuffInfo.ID).ToString();

            bool isloc = CheckMaterials();
            transform.Find("BG/Possible").gameObject.SetActive(isloc);
            transform.Find("BG/Impossible").gameObject.SetActive(!isloc);
        }
        else
        {
            transform.Find("BG/Possible").gameObject.SetActive(false);
            transform.Find("BG/Impossible").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Uses &amp;= instead of &amp;&amp; so that every material is checked even after one fails,
    /// which lets lastSeeds collect all three.
    /// </summary>
    public bool CheckMaterials()
    {
        bool ret = true;
        ret &= CheckMaterial(recipe.Material1);
        ret &= CheckMaterial(recipe.Material2);
        ret &= CheckMaterial(recipe.Material3);

        return ret;
    }

    /// <summary>
    /// A null material counts as satisfied. The count is taken from stuff storage and falls back to
    /// seed storage only when it is zero. When the stock equals the need exactly and the item is a
    /// crop not found on the farm, the item is recorded in lastSeeds. For example, a need of 3
    /// against a stock of 3 adds the item and returns true.
    /// </summary>
    bool CheckMaterial(MaterialItem material)
    {
        if (material == null)
            return true;

        var stuffStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;
        var seedStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage;

        var count = stuffStorage.FindItemByRefID(material.ItemRef);

        if (count == 0)
            count = seedStorage.FindItemByRefID(material.ItemRef);


        if (count == material.Count &&
            BlueprintStorage.Instance.Tables.Crop.Records.ContainsKey(material.ItemRef) &&
            !ManagerBase<FarmManager>.Instance.IsExistCrop(material.ItemRef))
        {
            lastSeeds.Add(material.ItemRef);
        }

        return count >= material.Count;
    }

    public void SwitchToDragView()
    {
        transform.Find("BG").gameObject.SetActive(false);
        transform.Find("Storage").gameObject.SetActive(false);
        transform.Find("Arrow").gameObject.SetActive(false);
    }

    /// <summary>
    /// Records the list position that OnDrag's spring-back returns to. The x value is negated from
    /// the panel's clip region.
    /// </summary>
    public void PressSlot()
    {
        if (ManagerBase<UIManager>.Instance.IsCinematicMode())
            return;

        transform.GetComponent<DragDropFactorySlot>().enabled = false;
        startOffset = new Vector3(-scrollView.panel.finalClipRegion.x, scrollView.transform.localPosition.y, 0f);
    }

    public void ReleaseSlot()
    {
        if (ManagerBase<UIManager>.Instance.IsCinematicMode())
            return;

        transform.GetComponent<DragDropFactorySlot>().enabled = false;
    }

    /// <summary>
    /// A locked slot, a drag already started, or a recipe drag in progress on the widget stops this
    /// early. A downward travel of more than 50 units starts a drag-and-drop. The handler springs
    /// the panel back at strength 8, then sets onDragFinished to null, which removes every handler
    /// on that event.
    /// </summary>
    public void OnDrag()
    {
        if (lockView.activeSelf)
            return;

        if (GetComponent<DragDropFactorySlot>().enabled)
            return;

        var isSlotDragging = GetComponentInParent<FactoryWidget>().isRecipeDragging;
        if (isSlotDragging)
            return;

        if (UICamera.currentTouch.totalDelta.y < -50f)
        {
            var tempScrollView = GetComponent<UIDragScrollView>().scrollView;
            tempScrollView.onDragFinished += () =>
            {
                SpringPanel.Begin(tempScrollView.panel.cachedGameObject, startOffset, 8f);
                tempScrollView.onDragFinished = null;
            };

            GetComponent<DragDropFactorySlot>().enabled = true;
            GetComponent<DragDropFactorySlot>().StartDragging();
        }
    }
}
