using System;
using System.Collections.Generic;
using System.IO;
using QuavaRix;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;

public class ProtocolTests
{
    static T RoundTrip<T>(TBase message) where T : TBase, new()
    {
        var stream = new MemoryStream();
        message.Write(new TBinaryProtocol(new TStreamTransport(null, stream)));
        stream.Position = 0;
        var read = new T();
        read.Read(new TBinaryProtocol(new TStreamTransport(stream, null)));
        return read;
    }

    [Fact]
    public void ANestedChangeComesBackWithItsFields()
    {
        var notice = new RealTimeNotice
        {
            StartAt = new DateTime(2026, 1, 2),
            Title = new Dictionary<string, string> { { "en", "Hello" } },
            ClientRevisionMax = 0,
        };
        var change = new RealTimeNoticeChangeBase { RealTimeNoticeChangeAdd = new RealTimeNoticeChangeAdd { NewRealTimeNotice = notice } };

        var read = RoundTrip<RealTimeNoticeChangeBase>(change).RealTimeNoticeChangeAdd.NewRealTimeNotice;

        Assert.Equal(new DateTime(2026, 1, 2), read.StartAt);
        Assert.Equal("Hello", read.Title["en"]);
        Assert.Null(read.Content);
    }

    [Fact]
    public void AFieldOfAnUnexpectedTypeIsSkipped()
    {
        // RewardItem reads ID 2 as an i16 Count; an i32 under that ID is skipped and the rest still read.
        var stream = new MemoryStream();
        var op = new TBinaryProtocol(new TStreamTransport(null, stream));
        op.WriteStructBegin(new TStruct("RewardItem"));
        op.WriteFieldBegin(new TField("Count", TType.I32, 2));
        op.WriteI32(7);
        op.WriteFieldEnd();
        op.WriteFieldBegin(new TField("ItemRef", TType.I32, 1));
        op.WriteI32(42);
        op.WriteFieldEnd();
        op.WriteFieldStop();
        op.WriteStructEnd();
        stream.Position = 0;

        var item = new RewardItem();
        item.Read(new TBinaryProtocol(new TStreamTransport(stream, null)));

        Assert.Equal(42, item.ItemRef);
        Assert.Equal(0, item.Count);
    }
}
