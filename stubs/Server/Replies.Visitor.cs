// Stand-in replies of the visitor part: another player (Ann, avatar and town 1600 of
// town.social.json) stands in the player's town. The other players of the town's P2P group
// (town.visitor.json "Visitors": each one's PositionSpawnRoute under its host id) announce
// themselves to the player when its own spawn reaches the group of its home town, as a member's
// client does for a newcomer (Jobs.SyncP2PJoin); the calls go back over the same RMI framing that
// the client's routes use. A visitor accepts a one-to-one chat proposed to it (a notification a
// little later); a trade offered to a visitor takes a road shop slot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using QuavaRix;

public static partial class Replies
{
    private static Dictionary<int, PositionSpawnRoute> visitors;

    private static void LoadVisitors()
    {
        if (visitors != null)
        {
            return;
        }
        visitors = new Dictionary<int, PositionSpawnRoute>();
        string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataPath)), Path.GetFileNameWithoutExtension(dataPath) + ".visitor.json");
        if (File.Exists(file))
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), JsonOptions))
            {
                Records(doc.RootElement, "Visitors", visitors, int.Parse);
            }
        }
    }

    /// <summary>
    /// The calls that the other players in the group send back to a route the player sent to
    /// those targets, each as the body of an RMI frame (the sender's host id, then the call):
    /// the visitors' spawns, when the player's own spawn went to its home town's group.
    /// </summary>
    public static List<byte[]> AnswerRoute(int[] targets, byte[] payload)
    {
        List<byte[]> calls = new List<byte[]>();
        lock (sync)
        {
            PositionSpawnRoute spawn = ReadRoute(payload) as PositionSpawnRoute;
            if (spawn == null || !spawn.Broadcast || town.GroupId == 0 || Array.IndexOf(targets, town.GroupId) < 0)
            {
                return calls;
            }
            LoadVisitors();
            foreach (KeyValuePair<int, PositionSpawnRoute> visitor in visitors)
            {
                calls.Add(RouteCall(visitor.Key, visitor.Value));
            }
        }
        return calls;
    }

    /// <summary>
    /// The route in a call (RmiPro's RMI id, whose name is the route's, then the route's bytes),
    /// or null when the call is no route.
    /// </summary>
    private static RouteBase ReadRoute(byte[] payload)
    {
        if (payload.Length < 6)
        {
            return null;
        }
        Type routeType = RouteType(BitConverter.ToUInt16(payload, 0));
        if (routeType == null)
        {
            return null;
        }
        RouteBase route = (RouteBase)Activator.CreateInstance(routeType);
        ((Thrift.Protocol.TBase)route).Read(new Thrift.Protocol.TBinaryProtocol(new Thrift.Transport.TStreamTransport(new MemoryStream(payload, 6, payload.Length - 6), null)));
        return route;
    }

    /// <summary>A route sent by that host: its id, the RMI id of its type, and its bytes.</summary>
    private static byte[] RouteCall(int hostID, RouteBase route)
    {
        MemoryStream body = new MemoryStream();
        ProtocolSerializerFactory.Create().Serialize(body, route);
        ushort rmiId = 0;
        foreach (System.Reflection.FieldInfo call in typeof(RmiPro.Common).GetFields())
        {
            if (call.Name + "Route" == route.GetType().Name)
            {
                rmiId = Convert.ToUInt16(call.GetValue(null));
            }
        }
        MemoryStream frame = new MemoryStream();
        BinaryWriter w = new BinaryWriter(frame);
        w.Write(hostID);
        w.Write(rmiId);
        w.Write((int)body.Length);
        w.Write(body.ToArray());
        return frame.ToArray();
    }

    private static Type RouteType(ushort rmiId)
    {
        foreach (System.Reflection.FieldInfo call in typeof(RmiPro.Common).GetFields())
        {
            Type routeType = typeof(RouteBase).Assembly.GetType("QuavaRix." + call.Name + "Route");
            if (routeType != null && Convert.ToUInt16(call.GetValue(null)) == rmiId)
            {
                return routeType;
            }
        }
        return null;
    }

    // What the server sends unasked after a reply: each notification after its delay.
    private static readonly List<KeyValuePair<TimeSpan, object>> pushes = new List<KeyValuePair<TimeSpan, object>>();

    /// <summary>The notifications that the last replies left to send, each after its delay.</summary>
    public static List<KeyValuePair<TimeSpan, object>> TakePushes()
    {
        lock (sync)
        {
            List<KeyValuePair<TimeSpan, object>> taken = new List<KeyValuePair<TimeSpan, object>>(pushes);
            pushes.Clear();
            return taken;
        }
    }

    private static object AnswerVisitor(ReqBase req)
    {
        switch (req)
        {
            case OneToOneChatProposeReq propose:
            {
                // The proposal waits a minute; the one asked (a visitor of the data) accepts it
                // three seconds on.
                LoadVisitors();
                if (new List<PositionSpawnRoute>(visitors.Values).Exists(v => v.ActorId == propose.TargetAvatarId))
                {
                    OneToOneChatChangeProposeReply reply = new OneToOneChatChangeProposeReply { ReplierId = propose.TargetAvatarId, Type = OneToOneChatReplyType.Accept };
                    pushes.Add(new KeyValuePair<TimeSpan, object>(TimeSpan.FromSeconds(3), new OneToOneChatChangeNoti { OneToOneChatChangeList = new List<OneToOneChatChangeBase> { new OneToOneChatChangeBase { OneToOneChatChangeProposeReply = reply } } }));
                }
                return new OneToOneChatProposeAck { Result = OneToOneChatResult.OK, ProposeExpireAt = DateTime.Now.AddMinutes(1) };
            }
            case RoadShopItemTradeSellReq trade:
            {
                // The goods given leave the silo or barn for the road shop's slot, an offer to the
                // visitor for the goods asked.
                FriendPaperItem trader = FindAvatar(trade.TraderId);
                RoadShopItem offer = new RoadShopItem { SlotNo = trade.SlotNo, StuffRef = trade.StuffItemRef, Count = trade.Count, TraderId = trade.TraderId, TradeItemRef = trade.TradeItemRef, TradeItemCount = trade.TradeItemCount, Nickname = trader != null ? trader.Nickname : string.Empty };
                town.RoadShop.RoadShopItemList = town.RoadShop.RoadShopItemList ?? new List<RoadShopItem>();
                town.RoadShop.RoadShopItemList.Add(offer);
                bool barn = tables.Stuff[trade.StuffItemRef].Type == QuavaRix.Blueprint.StuffType.Barn;
                return new RoadShopItemTradeSellAck
                {
                    Result = RoadShopResult.Ok,
                    SiloChangeList = barn ? null : new List<SiloChangeBase> { Silo(trade.StuffItemRef, -trade.Count) },
                    BarnChangeList = barn ? new List<BarnChangeBase> { Barn(trade.StuffItemRef, -trade.Count) } : null,
                    RoadShopChangeList = new List<RoadShopChangeBase> { new RoadShopChangeBase { RoadShopChangeItemAdd = new RoadShopChangeItemAdd { NewItem = offer } } },
                };
            }
        }
        return null;
    }
}
