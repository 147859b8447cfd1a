/*
 * Runs a two-tab appearance editor for the player's own avatar: tab 0 picks a hair style, a hue
 * and a brightness shade within that hue, and tab 1 picks a face and a skin color.
 * UpdateDataSource fills the choice lists from blueprint tables, records the avatar's current
 * choices as reset indices, and keeps a copy of the appearance. Each click handler parses the
 * two-digit slot name back into a list index, stores it as the current index, previews the change
 * on the avatar's character and recomputes the price against the reset indices. Close copies the
 * stored appearance back, while submit sends a head-accessory removal if a preview stripped one,
 * plus a replace request when any choice differs from the copy.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class BeautyShopWidget : PopupBaseSlideH
{
    /// <summary>
    /// Slot prefab for the hair and face item grids; colorSlotPrefab is used for the hue,
    /// brightness and skin color grids.
    /// </summary>
    public GameObject itemSlotPrefab;
    public GameObject colorSlotPrefab;
    /// <summary>
    /// Its children named "0" and "1" are the hair and face tabs; every grid path below starts from
    /// them.
    /// </summary>
    public UITable uiTable;
    /// <summary>
    /// UpdatePrice sets its enableButton from affordability and whether anything changed.
    /// </summary>
    public TButtonEnabler button;

    /// <summary>
    /// Index of the open tab: 0 is hair and 1 is face, matching the switch in ActivatePart.
    /// </summary>
    private int currentPartIndex;
    
    /// <summary>
    /// Hair-socket equipment this avatar may pick; an item's position here is also its slot's name,
    /// so the list order must not change while slots exist.
    /// </summary>
    private List<Equipment> hairs = new List<Equipment>();
    /// <summary>
    /// The reset indices describe the avatar's look when the data was loaded; pricing and the
    /// submit button compare the current indices against them.
    /// </summary>
    private int resetHairIndex;
    private int resetHueIndex;
    private int resetBrightnessIndex;

    /// <summary>
    /// One pure-hue entry per hue group, sorted by descending HueSortKey; currentHueIndex indexes
    /// this list.
    /// </summary>
    private List<HairColor> hues = new List<HairColor>();
    /// <summary>
    /// Every hair color, grouped by HueGroup and sorted by descending SortKey;
    /// currentBrightnessIndex is a position in the list of the current hue's group.
    /// </summary>
    private Dictionary<int, List<HairColor>> hairColorPresets = new Dictionary<int, List<HairColor>>();

    private int currentHairIndex;
    private int currentHueIndex;
    private int currentBrightnessIndex;

    /// <summary>
    /// Indices last drawn on screen; -1 can never equal a real index, so setting these to -1 forces
    /// the next update to redraw.
    /// </summary>
    private int prevHueIndex = -1;
    private int prevBrightnessIndex = -1;
    
    private List<Equipment> faces = new List<Equipment>();
    private int resetFaceIndex;

    /// <summary>
    /// Skin colors with the Shop flag, in table order; currentFaceColorIndex indexes this list.
    /// </summary>
    private List<SkinColor> faceColorPresets = new List<SkinColor>();
    private int resetFaceColorIndex;

    private int currentFaceIndex;
    private int currentFaceColorIndex;
    private int prevFaceColorIndex = -1;

    /// <summary>
    /// Totals computed by UpdatePrice and checked again by OnClickSubmit before anything is sent.
    /// </summary>
    private int heart;
    private int crystal;
    
    private MyAvatarData avatarData;
    /// <summary>
    /// Appearance when the data was loaded; OnClickClose copies it back and SendPacket compares
    /// against it.
    /// </summary>
    private AvatarAppearenceData originalAppearence;

    /// <summary>
    /// Local Y offsets of a tab's frame edges: collapsed tabs use 24 and -20, the open tab uses 185
    /// and -185.
    /// </summary>
    private const int topShrinked = 24;
    private const int topExpanded = 185;

    private const int bottomShrinked = -20;
    private const int bottomExpanded = -185;

    /// <summary>
    /// Set once a hair preview has unequipped a head accessory, so SendPacket also sends the
    /// removal.
    /// </summary>
    private bool removeHeadAcc = false;

    /// <summary>
    /// Sprite names for a slot frame: the first marks an item already in OutfitBeautyBoughtList,
    /// the second one not yet bought.
    /// </summary>
    private const string haveItemBG = "StitchBoxGreen";
    private const string noItemBG = "StitchBoxBrown";
    
	protected override void Start ()
    {
        base.Start();
        SetupViewTransform(this.transform.Find("Child"));

        // Fills the choice lists and indices that ResetLayout and every handler read.
        UpdateDataSource();
    }

    protected override void OnUpdateView()
    {
        // Opens the hair tab, redraws the color markers and reprices.
        ResetLayout();
    }

    private void UpdateDataSource()
    {
        this.avatarData = DataManager.Instance.GetMyAvatar();
        // A separate copy is needed because previews change avatarData, and OnClickClose restores
        // this copy over it.
        this.originalAppearence = new AvatarAppearenceData();
        this.originalAppearence.CopyFrom(this.avatarData.Appearence);

        this.hairs.Clear();
        this.faces.Clear();
        foreach (var blueprint in BlueprintStorage.Instance.Tables.Equipment.Records)
        {
            // An item is offered only if either shop flag is set, the avatar has reached its
            // LevLimit, and its gender is Both or matches the avatar; matching items outside the
            // Hair and Face sockets are dropped.
            if (blueprint.Value.BeautyShop == 0 && blueprint.Value.MagicShop == 0)
                continue;
            if (this.avatarData.Level < blueprint.Value.LevLimit)
                continue;
            if (blueprint.Value.Gender != Gender.Both && this.avatarData.Appearence.Gender != blueprint.Value.Gender)
                continue;
            if (blueprint.Value.Socket == Socket.Hair)
            {
                this.hairs.Add(blueprint.Value);
                continue;
            }
            if (blueprint.Value.Socket == Socket.Face)
            {
                this.faces.Add(blueprint.Value);
                continue;
            }
        }
        
        this.hues.Clear();
        this.hairColorPresets.Clear();
        foreach (var blueprint in BlueprintStorage.Instance.Tables.HairColor.Records)
        {
            // Each color joins the list for its HueGroup, which is created the first time that
            // group appears.
            HairColor hairColor = blueprint.Value as HairColor;
            
            int hueGroup = hairColor.HueGroup;
            List<HairColor> presets;
            if (!this.hairColorPresets.TryGetValue(hueGroup, out presets))
            {
                presets = new List<HairColor>();
                this.hairColorPresets.Add(hueGroup, presets);
            }
            presets.Add(hairColor);
            
            // Pure-hue entries also become the hue swatches, so a group shows up in the hue row
            // only if it contains a PureHue entry.
            if (hairColor.PureHue)
            {
                this.hues.Add(hairColor);
                continue;
            }
        }
        // Subtracting in the order obj2 - obj1 sorts in descending order: keys 2 and 5 end up with
        // 5 first.
        this.hues.Sort((HairColor obj1, HairColor obj2) => { return obj2.HueSortKey - obj1.HueSortKey; });
        foreach (var kv in this.hairColorPresets)
        {
            kv.Value.Sort((HairColor obj1, HairColor obj2) => { return obj2.SortKey - obj1.SortKey; });
        }
        
        // FindIndex returns -1 when the worn item is not in the list; Mathf.Max turns that into 0,
        // so the first entry becomes the reset choice.
        this.resetHairIndex = Mathf.Max(this.hairs.FindIndex(obj => (obj.ID == this.avatarData.Appearence.Outfit[Socket.Hair].ID)), 0);
        var currentHairColorRef = BlueprintStorage.Instance.Tables.HairColor[this.avatarData.Appearence.HairColorRefID];
        // The reset hue is the swatch of the worn color's group, and the reset brightness is the
        // worn color's position in that group's sorted list, again clamped to 0.
        this.resetHueIndex = Mathf.Max(this.hues.FindIndex(obj => (obj.HueGroup == currentHairColorRef.HueGroup)), 0);
        this.resetBrightnessIndex = Mathf.Max(this.hairColorPresets[this.hues[this.resetHueIndex].HueGroup].FindIndex(obj => (obj.ID == currentHairColorRef.ID)), 0);
        
        this.faceColorPresets.Clear();
        foreach (var blueprint in BlueprintStorage.Instance.Tables.SkinColor.Records)
        {
            // Only skin colors flagged Shop are offered.
            if (blueprint.Value.Shop)
                this.faceColorPresets.Add(blueprint.Value as SkinColor);
        }
        this.resetFaceIndex = Mathf.Max(this.faces.FindIndex(obj => (obj.ID == this.avatarData.Appearence.Outfit[Socket.Face].ID)), 0);
        this.resetFaceColorIndex = Mathf.Max(this.faceColorPresets.FindIndex(obj => (obj.ID == this.avatarData.Appearence.SkinColorRefID)), 0);

        // Starting with current equal to reset means UpdatePrice charges nothing and the submit
        // button starts disabled.
        this.currentHairIndex = this.resetHairIndex;
        this.currentHueIndex = this.resetHueIndex;
        this.currentBrightnessIndex = this.resetBrightnessIndex;

        this.currentFaceIndex = this.resetFaceIndex;
        this.currentFaceColorIndex = this.resetFaceColorIndex;
    }

    /// <summary>
    /// Returns the position of the hue's own pure entry within its group, so picking a new hue
    /// starts on that shade; an index left over from the old group could fall outside the new
    /// group's list.
    /// </summary>
    private int GetInitialHairBrightness(int hueIndex)
    {
        HairColor hairColorRef = this.hues[hueIndex];
        return Mathf.Max(this.hairColorPresets[hairColorRef.HueGroup].FindIndex(obj => (obj.ID == hairColorRef.ID)), 0);
    }

    private void ResetLayout()
    {
        // Shows the hair tab and builds its three grids.
        ActivatePart(0);

        // With the prev indices at -1, UpdateHairColor always rebuilds the brightness row and
        // UpdateFaceColor always moves the skin color marker.
        this.prevHueIndex = -1;
        this.prevBrightnessIndex = -1;
        UpdateHairColor();

        this.prevFaceColorIndex = -1;
        UpdateFaceColor();

        UpdatePrice();
    }

    private void ResetLayoutHair()
    {
        Transform grids = this.uiTable.transform.Find("0/View/Item/Panel/Grids");

        for (int i = 0; i < this.hairs.Count; i++)
        {
            Equipment equip = this.hairs[i];

            // Slots are named by two-digit index (3 becomes "03") and reused by that name, so a
            // redraw updates existing slots and creates only the missing ones.
            Transform t = grids.Find(i.ToString("D2"));
            if (t == null)
                t = NGUITools.AddChild(grids.gameObject, this.itemSlotPrefab).transform;
            t.name = i.ToString("D2");

            t.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetHairTexture(equip.BundleNumber, equip.Name);
            t.Find("Selected").gameObject.SetActive(this.currentHairIndex == i);
            
            Transform frame = t.Find("BG");
            // The frame shows whether the avatar already owns this item, which is also what
            // decides whether UpdatePrice charges for it.
            frame.GetComponent<UISprite>().spriteName = (ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitBeautyBoughtList.Contains(equip.ID) ? haveItemBG : noItemBG);

            UIEventTrigger uiEventTrigger = frame.GetComponent<UIEventTrigger>();
            // The handler receives the slot's GameObject and parses its name back to the index;
            // EventDelegate.Set replaces the trigger's click list, so reused slots do not gain
            // extra handlers.
            EventDelegate ed = new EventDelegate(this, "OnSelectHair");
            ed.parameters[0] = new EventDelegate.Parameter() { obj = t.gameObject, field = "gameObject" };
            EventDelegate.Set(uiEventTrigger.onClick, ed);
        }
        
        // Asks the grid to lay out any slots just added.
        grids.GetComponent<UIGrid>().repositionNow = true;
    }

    private void ResetLayoutHairHue()
    {
        Transform grids = this.uiTable.transform.Find("0/View/Color/Panel/Grids");

        for (int i = 0; i < this.hues.Count; i++)
        {
            HairColor hairColor = this.hues[i];

            Transform t = grids.Find(i.ToString("D2"));
            if (t == null)
            {
                t = NGUITools.AddChild(grids.gameObject, this.colorSlotPrefab).transform;
            }
            t.name = i.ToString("D2");
            t.GetComponent<UISprite>().color = hairColor.GUIColor.ToUnityRGB();
            // Every hue swatch is drawn with its marker off.
            t.Find("Selected").gameObject.SetActive(false);

            UIEventTrigger uiEventTrigger = t.GetComponent<UIEventTrigger>();
            EventDelegate ed = new EventDelegate(this, "OnSelectHairHue");
            ed.parameters[0] = new EventDelegate.Parameter() { obj = t.gameObject, field = "gameObject" };
            EventDelegate.Set(uiEventTrigger.onClick, ed);
        }

        grids.GetComponent<UIGrid>().repositionNow = true;
    }

    private void ResetLayoutHairBrightness()
    {
        Transform grids = this.uiTable.transform.Find("0/View/Bright/Panel/Grids");

        // The brightness row shows only the current hue's group. Slots left over from a larger
        // group stay in the grid and are hidden here.
        List<HairColor> presets = this.hairColorPresets[this.hues[this.currentHueIndex].HueGroup];
        // Slots are made active again here because an earlier, smaller group may have hidden them.
        for (int i = 0; i < presets.Count; i++)
        {
            HairColor hairColorRef = presets[i];

            Transform t = grids.Find(i.ToString("D2"));
            if (t == null)
            {
                t = NGUITools.AddChild(grids.gameObject, this.colorSlotPrefab).transform;
            }
            t.name = i.ToString("D2");
            t.gameObject.SetActive(true);
            t.GetComponent<UISprite>().color = hairColorRef.GUIColor.ToUnityRGB();
            Transform selected = t.transform.Find("Selected");
            selected.gameObject.SetActive(this.currentBrightnessIndex == i);

            UIEventTrigger uiEventTrigger = t.GetComponent<UIEventTrigger>();
            EventDelegate ed = new EventDelegate(this, "OnSelectHairBrightness");
            ed.parameters[0] = new EventDelegate.Parameter() { obj = t.gameObject, field = "gameObject" };
            EventDelegate.Set(uiEventTrigger.onClick, ed);
        }
        foreach (Transform slot in grids)
        {
            // Parses every child's name, so each child of this grid must be named with a number.
            if (int.Parse(slot.name) >= presets.Count)
                slot.gameObject.SetActive(false);
        }

        grids.GetComponent<UIGrid>().repositionNow = true;
    }

    private void UpdateHairColor()
    {
        // A new hue means a new group of shades, so the whole row is rebuilt; a new shade within
        // the same hue only moves the marker.
        if (this.prevHueIndex != this.currentHueIndex)
        {
            ResetLayoutHairBrightness();
        }
        else if (this.prevBrightnessIndex != this.currentBrightnessIndex)
        {
            string selectedName = this.currentBrightnessIndex.ToString("D2");
            foreach (Transform t in this.uiTable.transform.Find("0/View/Bright/Panel/Grids"))
            {
                Transform selected = t.transform.Find("Selected");
                selected.gameObject.SetActive((selectedName == t.name));
            }
        }
        // Recording what was drawn lets the next call skip work when nothing changed.
        this.prevHueIndex = this.currentHueIndex;
        this.prevBrightnessIndex = this.currentBrightnessIndex;
    }

    private void ResetLayoutFace()
    {
        Transform grids = this.uiTable.transform.Find("1/View/Item/Panel/Grids");

        for (int i = 0; i < this.faces.Count; i++)
        {
            Equipment equip = this.faces[i];

            Transform t = grids.Find(i.ToString("D2"));
            if (t == null)
                t = NGUITools.AddChild(grids.gameObject, this.itemSlotPrefab).transform;
            t.name = i.ToString("D2");

            // Same slot reuse, naming, ownership frame and click wiring as the hair grid, but for
            // faces.
            t.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFaceTexture(equip.BundleNumber, equip.Name);
            t.Find("Selected").gameObject.SetActive(this.currentFaceIndex == i);
            
            Transform frame = t.Find("BG");
            frame.GetComponent<UISprite>().spriteName = (ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitBeautyBoughtList.Contains(equip.ID) ? haveItemBG : noItemBG);

            UIEventTrigger uiEventTrigger = frame.GetComponent<UIEventTrigger>();
            EventDelegate ed = new EventDelegate(this, "OnSelectFace");
            ed.parameters[0] = new EventDelegate.Parameter() { obj = t.gameObject, field = "gameObject" };
            EventDelegate.Set(uiEventTrigger.onClick, ed);
        }
        
        grids.GetComponent<UIGrid>().repositionNow = true;
    }

    private void ResetLayoutFaceColor()
    {
        Transform grids = this.uiTable.transform.Find("1/View/Color/Panel/Grids");

        for (int i = 0; i < this.faceColorPresets.Count; i++)
        {
            SkinColor skinColor = this.faceColorPresets[i];

            Transform t = grids.Find(i.ToString("D2"));
            if (t == null)
            {
                t = NGUITools.AddChild(grids.gameObject, this.colorSlotPrefab).transform;
            }
            t.name = i.ToString("D2");
            t.GetComponent<UISprite>().color = skinColor.GUIColor.ToUnityRGB();
            // Unlike the hue row, skin color swatches mark the current choice when built.
            t.Find("Selected").gameObject.SetActive(this.currentFaceColorIndex == i);

            UIEventTrigger uiEventTrigger = t.GetComponent<UIEventTrigger>();
            EventDelegate ed = new EventDelegate(this, "OnSelectFaceColor");
            ed.parameters[0] = new EventDelegate.Parameter() { obj = t.gameObject, field = "gameObject" };
            EventDelegate.Set(uiEventTrigger.onClick, ed);
        }

        grids.GetComponent<UIGrid>().repositionNow = true;
    }

    private void UpdateFaceColor()
    {
        // Only moves the marker when the skin color index has changed since the last draw.
        if (this.prevFaceColorIndex != this.currentFaceColorIndex)
        {
            string selectedName = this.currentFaceColorIndex.ToString("D2");
            foreach (Transform t in this.uiTable.transform.Find("1/View/Color/Panel/Grids"))
            {
                Transform selected = t.transform.Find("Selected");
                selected.gameObject.SetActive((selectedName == t.name));
            }
        }
        this.prevFaceColorIndex = this.currentFaceColorIndex;
    }

    private void UpdatePrice()
    {
        // Totals are rebuilt from zero on every call, from the current and reset indices alone.
        this.heart = 0;
        this.crystal = 0;

        // A changed hair is charged only if it is not already owned: an unbought hair shown as 100
        // hearts plus a changed color at 20 hearts totals 120 hearts.
        if (this.resetHairIndex != this.currentHairIndex && !ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitBeautyBoughtList.Contains(this.hairs[this.currentHairIndex].ID))
        {
            this.heart += this.hairs[this.currentHairIndex].DisplayShopHeart;
            this.crystal += this.hairs[this.currentHairIndex].DisplayShopCrystal;
        }

        // Hair color is charged whenever hue or shade differs from the reset choice; no ownership
        // check is made for colors.
        if (this.resetHueIndex != this.currentHueIndex || this.resetBrightnessIndex != this.currentBrightnessIndex)
        {
            HairColor hairColorRef = this.hairColorPresets[this.hues[this.currentHueIndex].HueGroup][this.currentBrightnessIndex];
            this.heart += hairColorRef.PriceHeart;
            this.crystal += hairColorRef.PriceCrystal;
        }

        if (this.resetFaceIndex != this.currentFaceIndex && !ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitBeautyBoughtList.Contains(this.faces[this.currentFaceIndex].ID))
        {
            this.heart += this.faces[this.currentFaceIndex].DisplayShopHeart;
            this.crystal += this.faces[this.currentFaceIndex].DisplayShopCrystal;
        }

        // Skin color is charged whenever it differs from the reset choice.
        if (this.resetFaceColorIndex != this.currentFaceColorIndex)
        {
            this.heart += this.faceColorPresets[this.currentFaceColorIndex].PriceHeart;
            this.crystal += this.faceColorPresets[this.currentFaceColorIndex].PriceCrystal;
        }

        var tPrice = viewTransform.Find("Price");
        var tCrystal = tPrice.Find("Crystal");
        var tHeart = tPrice.Find("Heart");

        tCrystal.gameObject.SetActive(true);
        tCrystal.Find("Label").GetComponent<UILabel>().text = this.crystal.ToNumberString();
        // Each total turns red when the avatar's balance of that currency is below it.
        tCrystal.Find("Label").GetComponent<UILabel>().color = (this.avatarData.Money.Crystal >= this.crystal) ? Color.white : Color.red;

        tHeart.gameObject.SetActive(true);
        tHeart.Find("Label").GetComponent<UILabel>().text = this.heart.ToNumberString();
        tHeart.Find("Label").GetComponent<UILabel>().color = (this.avatarData.Money.Heart >= this.heart) ? Color.white : Color.red;

        // Submit is enabled only when both totals are affordable and at least one of the five
        // indices differs from its reset value.
        button.enableButton = (this.avatarData.Money.Heart >= this.heart) && (this.avatarData.Money.Crystal >= this.crystal)
            && (this.currentHairIndex != this.resetHairIndex || this.currentHueIndex != this.resetHueIndex || this.currentBrightnessIndex != this.resetBrightnessIndex
            || this.currentFaceIndex != this.resetFaceIndex
            || this.currentFaceColorIndex != this.resetFaceColorIndex);

        // The crystal block was just activated, so the double-click behaviour depends only on the
        // crystal total being nonzero; otherwise it is turned off and ForceDisable is applied.
        var tdbClickButton = GOHelper.GetComponent<TDoubleClickButton>(button.gameObject);
        tdbClickButton.enabled = (tCrystal.gameObject.activeSelf && this.crystal != 0);
        if (!tdbClickButton.enabled)
            TDoubleClickButton.ForceDisable(button.gameObject);
    }

    public void OnSelectHair(GameObject selected)
    {
        // Clicks are ignored unless IsExpanded reports the popup as expanded.
        if (!IsExpanded())
            return;

        // The slot name, such as "07", parses back to the list index.
        int selectedIndex = int.Parse(selected.name);
        if (selectedIndex != this.currentHairIndex)
        {
            this.currentHairIndex = selectedIndex;

            UpdateHairColor();
            
            // Previews the pick on the avatar's character before repricing.
            ChangeHairPart();

            UpdatePrice();

            // Moves the selection marker by comparing slot names to the clicked slot's name.
            foreach (Transform t in this.uiTable.transform.Find("0/View/Item/Panel/Grids"))
            {
                Transform selectedSprite = t.transform.Find("Selected");
                selectedSprite.gameObject.SetActive((selected.name == t.name));
            }
        }
    }

    public void OnSelectHairHue(GameObject selected)
    {
        if (!IsExpanded())
            return;

        int selectedIndex = int.Parse(selected.name);
        if (selectedIndex != this.currentHueIndex)
        {
            this.currentHueIndex = selectedIndex;
            // The shade is reset along with the hue so that the brightness index stays within the
            // new group's list.
            this.currentBrightnessIndex = GetInitialHairBrightness(this.currentHueIndex);

            UpdateHairColor();

            ChangeHairPart();
            
            UpdatePrice();
        }
    }

    public void OnSelectHairBrightness(GameObject selected)
    {
        if (!IsExpanded())
            return;

        int selectedIndex = int.Parse(selected.name);
        if (selectedIndex != this.currentBrightnessIndex)
        {
            this.currentBrightnessIndex = selectedIndex;

            UpdateHairColor();

            ChangeHairPart();

            UpdatePrice();
        }
    }

    public void OnSelectFace(GameObject selected)
    {
        if (!IsExpanded())
            return;

        int selectedIndex = int.Parse(selected.name);
        if (selectedIndex != this.currentFaceIndex)
        {
            this.currentFaceIndex = selectedIndex;

            // Moves the skin color marker only if its index changed since the last draw.
            UpdateFaceColor();

            // Previews the face and skin color on the character before repricing.
            ChangeFacePart();

            UpdatePrice();
            
            // Moves the face marker the same way as in the hair grid.
            foreach (Transform t in this.uiTable.transform.Find("1/View/Item/Panel/Grids"))
            {
                Transform selectedSprite = t.transform.Find("Selected");
                selectedSprite.gameObject.SetActive((selected.name == t.name));
            }
        }
    }

    public void OnSelectFaceColor(GameObject selected)
    {
        if (!IsExpanded())
            return;

        int selectedIndex = int.Parse(selected.name);
        if (selectedIndex != this.currentFaceColorIndex)
        {
            this.currentFaceColorIndex = selectedIndex;

            UpdateFaceColor();

            ChangeFacePart();
            
            UpdatePrice();
        }
    }

    private void ChangeHairPart()
    {
        // The chosen color is the current shade within the current hue's group.
        HairColor hairColorRef = this.hairColorPresets[this.hues[this.currentHueIndex].HueGroup][this.currentBrightnessIndex];

        Equipment currentHairAccessory = this.avatarData.Appearence.GetVisibleEquippment(Socket.HeadAcc);
        // A visible head accessory whose ClearParts has bit 1 set is unequipped for the preview,
        // and removeHeadAcc makes SendPacket send the same removal.
        if (currentHairAccessory != null && ((currentHairAccessory.ClearParts & 1) == 1))
        {
            this.removeHeadAcc = true;

            CharacterHelper.UnequipItem(this.avatarData, currentHairAccessory.ID, false);
        }

        // The hair and color are applied only if the appearance allows the chosen hair to be
        // equipped.
        if (this.avatarData.Appearence.CanEquippable(this.hairs[this.currentHairIndex]))
        {
            CharacterHelper.ChangeHairAndHairColor
                (this.avatarData.Character, this.hairs[this.currentHairIndex].ID, 
                hairColorRef.ColorR, hairColorRef.ColorG, hairColorRef.ColorB, hairColorRef.RimColor, hairColorRef.RimPower);
        }
    }

    private void ChangeFacePart()
    {
        SkinColor skinColorRef = this.faceColorPresets[this.currentFaceColorIndex];

        // Applies the face and then reapplies the body outfit with the same skin colors, so that
        // face and body share the new tone.
        CharacterHelper.ChangeOutfit(this.avatarData.Character, this.faces[this.currentFaceIndex].ID, skinColorRef.BaseColor.ToUnityRGB(), skinColorRef.RimColor.ToUnityRGB(), skinColorRef.RimPower);
        CharacterHelper.ChangeOutfit(this.avatarData.Character, this.avatarData.Appearence.Outfit[Socket.Body].ID, skinColorRef.BaseColor.ToUnityRGB(), skinColorRef.RimColor.ToUnityRGB(), skinColorRef.RimPower);
    }

    public void OnClickSubmit()
    {
        if (!IsExpanded())
            return;

        // A request is sent only when both totals are affordable; either way the UI returns to its
        // basic state.
        if (this.avatarData.Money.Heart >= this.heart && this.avatarData.Money.Crystal >= this.crystal)
        {
            SendPacket();
        }

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }
    
    private void SendPacket()
    {
        // The accessory removal is sent before the replace request.
        if(this.removeHeadAcc) // Auto strip
            NetworkHelper.SendOutfitRemove(Socket.HeadAcc, GOAction.New());
        
        // IDs of the chosen hair color and skin color, for comparison with the stored appearance.
        int currentHairColorId = this.hairColorPresets[this.hues[this.currentHueIndex].HueGroup][this.currentBrightnessIndex].ID;
        int currentFaceColorId = this.faceColorPresets[this.currentFaceColorIndex].ID;

        // The replace request carries all four choices and is sent only if at least one differs
        // from the stored appearance.
        if (this.originalAppearence.Outfit[Socket.Hair].ID != this.hairs[this.currentHairIndex].ID || this.originalAppearence.HairColorRefID != currentHairColorId 
         || this.originalAppearence.Outfit[Socket.Face].ID != this.faces[this.currentFaceIndex].ID || this.originalAppearence.SkinColorRefID != currentFaceColorId)
            NetworkHelper.SendOutfitBeautyReplace(this.faces[this.currentFaceIndex].ID, currentFaceColorId, this.hairs[this.currentHairIndex].ID, currentHairColorId);
        
        // The sound plays whether or not the replace request was sent.
        ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Avatar-MakeOver");
    }

    public void OnClickClose()
    {
        if (!IsExpanded())
            return;

        // Undoes every preview by restoring the stored appearance and reapplying it to the
        // character.
        this.avatarData.Appearence.CopyFrom(this.originalAppearence);
        CharacterHelper.ApplyOutfit(this.avatarData.Appearence, this.avatarData.Character);

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    private void OnNavigateBack()
    {
        // Going back behaves exactly like closing, including the IsExpanded guard.
        OnClickClose();
    }

    public void OnClickPart(GameObject tab)
    {
        // Tab objects are named "0" and "1"; clicking the open tab does nothing.
        int tabIndex = int.Parse(tab.name);
        if (this.currentPartIndex == tabIndex)
            return;

        DeactivatePart(this.currentPartIndex);
        ActivatePart(tabIndex);
    }

    private void DeactivatePart(int tabIndex)
    {
        Transform tab = this.uiTable.transform.Find(tabIndex.ToString());
        tab.Find("View").gameObject.SetActive(false);
        // Collapses the tab frame to its shrunk offsets after hiding its view.
        tab.Find("Frame/Top").localPosition = new Vector3(0.0f, topShrinked, 0.0f);
        tab.Find("Frame/Bottom").localPosition = new Vector3(0.0f, bottomShrinked, 0.0f);
    }

    private void ActivatePart(int tabIndex)
    {
        // Collapses whichever tab was open first, including the same tab on the first call from
        // ResetLayout.
        DeactivatePart(this.currentPartIndex);

        Transform tab = this.uiTable.transform.Find(tabIndex.ToString());
        tab.Find("View").gameObject.SetActive(true);
        tab.Find("Frame/Top").localPosition = new Vector3(0.0f, topExpanded, 0.0f);
        tab.Find("Frame/Bottom").localPosition = new Vector3(0.0f, bottomExpanded, 0.0f);

        // Set before the grids are built, because the switch below reads it.
        this.currentPartIndex = tabIndex;
        
        Transform itemView = tab.Find("View/Item");
        Transform colorView = tab.Find("View/Color");
        Transform brightView = tab.Find("View/Bright");
        
        // Restriction is switched off while the grids are rebuilt and switched back on once they
        // are built.
        itemView.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = false;
        colorView.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = false;
        // The face tab's layout never uses a Bright row, so brightView may be null there.
        if (brightView != null)
            brightView.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = false;
        
        switch (this.currentPartIndex)
        {
            case 0: // Hair
                ResetLayoutHair();
                ResetLayoutHairHue();
                ResetLayoutHairBrightness();
                break;
            case 1: // Face
                ResetLayoutFace();
                ResetLayoutFaceColor();
                break;
        }
        
        itemView.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = true;
        colorView.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = true;
        if (brightView != null)
            brightView.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = true;
        
        // Re-lays out the table after one tab has grown and the other has shrunk.
        this.uiTable.Reposition();
    }
}
