/*
 * Reports a selling-state change for one road-shop slot as a Thrift struct with four optional
 * fields: slot number (I16, ID 1), selling state enum sent as I32 (ID 2), buyer ID (I64, ID 3) and
 * nickname (string, ID 4). Setters flag each field. Read fills only the fields whose ID and wire
 * type both match. Write emits the flagged ones in ID order.
 */
namespace QuavaRix {
  public class RoadShopChangeItemSellingState : Thrift.Protocol.TBase
  {
    private short _SlotNo;
    private RoadShopItemState _SellingState;
    private long _BuyerId;
    private string _Nickname;
    /// <summary>
    /// Presence flags for the four fields; they let value-type fields, which default to 0, be told
    /// apart from explicit zeros.
    /// </summary>
    private Isset __isset;

    public RoadShopChangeItemSellingState() {
    }

    public short SlotNo
    {
      get
      {
        return _SlotNo;
      }
      set
      {
        __isset.SlotNo = true;
        this._SlotNo = value;
      }
    }

    public RoadShopItemState SellingState
    {
      get
      {
        return _SellingState;
      }
      set
      {
        __isset.SellingState = true;
        this._SellingState = value;
      }
    }

    public long BuyerId
    {
      get
      {
        return _BuyerId;
      }
      set
      {
        __isset.BuyerId = true;
        this._BuyerId = value;
      }
    }

    public string Nickname
    {
      get
      {
        return _Nickname;
      }
      set
      {
        __isset.Nickname = true;
        // Setting Nickname to null or empty still flags it, but Write skips such values, so they
        // never reach the wire.
        this._Nickname = value;
      }
    }

    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // The stop marker ends the loop; IDs beyond 4 fall to the default branch and are
          // skipped.
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I16) {
                SlotNo = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I32) {
                // The I32 is cast straight to RoadShopItemState; C# allows any int here, so a
                // number outside the enum's named members is kept as it is rather than rejected.
                SellingState = (RoadShopItemState)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I64) {
                BuyerId = iprot.ReadI64();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              // Nickname is read only for the String wire type; other types are skipped, so an
              // earlier Nickname survives.
              if (field.Type == Thrift.Protocol.TType.String) {
                Nickname = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeItemSellingState");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if ((__isset.SlotNo)) {
          field.Name = "SlotNo";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(SlotNo);
          oprot.WriteFieldEnd();
        }
        if ((__isset.SellingState)) {
          field.Name = "SellingState";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          // The enum goes out as its underlying int, mirroring the cast in Read, so the value
          // round-trips.
          oprot.WriteI32((int) SellingState);
          oprot.WriteFieldEnd();
        }
        if ((__isset.BuyerId)) {
          field.Name = "BuyerId";
          field.Type = Thrift.Protocol.TType.I64;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(BuyerId);
          oprot.WriteFieldEnd();
        }
        // Both null and empty Nickname are omitted, so after a round trip an empty nickname reads
        // back as null and unset.
        if (!string.IsNullOrEmpty(Nickname) && (__isset.Nickname)) {
          field.Name = "Nickname";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Nickname);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    private struct Isset
    {
      public bool SlotNo;
      public bool SellingState;
      public bool BuyerId;
      public bool Nickname;
    }
  }
}
