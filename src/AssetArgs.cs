using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// Components = Any combination of Money, Level, Fame, Skill, Silo, Barn, Furniture, Ticket,
/// Artifact, Specialty, ClothBag and ClothCabinet changes, with the asset basket that already
/// showed part of them and the ids of effects that are already flying for them.
/// </summary>
public class AssetArgs
{
    /// <summary>
    /// Set only by the list Set overloads, and only from a non-null, non-empty list.
    /// </summary>
    bool notEmpty = false;

    /// <summary>
    /// Start of a fluent chain; every Set returns this so several change kinds can be combined in
    /// one expression.
    /// </summary>
    public static AssetArgs New()
    {
        return new AssetArgs();
    }

    public List<AvatarMoneyChangeBase> Money { get; private set; }
    public List<AvatarLevelChangeBase> Level { get; private set; }
    public List<FameChangeBase> Fame { get; private set; }
    public List<SkillChangeBase> Skills { get; private set; }
    public List<SiloChangeBase> Silos { get; private set; }
    public List<BarnChangeBase> Barns { get; private set; }
    public List<FurnitureChangeBase> Furnitures { get; private set; }
    public List<TicketChangeBase> Tickets { get; private set; }
    public List<ArtifactChangeBase> Artifacts { get; private set; }
    public List<SpecialtyChangeBase> Specialties { get; private set; }
    public List<ClothBagChangeBase> ClothBags { get; private set; }
    public List<ClothCabinetChangeBase> ClothCabinets { get; private set; }
    public AssetBasketData AssetBasket { get; private set; }

    /// <summary>
    /// Effect ids of icons already flying for these changes; 0 lets AcquireAssets spawn its own.
    /// </summary>
    public long ExpFxID { get; private set; }
    public long CoinFxID { get; private set; }
    public long CrystalFxID { get; private set; }
    public long HeartFxID { get; private set; }
    public long SiloFxID { get; private set; }
    public long BarnFxID { get; private set; }

    public AssetArgs Set(List<AvatarMoneyChangeBase> moneyChanges)
    {
        if (moneyChanges != null && moneyChanges.Count > 0)
            notEmpty = true;
        Money = moneyChanges;
        return this;
    }

    public AssetArgs Set(List<AvatarLevelChangeBase> levelChanges)
    {
        if (levelChanges != null && levelChanges.Count > 0)
            notEmpty = true;
        Level = levelChanges;
        return this;
    }

    public AssetArgs Set(List<FameChangeBase> fameChanges)
    {
        if (fameChanges != null && fameChanges.Count > 0)
            notEmpty = true;
        Fame = fameChanges;
        return this;
    }

    public AssetArgs Set(List<SkillChangeBase> skillChanges)
    {
        if (skillChanges != null && skillChanges.Count > 0)
            notEmpty = true;
        Skills = skillChanges;
        return this;
    }

    public AssetArgs Set(List<SiloChangeBase> siloChanges)
    {
        if (siloChanges != null && siloChanges.Count > 0)
            notEmpty = true;
        Silos = siloChanges;
        return this;
    }

    public AssetArgs Set(List<BarnChangeBase> barnChanges)
    {
        if (barnChanges != null && barnChanges.Count > 0)
            notEmpty = true;
        Barns = barnChanges;
        return this;
    }

    public AssetArgs Set(List<FurnitureChangeBase> furnitureChanges)
    {
        if (furnitureChanges != null && furnitureChanges.Count > 0)
            notEmpty = true;
        Furnitures = furnitureChanges;
        return this;
    }

    public AssetArgs Set(List<TicketChangeBase> ticketChanges)
    {
        if (ticketChanges != null && ticketChanges.Count > 0)
            notEmpty = true;
        Tickets = ticketChanges;
        return this;
    }

    public AssetArgs Set(List<ArtifactChangeBase> artifactChanges)
    {
        if (artifactChanges != null && artifactChanges.Count > 0)
            notEmpty = true;
        Artifacts = artifactChanges;
        return this;
    }

    public AssetArgs Set(List<SpecialtyChangeBase> specialtyChanges)
    {
        if (specialtyChanges != null && specialtyChanges.Count > 0)
            notEmpty = true;
        Specialties = specialtyChanges;
        return this;
    }

    public AssetArgs Set(List<ClothBagChangeBase> clothBagChanges)
    {
        if (clothBagChanges != null && clothBagChanges.Count > 0)
            notEmpty = true;
        ClothBags = clothBagChanges;
        return this;
    }

    public AssetArgs Set(List<ClothCabinetChangeBase> clothCabinetChanges)
    {
        if (clothCabinetChanges != null && clothCabinetChanges.Count > 0)
            notEmpty = true;
        ClothCabinets = clothCabinetChanges;
        return this;
    }

    /// <summary>
    /// The basket of what the client already showed; it does not make the args non-empty.
    /// </summary>
    public AssetArgs Set(AssetBasketData assetBasket)
    {
        AssetBasket = assetBasket;
        return this;
    }

    public AssetArgs SetExpFxID(long fxID)
    {
        ExpFxID = fxID;
        return this;
    }

    public AssetArgs SetCoinFxID(long fxID)
    {
        CoinFxID = fxID;
        return this;
    }

    public AssetArgs SetCrystalFxID(long fxID)
    {
        CrystalFxID = fxID;
        return this;
    }

    public AssetArgs SetHeartFxID(long fxID)
    {
        HeartFxID = fxID;
        return this;
    }

    public AssetArgs SetSiloFxID(long fxID)
    {
        SiloFxID = fxID;
        return this;
    }

    public AssetArgs SetBarnFxID(long fxID)
    {
        BarnFxID = fxID;
        return this;
    }

    /// <summary>
    /// True only when no Set call has received a non-empty list.
    /// </summary>
    public bool IsEmpty()
    {
        return !notEmpty;
    }
}
