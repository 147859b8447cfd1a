/*
 * Names the keys for event data in one enum whose implicit values start at None = 0.
 */
using System;

public enum EventKeys
{
    /// <summary>
    /// After None the keys run in case-insensitive alphabetical order with implicit values, so
    /// inserting a key in order shifts every later key's number by one; for example, a new key
    /// placed before Auto moves Auto from 5 to 6.
    /// </summary>
    None, AchievementRef, AdvertRef, AquariumRef, ArtifactRef, Auto, AvatarID, BeautyShopRef, BillingNo, BingoAction,
    BoatRef, BoxNo, Capacity, Category, Code, Coin, CollectionRef, Cond1, Cond2, Cond3, Count, CraftDesignRef,
    CraftShopRef, CropRef, Data, Delta, Dia, DwellerGroupRef, DwellerRef, EquipmentRef, Exp, ExpireAt, FaceRef,
    FacilityRef, FactoryRef, FirstPaid, FishHabitat, FishRef, FurnitureRef, Gender, GoalAchieveEventRef, GUIView, HairColorRef,
    HairRef, HanderID, Heart, HouseRef, LaboratoryRef, LastSeqNo, Level, LineNo, LivestockRef, MailNo, MailRef, MarketCode, 
    Message, MissionNo, Model, MoneyAchieveEventRef, Msg, NetSend, New, Old, OrderID, Origin, OS, PackageNo, Period, PlayerState,
    PosyNo, ProductID, QuestRef, RanchRef, Random, Rank, ReceiptData, ResidentID, Result, SaleItemRef, SceneEvent, SenderID, 
    ShopRef, Signature, SkinColorRef, SlotBuildingRef, SlotNo, SourceRef, SpecialtyRef, State, Step, StuffRef, ThemeShopExchangeRef,
    ThemeShopPickRef, ThemeShopRef, TicketRef, TimeOrderRef, Total, TotalPrice, TownID, TownRelation, TraderID, TreeRef, TutorialRef,
    Type, UIState, Ver, WarehouseRef, Weight,
};
