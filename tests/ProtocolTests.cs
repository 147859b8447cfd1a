/*
 * Checks the serializer that ProtocolSerializerFactory builds. A request and an ack come back
 * field for field, and unset fields come back null. A struct written by hand with Thrift's binary
 * protocol shows how a reader treats a field whose wire type does not match.
 */
using System.Collections.Generic;
using System.IO;
using Core.Utility;
using QuavaRix;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;

public class ProtocolTests
{
    static T RoundTrip<T>(object message)
    {
        // RoundTrip writes the message and then reads from a new stream over the written bytes, so
        // reading starts at position 0 and ends where the writing ended.
        ISerializer serializer = ProtocolSerializerFactory.Create();
        var stream = new MemoryStream();
        serializer.Serialize(stream, message);
        return serializer.Deserialize<T>(new MemoryStream(stream.ToArray()));
    }

    [Fact]
    public void ARequestComesBackWithItsFields()
    {
        // AvatarId 1L << 40 is 1,099,511,627,776, above the int range, so the round trip must keep
        // all 64 bits.
        var req = new ESEntryPointReq
        {
            Version = new ClientVersion { Protocol = 3, Revision = 0 },
            ConnectionMode = ConnectionMode.ForTownVisit,
            AvatarId = 1L << 40,
            DeviceLangCode = "ko",
            TownId = 7,
        };

        var read = RoundTrip<ESEntryPointReq>(req);

        Assert.Equal(3, read.Version.Protocol);
        Assert.Equal(0, read.Version.Revision);
        Assert.Equal(ConnectionMode.ForTownVisit, read.ConnectionMode);
        Assert.Equal(1L << 40, read.AvatarId);
        Assert.Equal("ko", read.DeviceLangCode);
        Assert.Equal(7, read.TownId);
        // MccCountryCode is never set on the request and comes back as null.
        Assert.Null(read.MccCountryCode);
    }

    [Fact]
    public void AnAckHoldsItsListOfChanges()
    {
        var ack = new RoadShopCapacityIncreaseAck
        {
            Result = RoadShopResult.Ok,
            RoadShopChangeList = new List<RoadShopChangeBase>
            {
                new RoadShopChangeBase { RoadShopChangeCapacity = new RoadShopChangeCapacity { Capacity = 12 } },
                new RoadShopChangeBase { RoadShopChangeItemRemove = new RoadShopChangeItemRemove { SlotNo = 2 } },
            },
        };

        var read = RoundTrip<RoadShopCapacityIncreaseAck>(ack);

        Assert.Equal(2, read.RoadShopChangeList.Count);
        Assert.Equal(12, read.RoadShopChangeList[0].RoadShopChangeCapacity.Capacity);
        // Each change base carries one filled member; the unfilled members and the never-set
        // MoneyChangeList are read back as null.
        Assert.Null(read.RoadShopChangeList[0].RoadShopChangeItemRemove);
        Assert.Equal(2, read.RoadShopChangeList[1].RoadShopChangeItemRemove.SlotNo);
        Assert.Null(read.MoneyChangeList);
    }

    [Fact]
    public void AFieldOfAnUnexpectedTypeIsSkipped()
    {
        // RewardItem reads ID 2 as an i16 Count; an i32 under that ID is skipped and the rest still read.
        var stream = new MemoryStream();
        // TStreamTransport takes an input stream and an output stream. This one is write-only, and
        // the reader below is read-only over the same MemoryStream.
        var op = new TBinaryProtocol(new TStreamTransport(null, stream));
        op.WriteStructBegin(new TStruct("RewardItem"));
        // Field 2 is written first and with the wrong type, so the test also shows that fields are
        // matched by id, not by their order on the wire.
        op.WriteFieldBegin(new TField("Count", TType.I32, 2));
        op.WriteI32(7);
        op.WriteFieldEnd();
        op.WriteFieldBegin(new TField("ItemRef", TType.I32, 1));
        op.WriteI32(42);
        op.WriteFieldEnd();
        op.WriteFieldStop();
        op.WriteStructEnd();
        // Rewinding puts the reader at the start of the struct rather than at the end of what was
        // written.
        stream.Position = 0;

        var item = new RewardItem();
        item.Read(new TBinaryProtocol(new TStreamTransport(stream, null)));

        Assert.Equal(42, item.ItemRef);
        Assert.Equal(0, item.Count);
    }
}
