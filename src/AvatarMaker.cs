/*
 * Drives an avatar creation screen. Awake loads the selectable hair and skin colours from
 * blueprint tables, and Reset(gender) rebuilds the per-gender part lists, rolls a random outfit
 * and opens the first tab. Every pick, random or from a clicked slot, goes through ApplyPart,
 * which records the equipment per socket and restyles the shared player character. The index
 * fields and colour references are shared state that the layout builders, selection handlers and
 * registration all read. OnClickGameStart sends the accumulated choices to the server, together
 * with whether the outfit was left as rolled.
 */
using System.Collections.Generic;
using System.Linq;
using DateTimeOffset = System.DateTimeOffset;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class AvatarMaker : MonoBehaviour
{
    // -------------------------------------------------------------------------
    // Internal
    // -------------------------------------------------------------------------
    public struct PartItem
    {
        /// <summary>
        /// Blueprint equipment record for one selectable part; sortKey is copied from its
        /// AvatarMakeItem row.
        /// </summary>
        public Equipment itemRef;
        public short sortKey;
    }
    /// <summary>
    /// Selects which gender's lists are active. Reset stores Female in place of Undefined, and
    /// CachePartsData picks the male data for any value other than Female.
    /// </summary>
    public Gender gender = Gender.Female;
    /// <summary>
    /// Per-socket lists for Hair, Face and Body, rebuilt by CachePartsData; an item marked Both
    /// appears in both maps.
    /// </summary>
    private Dictionary<Socket, List<PartItem>> femaleParts = new Dictionary<Socket, List<PartItem>>();
    private Dictionary<Socket, List<PartItem>> maleParts = new Dictionary<Socket, List<PartItem>>();
    /// <summary>
    /// Body items grouped by the name suffix that starts at the last underscore, so one cloth slot
    /// can stand for several equipment variants.
    /// </summary>
    private Dictionary<string, List<PartItem>> femaleClothes = new Dictionary<string, List<PartItem>>();
    private Dictionary<string, List<PartItem>> maleClothes = new Dictionary<string, List<PartItem>>();
    /// <summary>
    /// Views onto the active gender's lists, reassigned by CachePartsData; hairIndex, faceIndex and
    /// clothIndex index into these.
    /// </summary>
    private List<PartItem> hairParts;
    private List<PartItem> faceParts;
    private Dictionary<string, List<PartItem>> clothParts;
    /// <summary>
    /// Keys of clothParts copied to a list so a slot index maps to a group; built from the same
    /// dictionary, so its count and order match clothParts.
    /// </summary>
    private List<string> clothKeys;
    private List<HairColor> hairColors = new List<HairColor>();
    private List<SkinColor> skinColors = new List<SkinColor>();
    /// <summary>
    /// Last equipment applied per socket; OnClickGameStart reads its Hair, Face and Body entries.
    /// </summary>
    private Dictionary<Socket, Equipment> equippedParts = new Dictionary<Socket, Equipment>();
    private HairColor hairColorRef;
    private SkinColor skinColorRef;

    private AvatarAppearenceData appearence = new AvatarAppearenceData();
    /// <summary>
    /// Stays Outfit until the player clicks any slot, then becomes None; it is sent with the
    /// registration.
    /// </summary>
    private AvatarRegisterRandomType randomType = AvatarRegisterRandomType.Outfit;

    private int hairIndex = 0;
    private int faceIndex = 0;
    private int clothIndex = 0;

    public GameObject itemSlotPrefab;
    public GameObject colorSlotPrefab;
    public Transform genderButtons;
	public TButtonEnabler btnOKEnabler;
    public UITable table;
    public ParticleSystem randomPS;
    public UILabel shardName;

    private Transform itemSlots;
    private Transform colorSlots;

    // -------------------------------------------------------------------------
    private int currentPartIndex = 0;
    /// <summary>
    /// Time of the last part change or reset; Update plays the welcome animation once this is more
    /// than 15 seconds old.
    /// </summary>
    private float lastUpdated;

    /// <summary>
    /// Frame offsets with the same values as the literals DeactivatePart and ActivatePart use for
    /// collapsed and expanded tabs.
    /// </summary>
    private const int topShrinked = 24;
    private const int topExpanded = 140;
    private const int bottomShrinked = -20;
    private const int bottomExpanded = -140;

    // -------------------------------------------------------------------------
    // Player action
    // -------------------------------------------------------------------------
    public void Awake()
    {
        randomType = AvatarRegisterRandomType.Outfit;
        // Load hair colors from BP
        hairColors.Clear();
        // Only hair colours flagged for the avatar maker are offered.
        foreach(KeyValuePair<int, HairColor> pair in BlueprintStorage.Instance.Tables.HairColor.Records)
        {
            if(pair.Value.AvatarMaker)
            {
                hairColors.Add(pair.Value);
            }
        }
        // Sorts by descending HueSortKey, so keys 3 and 10 end up ordered 10, 3.
        hairColors.Sort(delegate(HairColor obj1, HairColor obj2) {
            return obj2.HueSortKey - obj1.HueSortKey;
        });

        // Load skin colors from BP
        skinColors.Clear();
        // Skin colours are filtered by their Shop flag and keep the table's enumeration order,
        // unlike hair colours.
        foreach (KeyValuePair<int, SkinColor> pair in BlueprintStorage.Instance.Tables.SkinColor.Records)
        {
            if(pair.Value.Shop)
            {
                skinColors.Add(pair.Value);
            }
        }

        ManagerBase<DataManager>.Instance.DeleteSavedUserData();

        shardName.text = GameManager.Connection.ShardName;
    }

    public void Reset(Gender gender)
    {
        randomType = AvatarRegisterRandomType.Outfit;
        appearence.Initialize();
        // Undefined falls back to Female, so the part maps and gender buttons work with a concrete
        // gender.
        if (gender == Gender.Undefined)
        {
            this.gender = Gender.Female;
        }
        else
        {
            this.gender = gender;
        }
        // Rebuilds the shared player character's skeleton and idle animation for the chosen
        // gender; the flags are set before any part is applied to it.
        var player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();        
        player.isOutdoor = true;
        player.useGravity = false;
        player.ImmediatePartsLoading = true;
        // Passes this.gender, so an undefined argument uses the Female fallback.
        player.InitBones("human", this.gender);
        player.InitAnimation("human_select");
        player.ForceUpdatePhysics();

        // Indices restart at zero, but SelectRandomParts overwrites them; hairColors[0] throws if
        // no hair colour passed the filter in Awake.
        hairIndex = faceIndex = clothIndex = 0;
        hairColorRef = hairColors[0];

        // Order matters: the part lists must exist for the chosen gender before the random
        // selection indexes them, and parts must be equipped before the tab's slots mark the
        // current selection.
        CachePartsData();
        SelectRandomParts(isFirst: true);
        // Reopens the hair tab and collapses whichever tab was open.
        ActivatePart(0);
        btnOKEnabler.enableButton = true;
        UpdateGenderButtons();
        lastUpdated = Time.time;
    }

    /// <summary>
    /// Groups a body item by the substring from its last underscore, keeping the underscore itself:
    /// a name like a_b_c is filed under _c. A name with no underscore makes LastIndexOf return -1,
    /// and Substring then throws.
    /// </summary>
    private void AddCloth(Dictionary<string, List<PartItem>> clothes, PartItem part)
    {
        // remove gender prefix from name
        string name = part.itemRef.Name.Substring(part.itemRef.Name.LastIndexOf('_'));
        List<PartItem> items = null;
        if (!clothes.TryGetValue(name, out items))
        {
            items = new List<PartItem>();
            clothes.Add(name, items);
        }

        items.Add(part);
    }

    private void CachePartsData()
    {
        // reset
        femaleParts.Clear();
        // Seeds the three socket keys that the loop indexes into; other sockets are skipped below,
        // so these lookups always find a list.
        femaleParts.Add(Socket.Hair, new List<PartItem>());
        femaleParts.Add(Socket.Face, new List<PartItem>());
        femaleParts.Add(Socket.Body, new List<PartItem>());

        maleParts.Clear();
        maleParts.Add(Socket.Hair, new List<PartItem>());
        maleParts.Add(Socket.Face, new List<PartItem>());
        maleParts.Add(Socket.Body, new List<PartItem>());

        femaleClothes.Clear();
        maleClothes.Clear();

        // Each AvatarMakeItem is keyed by the ID of its Equipment record; a missing equipment
        // record is logged and skipped.
        foreach (KeyValuePair<int, AvatarMakeItem> pair in BlueprintStorage.Instance.Tables.AvatarMakeItem.Records)
        {
            Equipment itemRef = BlueprintStorage.Instance.Tables.Equipment[pair.Key];
            if(itemRef == null)
            {
                DCon.LogWarning("item not found: ItemRefID=" + pair.Key);
                continue;
            }

            // Only hair, face and body items are selectable; any other socket is skipped.
            switch (itemRef.Socket)
            {
                case Socket.Hair:
                case Socket.Face:
                case Socket.Body:
                    break;
                default:
                    continue;
            }

            // An item marked Both gets a PartItem in each gender's maps.
            if (pair.Value.Gender == Gender.Female || pair.Value.Gender == Gender.Both)
            {
                PartItem item = new PartItem
                {
                    itemRef = itemRef,
                    sortKey = pair.Value.SortKey,
                };
                femaleParts[itemRef.Socket].Add(item);

                // Body items also go into the cloth groups, which the cloth tab uses instead of
                // the Body list.
                if (itemRef.Socket == Socket.Body)
                {
                    AddCloth(femaleClothes, item);
                }
            }

            if (pair.Value.Gender == Gender.Male || pair.Value.Gender == Gender.Both)
            {
                PartItem item = new PartItem
                {
                    itemRef = itemRef,
                    sortKey = pair.Value.SortKey,
                };
                maleParts[itemRef.Socket].Add(item);

                if (itemRef.Socket == Socket.Body)
                {
                    AddCloth(maleClothes, item);
                }   
            }
        }
        
        // Picks the active gender's views; any gender other than Female uses the male data.
        hairParts = this.gender == Gender.Female ? femaleParts[Socket.Hair] : maleParts[Socket.Hair];
        faceParts = this.gender == Gender.Female ? femaleParts[Socket.Face] : maleParts[Socket.Face];

        clothParts = this.gender == Gender.Female ? femaleClothes : maleClothes;
        clothKeys = new List<string>(this.gender == Gender.Female ? femaleClothes.Keys : maleClothes.Keys);
    }

    /// <summary>
    /// Rolls one random hair, hair colour, face, skin colour and cloth. Unity's integer
    /// Random.Range excludes its upper bound, so Range(0, 4) gives 0 to 3; an empty list gives 0,
    /// and indexing it then throws.
    /// </summary>
    private void SelectRandomParts(bool isFirst)
    {
        // Hair
        hairIndex = Random.Range(0, hairParts.Count);
        hairColorRef = hairColors[Random.Range(0, hairColors.Count)];
        ApplyPart(hairParts[hairIndex].itemRef);

        // Face
        faceIndex = Random.Range(0, faceParts.Count);
        // The first roll after Reset uses the default skin colour constant; later rolls pick from
        // the shop skin colours.
        if (isFirst)
        {
            skinColorRef = BlueprintStorage.Instance.Tables.SkinColor[BlueprintStorage.Instance.GetConstantInt(ConstantType.DefaultSkinColor)];
        }
        else
        {
            skinColorRef = skinColors[Random.Range(0, skinColors.Count)];
        }
        // Applied after skinColorRef is set, because ApplyPart passes the skin colour into the
        // outfit for non-hair sockets.
        ApplyPart(faceParts[faceIndex].itemRef);

        // Cloth
        clothIndex = Random.Range(0, clothKeys.Count);
        int listCount = clothParts[clothKeys[clothIndex]].Count;
        PartItem item = clothParts[clothKeys[clothIndex]][Random.Range(0, listCount)];
        ApplyPart(item.itemRef);

        // Stop and Clear before Play restart the burst even if the previous one is still running.
        randomPS.Stop();
        randomPS.Clear();
        randomPS.Play();
        PlayAnim();
    }

    /// <summary>
    /// Records the equipment for its socket, updates the appearance data and restyles the player.
    /// Hair uses the current hairColorRef and is shown only if the appearance data allows it; any
    /// other socket reapplies the whole outfit with skinColorRef, so both references must be set
    /// first. The idle timer resets even when there is no player.
    /// </summary>
    void ApplyPart(Equipment equipmentRef)
    {
        Socket socket = equipmentRef.Socket;
        equippedParts[socket] = equipmentRef;
        PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
        if (player != null)
        {
            if (socket == Socket.Hair)
            {
                appearence.SetEquipment(equipmentRef);
                appearence.SetHairColor(hairColorRef.ID);

                if (appearence.CanEquippable(equipmentRef))
                {
                    CharacterHelper.ChangeHairAndHairColor(player, equipmentRef.ID,
                        hairColorRef.ColorR, hairColorRef.ColorG, hairColorRef.ColorB,
                        hairColorRef.RimColor, hairColorRef.RimPower);
                }
            }
            else
            {                
                appearence.SetEquipment(equipmentRef);
                appearence.SetSkinColor(skinColorRef.ID);

                CharacterHelper.ApplyOutfit(appearence, player);
            }
        }
        lastUpdated = Time.time;
    }

    private void PlayAnim()
    {
        PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
        // Plays the part-change state and the make-over sound after each visible change.
        player.ChangeState(new CharacterStateChangePart(), true);
        ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Avatar-MakeOver", 0.7f, false);
    }
    
    private void Update()
    {
        // After more than 15 seconds without a part change this plays the welcome animation and
        // restarts the count, so it repeats every 15 seconds while the player is idle.
        if (Time.time - lastUpdated > 15)
        {
            lastUpdated = Time.time;
            PlayAnimWelcome();
        }
        // Re-enables the OK button every frame.
        btnOKEnabler.enableButton = true;
    }

    private void PlayAnimWelcome()
    {
        PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
        player.ChangeState(new CharacterStateWelcome(), false);
    }
    // -------------------------------------------------------------------------
    // Inspector event
    public void OnRandom()
    {
        randomType = AvatarRegisterRandomType.Outfit;
        SelectRandomParts(isFirst: false);
        ActivatePart(currentPartIndex);
    }

    /// <summary>
    /// Builds the outfit from equippedParts, whose indexer throws unless Hair, Face and Body have
    /// all been applied; accessories are sent as 0.
    /// </summary>
    public void OnClickGameStart(GameObject button)
    {
        ManagerBase<EventLogManager>.Instance.FirstTimeExperience("character_selected");
        AvatarOutfit characterOutfit = new AvatarOutfit();
        characterOutfit.FaceRef = equippedParts[Socket.Face].ID;
        characterOutfit.HairRef = equippedParts[Socket.Hair].ID;
        characterOutfit.HairColorRef = hairColorRef.ID;
        characterOutfit.SkinColorRef = skinColorRef.ID;
        characterOutfit.BodyRef = equippedParts[Socket.Body].ID;
        characterOutfit.BodyAccRef = 0;
        characterOutfit.HeadAccRef = 0;

        // Shows a wait spinner on the button and blocks 2D input while the request is in flight.
        TWaitSprite uiWait = button.GetComponent<TWaitSprite>();
        uiWait.Play();
        ManagerBase<InputManager>.Instance.Disable2DInput();
        // Sends whole hours of the local UTC offset only: +05:30 gives 5 and -03:30 gives -3.
        short timeZoneOffset = (short)DateTimeOffset.Now.Offset.Hours;
        // The callback passed here stops the spinner, re-enables input and logs a character_failed
        // event.
        NetworkHelper.SendAvatarRegister(
            GameManager.Account.UserID, gender, characterOutfit, 
            timeZoneOffset, randomType, ManagerBase<NetworkManager>.Instance.GetAuthContext(), () =>
        {
            uiWait.Stop();
            ManagerBase<InputManager>.Instance.Enable2DInput();
            ManagerBase<EventLogManager>.Instance.FirstTimeExperience("character_failed");
        });
    }

    /// <summary>
    /// Switching gender runs a full Reset: new part lists, a new random outfit and randomType set
    /// back to Outfit.
    /// </summary>
    public void OnClickMale()
    {
        Reset(Gender.Male);
    }

    public void OnClickFemale()
    {
        Reset(Gender.Female);
    }

    /// <summary>
    /// Each gender button has Checked and Off children, and one child of each pair is active.
    /// </summary>
    void UpdateGenderButtons()
    {
        genderButtons.Find("Male/Checked").gameObject.SetActive(this.gender == Gender.Male);
        genderButtons.Find("Male/Off").gameObject.SetActive(!(this.gender == Gender.Male));
        genderButtons.Find("Female/Checked").gameObject.SetActive(this.gender == Gender.Female);
        genderButtons.Find("Female/Off").gameObject.SetActive(!(this.gender == Gender.Female));
    }

    /// <summary>
    /// Rebuilds the item grid with one slot per hair part. Each slot is named by its index in D2
    /// format, so index 3 becomes 03, and OnSelectHair parses the name back to that index.
    /// </summary>
    private void ResetLayoutHair()
    {
        Transform grid = itemSlots.Find("Panel/Grids");
        NGUITools.DestroyChildren(grid);

        for (int i = 0; i < hairParts.Count; ++i)
        {
            PartItem part = hairParts[i];

            GameObject slot = NGUITools.AddChild(grid.gameObject, itemSlotPrefab);
            slot.name = i.ToString("D2");

            slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetHairTexture(part.itemRef.BundleNumber, part.itemRef.Name);
            slot.transform.Find("Selected").gameObject.SetActive(hairIndex == i);

            // The click target is the BG child, but the slot itself is passed as the handler's
            // argument, so its name carries the index.
            UIEventTrigger tigger = slot.transform.Find("BG").GetComponent<UIEventTrigger>();
            EventDelegate eventDelegate = new EventDelegate(this, "OnSelectHair");
            eventDelegate.parameters[0] = new EventDelegate.Parameter { obj = slot, field = "gameObject" };
            EventDelegate.Set(tigger.onClick, eventDelegate);
        }

        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Returns early when the active tab has no View/Color child. Every slot starts unmarked,
    /// including the current colour.
    /// </summary>
    void ResetLayoutHairHue()
    {
        if(colorSlots == null)
        {
            return;
        }

        Transform grid = colorSlots.Find("Panel/Grids");
        NGUITools.DestroyChildren(grid);
        
        for (int i = 0; i < hairColors.Count; ++i)
        {
            HairColor hairColor = hairColors[i];

            GameObject slot = NGUITools.AddChild(grid.gameObject, colorSlotPrefab);
            slot.name = i.ToString("D2");
            slot.GetComponent<UISprite>().color = hairColor.GUIColor.ToUnityRGB();
            slot.transform.Find("Selected").gameObject.SetActive(false);

            UIEventTrigger tigger = slot.GetComponent<UIEventTrigger>();
            EventDelegate eventDelegate = new EventDelegate(this, "OnSelectHairHue");
            eventDelegate.parameters[0] = new EventDelegate.Parameter { obj = slot, field = "gameObject" };
            EventDelegate.Set(tigger.onClick, eventDelegate);
        }

        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Same layout as the hair grid, using the face textures and faceIndex.
    /// </summary>
    void ResetLayoutFace()
    {
        Transform grid = itemSlots.Find("Panel/Grids");
        NGUITools.DestroyChildren(grid);
        
        for (int i = 0; i < faceParts.Count; ++i)
        {
            PartItem part = faceParts[i];

            GameObject slot = NGUITools.AddChild(grid.gameObject, itemSlotPrefab);
            slot.name = i.ToString("D2");

            slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFaceTexture(part.itemRef.BundleNumber, part.itemRef.Name);
            slot.transform.Find("Selected").gameObject.SetActive(faceIndex == i);

            UIEventTrigger tigger = slot.transform.Find("BG").GetComponent<UIEventTrigger>();
            EventDelegate eventDelegate = new EventDelegate(this, "OnSelectFace");
            eventDelegate.parameters[0] = new EventDelegate.Parameter { obj = slot, field = "gameObject" };
            EventDelegate.Set(tigger.onClick, eventDelegate);
        }
        
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Same as the hair colour grid, for skin colours, with no slot marked at first.
    /// </summary>
    void ResetLayoutSkinColor()
    {
        if (colorSlots == null)
        {
            return;
        }

        Transform grid = colorSlots.Find("Panel/Grids");
        NGUITools.DestroyChildren(grid);

        for (int i = 0; i < skinColors.Count; ++i)
        {
            SkinColor skinColor = skinColors[i];

            GameObject slot = NGUITools.AddChild(grid.gameObject, colorSlotPrefab);
            slot.name = i.ToString("D2");
            slot.GetComponent<UISprite>().color = skinColor.GUIColor.ToUnityRGB();
            slot.transform.Find("Selected").gameObject.SetActive(false);

            UIEventTrigger tigger = slot.GetComponent<UIEventTrigger>();
            EventDelegate eventDelegate = new EventDelegate(this, "OnSelectSkinColor");
            eventDelegate.parameters[0] = new EventDelegate.Parameter { obj = slot, field = "gameObject" };
            EventDelegate.Set(tigger.onClick, eventDelegate);
        }

        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// One slot per cloth group, looked up through clothKeys, which shares clothParts' count and
    /// order; the icon comes from the group's first item.
    /// </summary>
    void ResetLayoutCloth()
    {
        Transform grid = itemSlots.Find("Panel/Grids");
        NGUITools.DestroyChildren(grid);

        for (int i = 0; i < clothParts.Count; ++i)
        {
            List<PartItem> items = clothParts[clothKeys[i]];

            GameObject slot = NGUITools.AddChild(grid.gameObject, itemSlotPrefab);
            slot.name = i.ToString("D2");
            
            slot.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureByName(items[0].itemRef.BundleNumber, items[0].itemRef.Name);
            slot.transform.Find("Selected").gameObject.SetActive(clothIndex == i);

            UIEventTrigger tigger = slot.transform.Find("BG").GetComponent<UIEventTrigger>();
            EventDelegate eventDelegate = new EventDelegate(this, "OnSelectCloth");
            eventDelegate.parameters[0] = new EventDelegate.Parameter { obj = slot, field = "gameObject" };
            EventDelegate.Set(tigger.onClick, eventDelegate);
        }
        
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Parses the slot index from its D2 name, applies that hair and moves the check mark. Clicking
    /// the slot that is already selected changes nothing but still marks the outfit as
    /// player-chosen.
    /// </summary>
    public void OnSelectHair(GameObject selected)
    {
        int index = int.Parse(selected.name);
        if(hairIndex != index)
        {
            hairIndex = index;
            ApplyPart(hairParts[hairIndex].itemRef);
            PlayAnim();

            // Select Hair
            foreach (Transform slot in itemSlots.Find("Panel/Grids"))
            {
                Transform checkMark = slot.transform.Find("Selected");
                checkMark.gameObject.SetActive(selected.name == slot.name);
            }
        }        
        randomType = AvatarRegisterRandomType.None;
    }

    /// <summary>
    /// Compares by reference against the hairColors entry and reapplies the current hair, so the
    /// new colour shows.
    /// </summary>
    public void OnSelectHairHue(GameObject selected)
    {
        int index = int.Parse(selected.name);
        if (hairColorRef != hairColors[index])
        {
            hairColorRef = hairColors[index];
            ApplyPart(hairParts[hairIndex].itemRef);
            PlayAnim();

            // Select hair color
            if (colorSlots != null)
            {
                foreach (Transform slot in colorSlots.Find("Panel/Grids"))
                {
                    Transform checkMark = slot.transform.Find("Selected");
                    checkMark.gameObject.SetActive(selected.name == slot.name);
                }
            }
        }
        randomType = AvatarRegisterRandomType.None;
    }

    public void OnSelectFace(GameObject selected)
    {
        int index = int.Parse(selected.name);
        if (faceIndex != index)
        {
            faceIndex = index;
            ApplyPart(faceParts[faceIndex].itemRef);
            PlayAnim();

            // Select face
            foreach (Transform slot in itemSlots.Find("Panel/Grids"))
            {
                Transform checkMark = slot.transform.Find("Selected");
                checkMark.gameObject.SetActive(selected.name == slot.name);
            }
        }
        randomType = AvatarRegisterRandomType.None;
    }

    /// <summary>
    /// Changing skin colour reapplies the current face, because the non-hair path of ApplyPart
    /// carries skinColorRef into the outfit.
    /// </summary>
    public void OnSelectSkinColor(GameObject selected)
    {
        int index = int.Parse(selected.name);
        if (skinColorRef != skinColors[index])
        {
            skinColorRef = skinColors[index];
            ApplyPart(faceParts[faceIndex].itemRef);
            PlayAnim();

            // Select SkinColor
            if (colorSlots != null)
            {
                foreach (Transform slot in colorSlots.Find("Panel/Grids"))
                {
                    Transform checkMark = slot.transform.Find("Selected");
                    checkMark.gameObject.SetActive(selected.name == slot.name);
                }
            }
        }
        randomType = AvatarRegisterRandomType.None;
    }

    /// <summary>
    /// Always applies the first item in the chosen group, not a random variant.
    /// </summary>
    public void OnSelectCloth(GameObject selected)
    {
        int index = int.Parse(selected.name);
        if (clothIndex != index)
        {
            clothIndex = index;
            ApplyPart(clothParts[clothKeys[clothIndex]][0].itemRef);
            PlayAnim();

            // Select cloth
            foreach (Transform slot in itemSlots.Find("Panel/Grids"))
            {
                Transform checkMark = slot.transform.Find("Selected");
                checkMark.gameObject.SetActive(selected.name == slot.name);
            }
        }
        randomType = AvatarRegisterRandomType.None;
    }
    
    /// <summary>
    /// Tab objects are named by their index, so the name parses to the tab number; clicking the
    /// open tab again does nothing.
    /// </summary>
    public void OnClickPart(GameObject tab)
    {
        int tabIndex = int.Parse(tab.name);

        if(currentPartIndex == tabIndex)
        {
            return;
        }
        DeactivatePart(currentPartIndex);
        ActivatePart(tabIndex);
    }

    /// <summary>
    /// Hides the tab's view and moves its frame edges to the collapsed offsets.
    /// </summary>
    void DeactivatePart(int tabIndex)
    {
        Transform group = table.transform.Find(tabIndex.ToString());
        group.Find("View").gameObject.SetActive(false);
        group.Find("Frame/Top").localPosition = new Vector3(0, 24, 0);
        group.Find("Frame/Bottom").localPosition = new Vector3(0, -20, 0);
    }

    /// <summary>
    /// Collapses the open tab first, so callers need not deactivate it themselves. It then expands
    /// the target, remembers it, finds its item panel and optional colour panel, and rebuilds the
    /// grids for tab 0 (hair), 1 (face) or 2 (cloth). Scroll restriction is off while the children
    /// are replaced and on again afterwards; any other index only expands the tab.
    /// </summary>
    void ActivatePart(int tabIndex)
    {
        DeactivatePart(currentPartIndex);
        Transform group = table.transform.Find(tabIndex.ToString());
        group.Find("View").gameObject.SetActive(true);
        group.Find("Frame/Top").localPosition = new Vector3(0, 140, 0);
        group.Find("Frame/Bottom").localPosition = new Vector3(0, -140, 0);
        currentPartIndex = tabIndex;
        
        itemSlots = group.Find("View/Item");
        colorSlots = group.Find("View/Color");        
        itemSlots.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = false;
        if (colorSlots != null)
        {
            colorSlots.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = false;
        }
        switch (currentPartIndex)
        {
            case 0:  // Hair
                ResetLayoutHair();
                ResetLayoutHairHue();
                break;
            case 1:  // Face
                ResetLayoutFace();
                ResetLayoutSkinColor();
                break;
            case 2: // Apprel
                ResetLayoutCloth();
                break;
        }
        itemSlots.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = true;
        if (colorSlots != null)
        {
            colorSlots.Find("Panel").GetComponent<UIScrollView>().restrictWithinPanel = true;
        }
        // Lays out the table again after the frame sizes change.
        table.Reposition();
    }

    /// <summary>
    /// Shows the account widget in Connect state; the as cast yields null if the widget shown is
    /// not an AccountWidget.
    /// </summary>
    public void OnClickConnect()
    {
        AccountWidget accountWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Widget") as AccountWidget;
        accountWidget.state = AccountWidget.AccountWidgetState.Connect;
    }
    // -------------------------------------------------------------------------
}
