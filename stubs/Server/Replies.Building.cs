// Stand-in for the game's servers' logic, the building part: a farm placed from the build menu
// (its price spent), a placed farm or the house moved in the edit mode. The town kept in memory
// follows, so the next town visit shows the change. No game rule is checked beyond what a reply
// needs.
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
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
}
