// Stand-in for the game's servers' logic, the building part: a field decoration or name plate
// bought and placed (one field point more each: the tables name no field points of an artifact),
// a plate's text written, the house or the aquarium upgraded or a site opened (its materials taken
// from the barn), furniture laid in the house, a farm, tree, ranch, factory, facility, aquarium,
// laboratory or craft shop built from the build menu (its price paid: the rows' prices, a ranch's
// or factory's from the OpenLevel text table), a specialty maker held placed, a placed thing, the
// house or a piece of furniture moved in the edit mode. The town kept in memory follows, so the
// next town visit shows the change. No game rule is checked beyond what a reply needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    // The slots of a new factory (nothing in the client names them).
    private const short NewFactoryCapacity = 2;

    private static object AnswerBuilding(ReqBase req)
    {
        switch (req)
        {
            case FarmAddReq add:
            {
                // A new farm's coin price comes from its Farm row.
                Blueprint.Farm row = tables.Farm[add.FarmRef];
                return Built(add, new Farm { FarmRef = add.FarmRef, Pos = add.Pos }, Money(row != null ? -row.Price : 0, 0, 0));
            }
            case TreeAddReq treeAdd:
            {
                // A new tree grows its first fruit in its CoolTime, for its Life of harvests.
                Blueprint.Tree row = tables.Tree[treeAdd.TreeRef];
                Tree tree = new Tree { TreeRef = treeAdd.TreeRef, Pos = treeAdd.Pos, State = QuavaRix.TreeState.Growing, FruitAt = DateTime.Now.AddMinutes(row.CoolTime), RemainCount = row.Life };
                return Built(treeAdd, tree, Money(-row.Price, 0, 0));
            }
            case RanchAddReq ranchAdd:
            {
                // A new ranch or factory stands built at once (no table names a build time), its
                // price the OpenLevel row after those of its ref standing.
                int standing = town.RanchList == null ? 0 : town.RanchList.FindAll(r => r.RanchRef == ranchAdd.RanchRef).Count;
                Ranch ranch = new Ranch { RanchRef = ranchAdd.RanchRef, Pos = ranchAdd.Pos, Direction = ranchAdd.Direction, State = RanchState.Normal, BuildAt = DateTime.Now, LivestockList = new List<RanchAnimal>() };
                return Built(ranchAdd, ranch, OpenLevelPrice("Ranch", ranchAdd.RanchRef, standing));
            }
            case FactoryAddReq factoryAdd:
            {
                int standing = town.FactoryList == null ? 0 : town.FactoryList.FindAll(f => f.FactoryRef == factoryAdd.FactoryRef).Count;
                Factory factory = new Factory { FactoryRef = factoryAdd.FactoryRef, Pos = factoryAdd.Pos, Direction = factoryAdd.Direction, State = FactoryState.Normal, BuildAt = DateTime.Now, Capacity = NewFactoryCapacity, ProductList = new List<FactoryProduct>() };
                return Built(factoryAdd, factory, OpenLevelPrice("Factory", factoryAdd.FactoryRef, standing));
            }
            case FacilityAddReq facilityAdd:
            {
                // A new facility waits for its materials (FacilityCompleteReq).
                Blueprint.Facility row = tables.Facility[facilityAdd.FacilityRef];
                Facility facility = new Facility { FacilityRef = facilityAdd.FacilityRef, Pos = facilityAdd.Pos, Direction = facilityAdd.Direction, State = FacilityState.New, BuildAt = DateTime.Now };
                return Built(facilityAdd, facility, Money(-row.PriceCoin, -row.PriceCrystal, -row.PriceHeart));
            }
            case AquariumAddReq aquariumAdd:
            {
                Blueprint.Aquarium row = tables.Aquarium[aquariumAdd.AquariumRef];
                Aquarium aquarium = new Aquarium { AquariumRef = aquariumAdd.AquariumRef, Pos = aquariumAdd.Pos, Direction = aquariumAdd.Direction, State = AquariumState.Normal, BuildAt = DateTime.Now, FishList = new List<Fish>() };
                return Built(aquariumAdd, aquarium, Money(-row.Price, 0, 0));
            }
            case LaboratoryAddReq labAdd:
            {
                // The town's one laboratory or craft shop stands built at once, its coin price
                // its row's.
                Laboratory lab = new Laboratory { LaboratoryNo = 1, LaboratoryRef = labAdd.LaboratoryRef, Pos = labAdd.Pos, Direction = labAdd.Direction, State = LaboratoryState.Normal, BuildAt = DateTime.Now };
                return Built(labAdd, lab, Money(-tables.Laboratory[labAdd.LaboratoryRef].Price, 0, 0));
            }
            case CraftShopAddReq craftAdd:
            {
                CraftShop craft = new CraftShop { CraftShopRef = craftAdd.CraftShopRef, Pos = craftAdd.Pos, Direction = craftAdd.Direction, State = CraftShopState.Normal, BuildAt = DateTime.Now };
                return Built(craftAdd, craft, Money(-tables.CraftShop[craftAdd.CraftShopRef].Price, 0, 0));
            }
            case SpecialtyMakerAddReq makerAdd:
            {
                // A maker held leaves the avatar's specialty items and stands making its row's
                // Stuff, its field points added to the town's.
                Blueprint.Specialty row = tables.Specialty[makerAdd.SpecialtyRef];
                SpecialtyMaker maker = new SpecialtyMaker { SpecialtyRef = makerAdd.SpecialtyRef, Pos = makerAdd.Pos, Direction = makerAdd.Direction, ProductRef = row.Stuff.ItemRef, FinishAt = DateTime.Now.AddMinutes(row.ProcessTime) };
                SpecialtyMakerAddAck ack = (SpecialtyMakerAddAck)Built(makerAdd, maker, null);
                ack.SpecialtyChangeList = new List<SpecialtyChangeBase> { Specialty(makerAdd.SpecialtyRef, -1) };
                ack.FieldPointChangeList = FieldPoint(row.FieldPoint);
                return ack;
            }
            case LaboratoryMoveReq _:
            case CraftShopMoveReq _:
            case FarmMoveReq _:
            case HouseMoveReq _:
            case TreeMoveReq _:
            case RanchMoveReq _:
            case FactoryMoveReq _:
            case FacilityMoveReq _:
            case FieldDecoMoveReq _:
            case NamePlateMoveReq _:
            case SpecialtyMakerMoveReq _:
            case AquariumMoveReq _:
            case BeautyShopMoveReq _:
                return Moved(req);
            case FieldDecoAddReq decoAdd:
            {
                if (town.FieldDecoList == null)
                {
                    town.FieldDecoList = new List<FieldDeco>();
                }
                FieldDeco deco = new FieldDeco { FieldDecoNo = town.FieldDecoList.Count + 1, ArtifactRef = decoAdd.ArtifactRef, Pos = decoAdd.Pos, Direction = decoAdd.Direction };
                town.FieldDecoList.Add(deco);
                return new FieldDecoAddAck
                {
                    Result = GenericResult.Success,
                    ArtifactChangeList = new List<ArtifactChangeBase> { Artifact(decoAdd.ArtifactRef, -1) },
                    FieldPointChangeList = FieldPoint(1),
                    FieldDecoChangeList = new List<FieldDecoChangeBase> { new FieldDecoChangeBase { FieldDecoChangeAdd = new FieldDecoChangeAdd { NewFieldDeco = deco } } },
                };
            }
            case NamePlateAddReq plateAdd:
            {
                if (town.NamePlateList == null)
                {
                    town.NamePlateList = new List<NamePlate>();
                }
                NamePlate plate = new NamePlate { NamePlateNo = town.NamePlateList.Count + 1, ArtifactRef = plateAdd.ArtifactRef, Pos = plateAdd.Pos, Direction = plateAdd.Direction, Text = "" };
                town.NamePlateList.Add(plate);
                return new NamePlateAddAck
                {
                    Result = GenericResult.Success,
                    ArtifactChangeList = new List<ArtifactChangeBase> { Artifact(plateAdd.ArtifactRef, -1) },
                    FieldPointChangeList = FieldPoint(1),
                    NamePlateChangeList = new List<NamePlateChangeBase> { new NamePlateChangeBase { NamePlateChangeAdd = new NamePlateChangeAdd { NewNamePlate = plate } } },
                };
            }
            case NamePlateTextChangeReq text:
            {
                NamePlate plate = town.NamePlateList == null ? null : town.NamePlateList.Find(p => p.NamePlateNo == text.NamePlateNo);
                if (plate != null)
                {
                    plate.Text = text.Text;
                }
                return new NamePlateTextChangeAck
                {
                    Result = GenericResult.Success,
                    NamePlateChangeList = new List<NamePlateChangeBase> { new NamePlateChangeBase { NamePlateChangeText = new NamePlateChangeText { NamePlateNo = text.NamePlateNo, Text = text.Text } } },
                };
            }
            case HouseUpgradeReq upgrade:
            {
                // The materials of the house's next grade are taken from the barn.
                Blueprint.House row = tables.House[upgrade.HouseRef];
                List<BarnChangeBase> barn = TakeMaterials(row.Material1, row.Material2, row.Material3);
                town.House.HouseRef = upgrade.HouseRef;
                return new HouseUpgradeAck
                {
                    Result = HouseResult.Ok,
                    BarnChangeList = barn,
                    HouseChangeList = new List<HouseChangeBase> { new HouseChangeBase { HouseChangeUpgrade = new HouseChangeUpgrade { HouseRef = upgrade.HouseRef } } },
                };
            }
            case SiteOpenReq site:
            {
                // The site's materials are taken from the barn, and the town keeps the slot open.
                Blueprint.Site row = tables.Site[site.FieldSlotRef];
                List<BarnChangeBase> barn = TakeMaterials(row.Material1, row.Material2, row.Material3);
                if (town.SiteList == null)
                {
                    town.SiteList = new List<int>();
                }
                town.SiteList.Add(site.FieldSlotRef);
                return new SiteOpenAck
                {
                    Result = SiteOpenResult.Ok,
                    BarnChangeList = barn,
                    SiteChangeList = new List<SiteChangeBase> { new SiteChangeBase { SiteChangeOpen = new SiteChangeOpen { SlotNo = site.FieldSlotRef } } },
                };
            }
            case DecoItemAddReq deco:
            {
                // A piece of furniture leaves the storage and lies in the house kept under the
                // next number.
                town.House.DecoList = town.House.DecoList ?? new List<DecoItem>();
                int no = 1;
                foreach (DecoItem laid in town.House.DecoList)
                {
                    no = Math.Max(no, laid.ItemNo + 1);
                }
                DecoItem item = new DecoItem { ItemNo = no, ItemRef = deco.FurnitureRef, Pos = deco.Pos, Direction = deco.Direction };
                town.House.DecoList.Add(item);
                List<FurnitureChangeBase> furniture = new List<FurnitureChangeBase>();
                FurnitureChange(deco.FurnitureRef, -1, furniture);
                return new DecoItemAddAck
                {
                    Result = FurnitureResult.Ok,
                    FurnitureChangeList = furniture,
                    DecoItemChangeList = new List<DecoItemChangeBase> { new DecoItemChangeBase { DecoItemChangeAdd = new DecoItemChangeAdd { NewDecoItem = item } } },
                };
            }
            case AquariumUpgradeReq aquariumUpgrade:
            {
                // The aquarium's next grade takes its materials from the barn and its coins.
                Blueprint.Aquarium row = tables.Aquarium[aquariumUpgrade.AquariumRef];
                town.Aquarium.AquariumRef = aquariumUpgrade.AquariumRef;
                return new AquariumUpgradeAck
                {
                    Result = AquariumResult.Success,
                    MoneyChangeList = Money(-row.Price, 0, 0),
                    BarnChangeList = TakeMaterials(row.Material1, row.Material2, row.Material3),
                    AquariumChangeList = new List<AquariumChangeBase> { new AquariumChangeBase { AquariumChangeState = new AquariumChangeState { AquariumRef = aquariumUpgrade.AquariumRef, State = town.Aquarium.State, BuildAt = town.Aquarium.BuildAt } } },
                };
            }
            case DecoItemMoveReq decoMove:
                DecoItem moved = town.House.DecoList.Find(d => d.ItemNo == decoMove.DecoItemNo);
                moved.Pos = decoMove.Pos;
                moved.Direction = decoMove.Direction;
                return new DecoItemMoveAck
                {
                    Result = FurnitureResult.Ok,
                    DecoItemChangeList = new List<DecoItemChangeBase> { new DecoItemChangeBase { DecoItemChangeMove = new DecoItemChangeMove { DecoItemNo = decoMove.DecoItemNo, Pos = decoMove.Pos, Direction = decoMove.Direction } } },
                };
        }
        return null;
    }

    /// <summary>
    /// A thing built from the build menu (an XAddReq answered with an XAddAck): it stands in the
    /// town kept, in the town's XList under the next free XNo, or as the town's only X; the ack
    /// carries the XChangeAdd that shows it and the money change that pays for it (where it has one).
    /// </summary>
    private static object Built(ReqBase req, object thing, List<AvatarMoneyChangeBase> price)
    {
        string kind = thing.GetType().Name;
        PropertyInfo listProperty = typeof(TownBag).GetProperty(kind + "List");
        if (listProperty != null)
        {
            PropertyInfo noProperty = thing.GetType().GetProperty(kind + "No");
            IList list = (IList)listProperty.GetValue(town) ?? (IList)Activator.CreateInstance(listProperty.PropertyType);
            int no = 1;
            foreach (object standing in list)
            {
                no = Math.Max(no, (int)noProperty.GetValue(standing) + 1);
            }
            noProperty.SetValue(thing, no);
            list.Add(thing);
            listProperty.SetValue(town, list);
        }
        else
        {
            typeof(TownBag).GetProperty(kind).SetValue(town, thing);
        }
        // The change holds the new thing (NewX), or its fields of the same names (the farm's).
        object add = Activator.CreateInstance(Type.GetType("QuavaRix." + kind + "ChangeAdd, " + typeof(TownBag).Assembly.FullName));
        foreach (PropertyInfo field in add.GetType().GetProperties())
        {
            field.SetValue(add, field.Name == "New" + kind ? thing : thing.GetType().GetProperty(field.Name).GetValue(thing));
        }
        object ack = Changed(req, kind, "Add", add);
        ack.GetType().GetProperty("MoneyChangeList")?.SetValue(ack, price);
        return ack;
    }

    /// <summary>
    /// A thing of the town moved in the edit mode (an XMoveReq: its XNo when the town has several,
    /// its Pos, and its Direction when it turns): the town kept puts it there, and the XMoveAck
    /// carries the XChangeMove made of the request's fields.
    /// </summary>
    private static object Moved(ReqBase req)
    {
        string kind = req.GetType().Name.Substring(0, req.GetType().Name.Length - "MoveReq".Length);
        object thing = null;
        PropertyInfo listProperty = typeof(TownBag).GetProperty(kind + "List");
        if (listProperty != null)
        {
            object no = req.GetType().GetProperty(kind + "No").GetValue(req);
            foreach (object standing in (IList)listProperty.GetValue(town) ?? new List<object>())
            {
                if (standing.GetType().GetProperty(kind + "No").GetValue(standing).Equals(no))
                {
                    thing = standing;
                }
            }
        }
        else
        {
            thing = typeof(TownBag).GetProperty(kind).GetValue(town);
        }
        object move = Activator.CreateInstance(Type.GetType("QuavaRix." + kind + "ChangeMove, " + typeof(TownBag).Assembly.FullName));
        foreach (PropertyInfo field in move.GetType().GetProperties())
        {
            // The laboratory's move names no number: the change takes the one standing.
            PropertyInfo asked = req.GetType().GetProperty(field.Name);
            object value = asked != null ? asked.GetValue(req) : thing.GetType().GetProperty(field.Name).GetValue(thing);
            field.SetValue(move, value);
            if (thing != null && field.Name != kind + "No")
            {
                thing.GetType().GetProperty(field.Name).SetValue(thing, value);
            }
        }
        return Changed(req, kind, "Move", move);
    }

    /// <summary>The request's ack (success) with its XChangeList holding one XChangeBase of the change given (its XChangeAdd or XChangeMove).</summary>
    private static object Changed(ReqBase req, string kind, string how, object change)
    {
        Type baseType = Type.GetType("QuavaRix." + kind + "ChangeBase, " + typeof(TownBag).Assembly.FullName);
        object changeBase = Activator.CreateInstance(baseType);
        baseType.GetProperty(kind + "Change" + how).SetValue(changeBase, change);
        IList changes = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(baseType));
        changes.Add(changeBase);
        object ack = Generic(req);
        ack.GetType().GetProperty(kind + "ChangeList").SetValue(ack, changes);
        return ack;
    }

    /// <summary>
    /// What one more ranch or factory of a ref costs when standing of them stand: the row of the
    /// client's OpenLevel text table (kind, ref, level, cost, Crystal or Coin; beside the tables)
    /// that many rows on, in the order of their levels; none past the last row (an animal past it
    /// costs the last row's, as DataHelper.calcCurrentLiveStockPrice prices it).
    /// </summary>
    private static List<AvatarMoneyChangeBase> OpenLevelPrice(string kind, int refID, int standing)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string line in File.ReadAllLines(Path.Combine(Path.GetDirectoryName(tablesPath), "OpenLevel.txt")))
        {
            string[] row = line.Split('\t');
            if (!line.StartsWith("#") && row.Length == 5 && row[0] == kind && int.Parse(row[1]) == refID)
            {
                rows.Add(row);
            }
        }
        rows.Sort((a, b) => int.Parse(a[2]).CompareTo(int.Parse(b[2])));
        if (kind == "Livestock" && standing >= rows.Count && rows.Count > 0)
        {
            standing = rows.Count - 1;
        }
        int cost = standing < rows.Count ? int.Parse(rows[standing][3]) : 0;
        bool crystal = standing < rows.Count && rows[standing][4] == "Crystal";
        return Money(crystal ? 0 : -cost, crystal ? -cost : 0, 0);
    }

    /// <summary>Adds delta of a specialty maker held to the avatar's specialty items.</summary>
    private static SpecialtyChangeBase Specialty(int specialtyRef, int delta)
    {
        if (avatar.SpecialtyItemList == null)
        {
            avatar.SpecialtyItemList = new List<SpecialtyItem>();
        }
        SpecialtyItem item = avatar.SpecialtyItemList.Find(i => i.SpecialtyRef == specialtyRef);
        if (item == null)
        {
            item = new SpecialtyItem { SpecialtyRef = specialtyRef };
            avatar.SpecialtyItemList.Add(item);
        }
        item.ItemCount = Math.Max(0, item.ItemCount + delta);
        return new SpecialtyChangeBase { SpecialtyItemChangeCount = new SpecialtyItemChangeCount { SpecialtyRef = specialtyRef, DeltaItemCount = delta } };
    }

    /// <summary>The barn changes that take the materials (those set) away.</summary>
    private static List<BarnChangeBase> TakeMaterials(params MaterialItem[] materials)
    {
        List<BarnChangeBase> barn = new List<BarnChangeBase>();
        foreach (MaterialItem material in materials)
        {
            if (material != null && material.ItemRef != 0)
            {
                barn.Add(Barn(material.ItemRef, -material.Count));
            }
        }
        return barn;
    }

    /// <summary>Adds delta to the town's field points; the change gives the points after it.</summary>
    private static List<FieldPointChangeBase> FieldPoint(int delta)
    {
        town.FieldPoint += delta;
        return new List<FieldPointChangeBase> { new FieldPointChangeBase { FieldPointChangeSet = new FieldPointChangeSet { FieldPoint = town.FieldPoint } } };
    }

    /// <summary>Adds delta of a piece of furniture to the avatar's furniture storage, with its change.</summary>
    private static void FurnitureChange(int furnitureRef, int delta, List<FurnitureChangeBase> changes)
    {
        FurnitureItem kept = avatar.FurnitureInfo.FurnitureItemList.Find(f => f.FurnitureRef == furnitureRef);
        if (kept == null)
        {
            kept = new FurnitureItem { FurnitureRef = furnitureRef };
            avatar.FurnitureInfo.FurnitureItemList.Add(kept);
        }
        kept.ItemCount += delta;
        changes.Add(new FurnitureChangeBase { FurnitureItemChangeCount = new FurnitureItemChangeCount { FurnitureRef = furnitureRef, DeltaItemCount = delta } });
    }
}
