// Stand-in for the game's servers' logic, the building part: a farm placed from the build menu
// (its price spent), a field decoration or name plate bought and placed (one field point more
// each: the tables name no field points of an artifact), a plate's text written, the house or
// the aquarium upgraded or a site opened (its materials taken from the barn), furniture laid in
// the house, a placed farm, the house or a piece of furniture moved in the edit mode. The town
// kept in memory follows, so the next town visit shows the change. No game rule is checked beyond
// what a reply needs.
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    // The number of the last piece of furniture laid in the house.
    private static int decoItemNo;

    private static object AnswerBuilding(ReqBase req)
    {
        switch (req)
        {
            case FarmAddReq add:
            {
                // A new farm gets the next free number; its coin price comes from its Farm row.
                Blueprint.Farm row = tables.Farm[add.FarmRef];
                if (town.FarmList == null)
                {
                    town.FarmList = new List<Farm>();
                }
                int farmNo = 1;
                foreach (Farm f in town.FarmList)
                {
                    farmNo = System.Math.Max(farmNo, f.FarmNo + 1);
                }
                town.FarmList.Add(new Farm { FarmNo = farmNo, FarmRef = add.FarmRef, Pos = add.Pos });
                return new FarmAddAck
                {
                    Result = FarmResult.Success,
                    MoneyChangeList = Money(row != null ? -row.Price : 0, 0, 0),
                    FarmChangeList = new List<FarmChangeBase> { new FarmChangeBase { FarmChangeAdd = new FarmChangeAdd { FarmNo = farmNo, FarmRef = add.FarmRef, Pos = add.Pos } } },
                };
            }
            case FarmMoveReq move:
            {
                Farm farm = FindFarm(move.FarmNo);
                if (farm != null)
                {
                    farm.Pos = move.Pos;
                }
                return new FarmMoveAck
                {
                    Result = FarmResult.Success,
                    FarmChangeList = new List<FarmChangeBase> { new FarmChangeBase { FarmChangeMove = new FarmChangeMove { FarmNo = move.FarmNo, Pos = move.Pos } } },
                };
            }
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
                // A piece of furniture leaves the storage and lies in the house under the next
                // number (the town data holds no room, so the room's pieces are not kept).
                DecoItem item = new DecoItem { ItemNo = ++decoItemNo, ItemRef = deco.FurnitureRef, Pos = deco.Pos, Direction = deco.Direction };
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
                return new DecoItemMoveAck
                {
                    Result = FurnitureResult.Ok,
                    DecoItemChangeList = new List<DecoItemChangeBase> { new DecoItemChangeBase { DecoItemChangeMove = new DecoItemChangeMove { DecoItemNo = decoMove.DecoItemNo, Pos = decoMove.Pos, Direction = decoMove.Direction } } },
                };
            case HouseMoveReq houseMove:
                town.House.Pos = houseMove.Pos;
                town.House.Direction = houseMove.Direction;
                return new HouseMoveAck
                {
                    Result = HouseResult.Ok,
                    HouseChangeList = new List<HouseChangeBase> { new HouseChangeBase { HouseChangeMove = new HouseChangeMove { Pos = houseMove.Pos, Direction = houseMove.Direction } } },
                };
        }
        return null;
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
