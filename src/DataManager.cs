/*
 * Keeps the client's copy of the player and town state in keyed maps, split into two lifetimes.
 * The current town's objects live in maps that ClearTownObjects empties together. Game-wide state
 * (avatar, towns, resident, social infos) is reset only by UnloadGame. Add methods create an entry
 * on first use and return that same object afterwards, so callers fill it in place; Get methods
 * give null for an unknown ID, and Del methods quietly ignore one. A new town's objects belong in
 * the maps only after OnBeforeTownLoad has emptied the last town's maps and cleared
 * townLoadFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRix;
using UnityEngine;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// The player's state as the servers sent it: my avatar, the town on screen with its buildings,
/// farms, trees and other field objects, the social lists and the store's product infos. Jobs
/// fill it from the server's bags and changes; screens and world objects read it.
/// </summary>
public class DataManager : ManagerBase<DataManager>
{
    /// <summary>
    /// UnloadGame replaces this with a fresh object, so a reference kept from before then still
    /// points at the old avatar; read it through GetMyAvatar.
    /// </summary>
    MyAvatarData myAvatar = new MyAvatarData();
    /// <summary>
    /// Never replaced or reset here, so it outlives both unloads; DeleteSavedUserData goes through
    /// it.
    /// </summary>
    PlayerLocalData local = new PlayerLocalData();
    /// <summary>
    /// Never replaced; its TownID and InteriorID drive GetTown, IsInMyTown and IsOutdoor.
    /// </summary>
    WorldSceneData worldScene = new WorldSceneData();

    // towns by ID; the current one is the world scene's TownID
    readonly Dictionary<long, TownData> towns = new Dictionary<long, TownData>();
    /// <summary>
    /// Null until SetResident is called, and null again after UnloadGame.
    /// </summary>
    ResidentData resident;

    // the current town's objects by their number
    readonly Dictionary<InstanceID, BuildingData> buildings = new Dictionary<InstanceID, BuildingData>();
    /// <summary>
    /// Values are of any type; GetInterior&lt;T&gt; casts them back and gives null when the stored
    /// object is not a T.
    /// </summary>
    readonly Dictionary<InstanceID, object> interiors = new Dictionary<InstanceID, object>();
    /// <summary>
    /// These maps up to specialtyMakers hold only the town on screen and are emptied by
    /// ClearTownObjects.
    /// </summary>
    readonly Dictionary<long, FarmData> farms = new Dictionary<long, FarmData>();
    readonly Dictionary<long, RanchData> ranches = new Dictionary<long, RanchData>();
    readonly Dictionary<long, FactoryData> factories = new Dictionary<long, FactoryData>();
    /// <summary>
    /// Keyed by the factory's ID, the same key as factories, so DelFactory removes the entry from
    /// both maps.
    /// </summary>
    readonly Dictionary<long, FactoryProductData> factoryProducts = new Dictionary<long, FactoryProductData>();
    readonly Dictionary<long, FacilityData> facilities = new Dictionary<long, FacilityData>();
    readonly Dictionary<long, ArtifactData> fieldDecos = new Dictionary<long, ArtifactData>();
    readonly Dictionary<long, TreeData> trees = new Dictionary<long, TreeData>();
    readonly Dictionary<long, LetterData> letters = new Dictionary<long, LetterData>();
    readonly Dictionary<long, PackageData> packages = new Dictionary<long, PackageData>();
    readonly Dictionary<long, PosyData> posies = new Dictionary<long, PosyData>();
    readonly Dictionary<long, NamePlateData> namePlates = new Dictionary<long, NamePlateData>();
    readonly Dictionary<long, SpecialtyMakerData> specialtyMakers = new Dictionary<long, SpecialtyMakerData>();
    /// <summary>
    /// Not readonly because SetBoatList swaps in the caller's map and ClearTownObjects assigns a
    /// new one instead of clearing it.
    /// </summary>
    Dictionary<int, BoatData> boats = new Dictionary<int, BoatData>();
    RaftData raft;

    // social lists
    readonly FriendListData friends = new FriendListData();
    readonly FriendListData followers = new FriendListData();
    readonly FriendListData helpers = new FriendListData();
    readonly FriendListData handHelpNeeders = new FriendListData();
    readonly FriendListData supplyHelpNeeders = new FriendListData();
    readonly FriendListData fbFriends = new FriendListData();
    /// <summary>
    /// Keyed by avatar ID; a town change leaves it alone, only UnloadGame clears it.
    /// </summary>
    readonly Dictionary<long, SocialData> socialInfos = new Dictionary<long, SocialData>();
    readonly RankingListData rankingList = new RankingListData();

    readonly AdRoadShopData adRoadShop = new AdRoadShopData();
    readonly PropManageData propManage = new PropManageData();
    /// <summary>
    /// Keyed by the store's product ID and never cleared here, so store answers survive both
    /// unloads.
    /// </summary>
    readonly Dictionary<string, MarketProductData> marketProducts = new Dictionary<string, MarketProductData>();
    /// <summary>
    /// Null means "not read yet"; GetChatFilter builds it on first use and PreloadData sets it back
    /// to null to force a fresh read.
    /// </summary>
    List<string> chatFilter;
    Maintenance maintenance;
    RealTimeNotice realtimeNotice;

    public int chatChannel;
    /// <summary>
    /// This class only ever sets it false, at OnBeforeTownLoad and UnloadGame.
    /// </summary>
    public bool townLoadFinished;

    /// <summary>
    /// These maps are made once in the constructor and later only cleared, never replaced, so a
    /// reference taken from a getter stays valid across town changes.
    /// </summary>
    public Dictionary<long, AnimalData> Animals { get; private set; }
    public Dictionary<int, AnimalSlot> AnimalSlots { get; private set; }
    public Dictionary<int, FieldSlot> FieldSlots { get; private set; }
    public Dictionary<int, SiteData> Sites { get; private set; }
    public Dictionary<long, ShellfishData> Shellfishes { get; private set; }
    /// <summary>
    /// GameSession and Blackboard are never reset by either unload.
    /// </summary>
    public GameSessionData GameSession { get; private set; }
    public BehaviorTree.Blackboard Blackboard { get; private set; }

    public DataManager()
    {
        Animals = new Dictionary<long, AnimalData>();
        AnimalSlots = new Dictionary<int, AnimalSlot>();
        FieldSlots = new Dictionary<int, FieldSlot>();
        Sites = new Dictionary<int, SiteData>();
        Shellfishes = new Dictionary<long, ShellfishData>();
        GameSession = new GameSessionData();
        Blackboard = new BehaviorTree.Blackboard();
    }

    /// <summary>
    /// Resets the avatar, towns, resident, social infos and town objects, but keeps local data, the
    /// world scene, the friend lists, store products, chat filter, maintenance and the notice.
    /// </summary>
    public override void UnloadGame()
    {
        myAvatar = new MyAvatarData();
        towns.Clear();
        resident = null;
        socialInfos.Clear();
        ClearTownObjects();
        townLoadFinished = false;
    }

    /// <summary>
    /// Unlike OnBeforeTownLoad, this leaves townLoadFinished as it is, and the TownData entries
    /// stay in towns.
    /// </summary>
    public override void UnloadTown()
    {
        ClearTownObjects();
    }

    /// <summary>
    /// Reads what the game needs before it goes on line: the design tables and the chat filter.
    /// </summary>
    public void PreloadData()
    {
        // The design tables are loaded before the chat filter is reread.
        BlueprintStorage.Instance.Load();
        // Dropping the cached list makes the next line read the text table again rather than
        // return the old words.
        chatFilter = null;
        GetChatFilter();
    }

    /// <summary>
    /// A town is about to be loaded: the objects of the one before are dropped, and the new
    /// town's bag fills them again.
    /// </summary>
    public void OnBeforeTownLoad()
    {
        // Cleared first, so nothing that checks the flag sees "finished" while the maps are empty
        // or half filled.
        townLoadFinished = false;
        ClearTownObjects();
    }

    void ClearTownObjects()
    {
        buildings.Clear();
        interiors.Clear();
        farms.Clear();
        ranches.Clear();
        factories.Clear();
        factoryProducts.Clear();
        facilities.Clear();
        fieldDecos.Clear();
        trees.Clear();
        letters.Clear();
        packages.Clear();
        posies.Clear();
        namePlates.Clear();
        specialtyMakers.Clear();
        // A new map rather than Clear, so a map handed in through SetBoatList, which callers may
        // still hold, is left intact.
        boats = new Dictionary<int, BoatData>();
        raft = null;
        Animals.Clear();
        AnimalSlots.Clear();
        FieldSlots.Clear();
        Sites.Clear();
        Shellfishes.Clear();
    }

    public void DeleteSavedUserData()
    {
        local.DeleteUserData();
    }

    public PlayerLocalData GetLocal()
    {
        return local;
    }

    public MyAvatarData GetMyAvatar()
    {
        return myAvatar;
    }

    public long GetMyAvatarID()
    {
        return myAvatar.ID;
    }

    public WorldSceneData GetWorldScene()
    {
        return worldScene;
    }

    public bool IsInMyTown()
    {
        // A TownID of 0 stands for no town, so the first test stops a match when both IDs are 0.
        // With TownID 12 and HomeTownID 12 this is true; with TownID 0 it is false even if
        // HomeTownID is also 0.
        return worldScene.TownID != 0 && worldScene.TownID == myAvatar.HomeTownID;
    }

    /// <summary>
    /// Outdoor while the avatar is in no interior.
    /// </summary>
    public bool IsOutdoor()
    {
        // Any InteriorID other than InstanceID.InvalidID counts as indoors.
        return worldScene.InteriorID == InstanceID.InvalidID;
    }

    public int GetP2PGroupID()
    {
        return GameManager.Connection.P2pGroupID;
    }

    // ----- towns

    public TownData AddTown(long townID)
    {
        TownData town;
        // Calling this again with a known ID returns the existing TownData unchanged rather than a
        // new one.
        if (!towns.TryGetValue(townID, out town))
        {
            town = new TownData(townID);
            towns[townID] = town;
        }
        return town;
    }

    public TownData GetTown()
    {
        TownData town;
        // Null when no TownData was added for the current TownID, including while TownID is 0.
        towns.TryGetValue(worldScene.TownID, out town);
        return town;
    }

    public TownData GetMyTown()
    {
        TownData town;
        towns.TryGetValue(myAvatar.HomeTownID, out town);
        return town;
    }

    public void SetResident(Resident value)
    {
        // Each call wraps the value in a new ResidentData and drops the one before.
        resident = new ResidentData(value);
    }

    public ResidentData GetResident()
    {
        return resident;
    }

    // ----- buildings and interiors

    public void AddBuilding(BuildingData building)
    {
        // A second building with the same ID replaces the first.
        buildings[building.ID] = building;
    }

    public BuildingData GetBuilding(InstanceID buildingID)
    {
        BuildingData building;
        buildings.TryGetValue(buildingID, out building);
        return building;
    }

    /// <summary>
    /// The town's one building of a kind (its aquarium, its beauty shop ...), or null.
    /// </summary>
    public T GetBuilding<T>() where T : BuildingData
    {
        // With more than one building of type T, which one comes back depends on the map's
        // enumeration order; with none, null.
        return buildings.Values.OfType<T>().FirstOrDefault();
    }

    public void DelBuilding(InstanceID buildingID)
    {
        buildings.Remove(buildingID);
    }

    /// <summary>
    /// The house of the town on screen.
    /// </summary>
    public HouseData GetHouse()
    {
        // The same search as GetBuilding<HouseData>().
        return buildings.Values.OfType<HouseData>().FirstOrDefault();
    }

    /// <summary>
    /// My own house: the town's house while I am at home.
    /// </summary>
    public HouseData GetMyHouse()
    {
        // Away from home this gives null, even though a house of the visited town is loaded.
        return IsInMyTown() ? GetHouse() : null;
    }

    public void AddInterior(InstanceID interiorID, object interior)
    {
        interiors[interiorID] = interior;
    }

    public T GetInterior<T>(InstanceID interiorID) where T : class
    {
        object interior;
        interiors.TryGetValue(interiorID, out interior);
        // Null both when no interior has this ID and when the stored one is not a T.
        return interior as T;
    }

    /// <summary>
    /// How many aquariums of a group the town has.
    /// </summary>
    public int ExistAquarium(int groupID)
    {
        // A count, not a flag: with two aquariums of group 3 and one of group 5, ExistAquarium(3)
        // is 2 and ExistAquarium(7) is 0.
        return buildings.Values.OfType<AquariumData>().Count(a => a.AquariumRef.GroupID == groupID);
    }

    public int ExistCraftShop(int refID)
    {
        return buildings.Values.OfType<CraftShopData>().Count(a => a.CraftShopRef.ID == refID);
    }

    public int ExistLaboratory(int refID)
    {
        return buildings.Values.OfType<LaboratoryData>().Count(a => a.LaboratoryRef.ID == refID);
    }

    // ----- farms, ranches, factories, facilities

    public FarmData AddFarm(long farmID)
    {
        // Returns the existing farm for a known ID, otherwise a new empty FarmData that the caller
        // fills in place.
        return GetOrAdd(farms, farmID);
    }

    public FarmData GetFarm(long farmID)
    {
        return Find(farms, farmID);
    }

    public void DelFarm(long farmID)
    {
        farms.Remove(farmID);
    }

    public int GetFarmCount()
    {
        return farms.Count;
    }

    public Dictionary<long, FarmData> GetFarms()
    {
        return farms;
    }

    public RanchData AddRanch(long ranchID)
    {
        return GetOrAdd(ranches, ranchID);
    }

    public RanchData GetRanch(long ranchID)
    {
        return Find(ranches, ranchID);
    }

    public void DelRanch(long ranchID)
    {
        ranches.Remove(ranchID);
    }

    public Dictionary<long, RanchData> GetRanches()
    {
        return ranches;
    }

    public int GetRanchCount(int ranchRefID, RanchState state)
    {
        // Both the ranch's design ID and its state must match; a ranch of ID 4 in another state is
        // not counted.
        return ranches.Values.Count(a => a.RanchRef.ID == ranchRefID && a.RanchState == state);
    }

    public List<LivestockData> GetLivestockList()
    {
        // A new list on each call, holding the livestock of every ranch; ranches whose Livestocks
        // is null add nothing.
        List<LivestockData> list = new List<LivestockData>();
        foreach (RanchData ranch in ranches.Values)
        {
            if (ranch.Livestocks != null)
                list.AddRange(ranch.Livestocks);
        }
        return list;
    }

    public int GetLiveStockCount(int livestockRefID)
    {
        // Rebuilds the whole livestock list on each call before counting.
        return GetLivestockList().Count(a => a.LivestockRef.ID == livestockRefID);
    }

    public FactoryData AddFactory(long factoryID)
    {
        return GetOrAdd(factories, factoryID);
    }

    public FactoryData GetFactory(long factoryID)
    {
        return Find(factories, factoryID);
    }

    public void DelFactory(long factoryID)
    {
        factories.Remove(factoryID);
        // Removing the product too means a later TryAddFactoryProduct with the same ID starts from
        // a fresh FactoryProductData.
        factoryProducts.Remove(factoryID);
    }

    public Dictionary<long, FactoryData> GetFactoryList()
    {
        return factories;
    }

    public int GetFactoryCount(int factoryRefID, FactoryState state)
    {
        return factories.Values.Count(a => a.FactoryRef.ID == factoryRefID && a.FactoryState == state);
    }

    public FactoryProductData TryAddFactoryProduct(long factoryID)
    {
        // Despite the name, this never fails: it returns the existing entry or adds an empty one.
        return GetOrAdd(factoryProducts, factoryID);
    }

    public FactoryProductData GetFactoryProduct(long factoryID)
    {
        return Find(factoryProducts, factoryID);
    }

    public FacilityData AddFacility(long facilityID)
    {
        return GetOrAdd(facilities, facilityID);
    }

    public FacilityData GetFacility(long facilityID)
    {
        return Find(facilities, facilityID);
    }

    public void DelFacility(long facilityID)
    {
        facilities.Remove(facilityID);
    }

    public Dictionary<long, FacilityData> GetFacilityList()
    {
        return facilities;
    }

    public int GetFacilityCount(int facilityRefID)
    {
        // Counts facilities of this design ID in any state; the overload below also matches the
        // state.
        return facilities.Values.Count(a => a.FacilityRef.ID == facilityRefID);
    }

    public int GetFacilityCount(int facilityRefID, FacilityState state)
    {
        return facilities.Values.Count(a => a.FacilityRef.ID == facilityRefID && a.FacilityState == state);
    }

    public SpecialtyMakerData AddSpecialtyMaker(long specialtyMakerID)
    {
        return GetOrAdd(specialtyMakers, specialtyMakerID);
    }

    public SpecialtyMakerData GetSpecialtyMaker(long specialtyMakerID)
    {
        return Find(specialtyMakers, specialtyMakerID);
    }

    public void DelSpecialtyMaker(long specialtyMakerID)
    {
        specialtyMakers.Remove(specialtyMakerID);
    }

    // ----- field objects

    public ArtifactData AddFieldDeco(long fieldDecoID)
    {
        return GetOrAdd(fieldDecos, fieldDecoID);
    }

    public ArtifactData GetFieldDeco(long fieldDecoID)
    {
        return Find(fieldDecos, fieldDecoID);
    }

    public void DelFieldDeco(long fieldDecoID)
    {
        fieldDecos.Remove(fieldDecoID);
    }

    public void ClearFieldDecoListByRefID(int artifactRefID)
    {
        // The matching keys are copied with ToList first, because changing a Dictionary while a
        // query still enumerates it can throw.
        foreach (long id in fieldDecos.Where(a => a.Value.ArtifactRef.ID == artifactRefID).Select(a => a.Key).ToList())
        {
            fieldDecos.Remove(id);
        }
    }

    public Dictionary<long, ArtifactData> GetFieldDecos()
    {
        return fieldDecos;
    }

    public void ClearFieldDecoList()
    {
        // Empties only the field decorations; the other town objects stay.
        fieldDecos.Clear();
    }

    public TreeData AddTree(long treeID)
    {
        return GetOrAdd(trees, treeID);
    }

    public TreeData GetTree(long treeID)
    {
        return Find(trees, treeID);
    }

    public bool DelTree(long treeID)
    {
        // True only when a tree with this ID was there and got removed.
        return trees.Remove(treeID);
    }

    public Dictionary<long, TreeData> GetTrees()
    {
        return trees;
    }

    public LetterData AddLetter(long letterID)
    {
        return GetOrAdd(letters, letterID);
    }

    public LetterData GetLetter(long letterID)
    {
        return Find(letters, letterID);
    }

    public void DelLetter(long letterID)
    {
        letters.Remove(letterID);
    }

    public int GetLetterCount()
    {
        return letters.Count;
    }

    public PackageData AddPackage(long packageID)
    {
        return GetOrAdd(packages, packageID);
    }

    public PackageData GetPackage(long packageID)
    {
        return Find(packages, packageID);
    }

    public void DelPackage(long packageID)
    {
        packages.Remove(packageID);
    }

    public int GetPackageCount()
    {
        return packages.Count;
    }

    public PosyData AddPosy(long posyID)
    {
        return GetOrAdd(posies, posyID);
    }

    public void DelPosy(long posyID)
    {
        posies.Remove(posyID);
    }

    public int GetPosiesCount()
    {
        return posies.Count;
    }

    public NamePlateData AddNamePlate(long namePlateID)
    {
        return GetOrAdd(namePlates, namePlateID);
    }

    public NamePlateData GetNamePlate(long namePlateID)
    {
        return Find(namePlates, namePlateID);
    }

    public void DelNamePlate(long namePlateID)
    {
        namePlates.Remove(namePlateID);
    }

    public Dictionary<int, BoatData> GetBoatList()
    {
        return boats;
    }

    public BoatData GetBoatData(int boatID)
    {
        BoatData boat;
        boats.TryGetValue(boatID, out boat);
        return boat;
    }

    public void SetBoatList(Dictionary<int, BoatData> boatList)
    {
        // Keeps the caller's map itself, not a copy, so later changes the caller makes to it show
        // here too.
        boats = boatList;
    }

    public RaftData GetRaft()
    {
        return raft;
    }

    public void SetRaft(RaftData value)
    {
        raft = value;
    }

    public PropManageData GetPropManage()
    {
        return propManage;
    }

    // ----- social

    public FriendListData GetFriend()
    {
        return friends;
    }

    public FriendListData GetFollower()
    {
        return followers;
    }

    public FriendListData GetHelper()
    {
        return helpers;
    }

    public FriendListData GetHandHelpNeeder()
    {
        return handHelpNeeders;
    }

    public FriendListData GetSupplyHelpNeeder()
    {
        return supplyHelpNeeders;
    }

    public FriendListData GetFBFriend()
    {
        return fbFriends;
    }

    public SocialData GetAvatarSocialInfo(long avatarID)
    {
        SocialData social;
        socialInfos.TryGetValue(avatarID, out social);
        return social;
    }

    public void SetAvatarSocialInfo(long avatarID, SocialData social)
    {
        // Replaces any info kept before for this avatar.
        socialInfos[avatarID] = social;
    }

    public RankingListData GetRankingListData()
    {
        return rankingList;
    }

    public AdRoadShopData GetAdRoadShop()
    {
        return adRoadShop;
    }

    /// <summary>
    /// The words that chat texts may not hold, from the text table "Blueprint/ChatFilter" (one
    /// word a line).
    /// </summary>
    public List<string> GetChatFilter()
    {
        // Built once and cached; later calls return the same list until PreloadData clears it.
        if (chatFilter == null)
        {
            chatFilter = new List<string>();
            // If the table is missing, the empty list stays cached and is not retried until the
            // next PreloadData.
            TextAsset asset = Resources.Load<TextAsset>("Blueprint/ChatFilter");
            if (asset != null)
            {
                // Splitting on '\n' leaves a '\r' on Windows-style lines; Trim removes it and
                // blank lines are skipped. For "foo\r\n\r\nbar" the pieces "foo\r", "\r" and "bar"
                // give the words foo and bar.
                foreach (string line in asset.text.Split('\n'))
                {
                    string word = line.Trim();
                    if (word.Length > 0)
                        chatFilter.Add(word);
                }
            }
        }
        return chatFilter;
    }

    // ----- store and notices

    /// <summary>
    /// Keeps what the store answered for one product; a product that no Payment record sells is
    /// not kept.
    /// </summary>
    public void SetMarketProductInfo(string productId, string title, string price, string countryCode, string currencyCode, string amount)
    {
        MarketProductData product = new MarketProductData();
        // When Set refuses the product, nothing is stored, and an entry kept earlier under the
        // same productId stays as it was.
        if (!product.Set(productId, price))
            return;
        product.SetProductInfo(title, countryCode, currencyCode, amount);
        // A later answer for the same productId replaces the earlier one.
        marketProducts[productId] = product;
    }

    public MarketProductData GetMarketProduct(string productId)
    {
        MarketProductData product;
        marketProducts.TryGetValue(productId, out product);
        return product;
    }

    public MarketProductData GetStorePaymentInfo(int paymentRefID)
    {
        // A linear search over all kept products; the first one whose Payment record has this ID,
        // or null.
        return marketProducts.Values.FirstOrDefault(a => a.PaymentRef.ID == paymentRefID);
    }

    /// <summary>
    /// The store's price text of a Payment record, or an empty text until the store has answered.
    /// </summary>
    public string GetPriceString(int paymentRefID)
    {
        MarketProductData product = GetStorePaymentInfo(paymentRefID);
        // Callers get an empty text rather than null while the store has not answered.
        return product != null ? product.Price : string.Empty;
    }

    public void SetMaintenance(Maintenance value)
    {
        maintenance = value;
    }

    public Maintenance GetMaintenance()
    {
        return maintenance;
    }

    public void SetRealtimeNotice(RealTimeNotice notice)
    {
        realtimeNotice = notice;
    }

    public RealTimeNotice GetRealtimeNotice()
    {
        return realtimeNotice;
    }

    public void DeleteRealtimeNotice()
    {
        // After this, GetRealtimeNotice returns null until a new notice is set.
        realtimeNotice = null;
    }

    /// <summary>
    /// Shared by the Add methods: a known ID returns the stored object, an unknown one stores and
    /// returns a new T in its default state. AddFarm(7) twice gives the same FarmData both times.
    /// </summary>
    static T GetOrAdd<T>(Dictionary<long, T> map, long id) where T : class, new()
    {
        T data;
        if (!map.TryGetValue(id, out data))
        {
            data = new T();
            map[id] = data;
        }
        return data;
    }

    /// <summary>
    /// Shared by the Get methods: null for an unknown ID, with no exception and nothing added to
    /// the map.
    /// </summary>
    static T Find<T>(Dictionary<long, T> map, long id) where T : class
    {
        T data;
        map.TryGetValue(id, out data);
        return data;
    }
}
