/*
 * Describes one road-shop item slot as a Thrift struct of eleven optional fields: SlotNo,
 * StuffRef, Count, Price, SellingState, AdvertState, BuyerId, Nickname, TraderId, TradeItemRef and
 * TradeItemCount. Each setter turns on a matching flag in the private Isset struct. Read assigns a
 * field only when both its ID and its wire type match. Write emits flagged fields in ascending ID
 * order from 1 to 11. The two enum states travel as I32, the two long IDs as I64, SlotNo and the
 * counts as I16, and Nickname is the only string.
 */
namespace QuavaRix {
  public class RoadShopItem : Thrift.Protocol.TBase
  {
    private short _SlotNo;
    private int _StuffRef;
    private short _Count;
    private int _Price;
    private RoadShopItemState _SellingState;
    private RoadShopItemAdvertState _AdvertState;
    private long _BuyerId;
    private string _Nickname;
    private long _TraderId;
    private int _TradeItemRef;
    private short _TradeItemCount;
    /// <summary>
    /// Presence flags, one per field; value-type fields default to 0, so only these flags tell an
    /// explicit 0 from never set.
    /// </summary>
    private Isset __isset;

    public RoadShopItem() {
    }

    public short SlotNo
    {
      get
      {
        return _SlotNo;
      }
      set
      {
        // Each setter flags its field before storing the value, and nothing in this class clears a
        // flag again.
        __isset.SlotNo = true;
        this._SlotNo = value;
      }
    }

    public int StuffRef
    {
      get
      {
        return _StuffRef;
      }
      set
      {
        __isset.StuffRef = true;
        this._StuffRef = value;
      }
    }

    /// <summary>
    /// Count and TradeItemCount are 16-bit, so values above 32767 cannot be stored, while StuffRef
    /// and Price are 32-bit.
    /// </summary>
    public short Count
    {
      get
      {
        return _Count;
      }
      set
      {
        __isset.Count = true;
        this._Count = value;
      }
    }

    public int Price
    {
      get
      {
        return _Price;
      }
      set
      {
        __isset.Price = true;
        this._Price = value;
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

    public RoadShopItemAdvertState AdvertState
    {
      get
      {
        return _AdvertState;
      }
      set
      {
        __isset.AdvertState = true;
        this._AdvertState = value;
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
        this._Nickname = value;
      }
    }

    public long TraderId
    {
      get
      {
        return _TraderId;
      }
      set
      {
        __isset.TraderId = true;
        this._TraderId = value;
      }
    }

    public int TradeItemRef
    {
      get
      {
        return _TradeItemRef;
      }
      set
      {
        __isset.TradeItemRef = true;
        this._TradeItemRef = value;
      }
    }

    public short TradeItemCount
    {
      get
      {
        return _TradeItemCount;
      }
      set
      {
        __isset.TradeItemCount = true;
        this._TradeItemCount = value;
      }
    }

    /// <summary>
    /// Reads in place without resetting, so on a reused instance any field the stream omits keeps
    /// its previous value and flag.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // The depth counter is raised before anything is read and lowered in the finally block, so
      // an exception partway through leaves it balanced.
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // Each pass reads one field header; the stop marker ends the loop, and every other
          // header is matched with ReadFieldEnd after its value.
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A known ID with an unexpected wire type is skipped silently; for example, field 3
              // sent as I32 leaves Count unchanged instead of truncating the value.
              if (field.Type == Thrift.Protocol.TType.I16) {
                SlotNo = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I32) {
                StuffRef = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I16) {
                Count = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I32) {
                Price = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.I32) {
                // SellingState and AdvertState are cast from the raw I32 without range checks, so
                // any integer is kept, including one with no named enum member.
                SellingState = (RoadShopItemState)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == Thrift.Protocol.TType.I32) {
                AdvertState = (RoadShopItemAdvertState)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == Thrift.Protocol.TType.I64) {
                BuyerId = iprot.ReadI64();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              // Nickname is the one string field; with the String type it replaces any previous
              // value, even with an empty string.
              if (field.Type == Thrift.Protocol.TType.String) {
                Nickname = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              // TraderId, like BuyerId, needs the I64 wire type; a 32-bit value sent for ID 9 is
              // skipped rather than widened.
              if (field.Type == Thrift.Protocol.TType.I64) {
                TraderId = iprot.ReadI64();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == Thrift.Protocol.TType.I32) {
                TradeItemRef = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == Thrift.Protocol.TType.I16) {
                TradeItemCount = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // IDs outside 1 to 11 are skipped by type, so extra fields do not break parsing.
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
        var struc = new Thrift.Protocol.TStruct("RoadShopItem");
        oprot.WriteStructBegin(struc);
        // One TField instance is reused for all eleven fields; its name, type and ID are
        // overwritten before every WriteFieldBegin.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Fields go out strictly by ascending ID. With only SlotNo = 2 and Price = 500 set, the
        // output is field 1 (I16 2), then field 4 (I32 500), then the stop marker.
        if ((__isset.SlotNo)) {
          field.Name = "SlotNo";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(SlotNo);
          oprot.WriteFieldEnd();
        }
        if ((__isset.StuffRef)) {
          field.Name = "StuffRef";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(StuffRef);
          oprot.WriteFieldEnd();
        }
        if ((__isset.Count)) {
          field.Name = "Count";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(Count);
          oprot.WriteFieldEnd();
        }
        if ((__isset.Price)) {
          field.Name = "Price";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Price);
          oprot.WriteFieldEnd();
        }
        if ((__isset.SellingState)) {
          field.Name = "SellingState";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          // The enum is written as its underlying int, the inverse of the cast in Read.
          oprot.WriteI32((int) SellingState);
          oprot.WriteFieldEnd();
        }
        if ((__isset.AdvertState)) {
          field.Name = "AdvertState";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32((int) AdvertState);
          oprot.WriteFieldEnd();
        }
        if ((__isset.BuyerId)) {
          field.Name = "BuyerId";
          field.Type = Thrift.Protocol.TType.I64;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(BuyerId);
          oprot.WriteFieldEnd();
        }
        // Nickname alone also needs a non-empty value: null or empty is left out even when
        // flagged, so it reads back as null and unset.
        if (!string.IsNullOrEmpty(Nickname) && (__isset.Nickname)) {
          field.Name = "Nickname";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Nickname);
          oprot.WriteFieldEnd();
        }
        if ((__isset.TraderId)) {
          field.Name = "TraderId";
          field.Type = Thrift.Protocol.TType.I64;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(TraderId);
          oprot.WriteFieldEnd();
        }
        if ((__isset.TradeItemRef)) {
          field.Name = "TradeItemRef";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 10;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TradeItemRef);
          oprot.WriteFieldEnd();
        }
        if ((__isset.TradeItemCount)) {
          field.Name = "TradeItemCount";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 11;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(TradeItemCount);
          oprot.WriteFieldEnd();
        }
        // The stop marker closes the struct and is written even when no field is set, which gives
        // an empty but valid struct.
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
      public bool StuffRef;
      public bool Count;
      public bool Price;
      public bool SellingState;
      public bool AdvertState;
      public bool BuyerId;
      public bool Nickname;
      public bool TraderId;
      public bool TradeItemRef;
      public bool TradeItemCount;
    }
  }
}
