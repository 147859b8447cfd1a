/*
 * Holds a reward entry of five fields, including the enum-typed RewardItemType, and serializes it
 * as a Thrift struct with field IDs 1 to 5. Setters mark presence in Isset, Write emits only the
 * marked fields in ID order, and Read assigns through the setters. The enum travels as a plain
 * I32: Read casts the integer to BoatRewardItemType and Write casts it back.
 */
using System;

namespace QuavaRix.Blueprint
{
  public class BoatOrderReward : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase{
    private int _ID;
    /// <summary>
    /// Defaults to the enum's zero value when never assigned; its flag stays false in that case, so
    /// Write omits it.
    /// </summary>
    private BoatRewardItemType _RewardItemType;
    private int _RewardItemId;
    private short _Qty;
    private short _RandomRatio;
    /// <summary>
    /// All flags start false, so only assigned fields are written.
    /// </summary>
    private Isset __isset;

    public BoatOrderReward()
    {
    }

    public int ID
    {
      get
      {
        return _ID;
      }
      set
      {
        __isset.ID = true;
        this._ID = value;
      }
    }

    public BoatRewardItemType RewardItemType
    {
      get
      {
        return _RewardItemType;
      }
      set
      {
        __isset.RewardItemType = true;
        this._RewardItemType = value;
      }
    }

    public int RewardItemId
    {
      get
      {
        return _RewardItemId;
      }
      set
      {
        __isset.RewardItemId = true;
        this._RewardItemId = value;
      }
    }

    public short Qty
    {
      get
      {
        return _Qty;
      }
      set
      {
        __isset.Qty = true;
        this._Qty = value;
      }
    }

    public short RandomRatio
    {
      get
      {
        return _RandomRatio;
      }
      set
      {
        __isset.RandomRatio = true;
        this._RandomRatio = value;
      }
    }


    /// <summary>
    /// Loops until Stop. IDs 1 to 3 expect I32 and IDs 4 and 5 expect I16; any other ID or a wrong
    /// type is skipped.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Decremented in finally, so the count is restored when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I32) {
                ID = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I32) {
                // C# enum casts do not validate, so an integer with no named member, such as 99,
                // is stored as is and written back unchanged as 99.
                RewardItemType = (BoatRewardItemType)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I32) {
                RewardItemId = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I16) {
                // Qty and RandomRatio are 16-bit both on the wire and in memory, limited to -32768
                // to 32767.
                Qty = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.I16) {
                RandomRatio = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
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

    /// <summary>
    /// Example: ID = 4, RewardItemType cast from 2 and Qty = 5 give field 1 as I32 4, field 2 as
    /// I32 2, field 4 as I16 5, then Stop. RewardItemId and RandomRatio stay out because they were
    /// never assigned.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("BoatOrderReward");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.ID) {
          field.Name = "ID";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ID);
          oprot.WriteFieldEnd();
        }
        if (__isset.RewardItemType) {
          field.Name = "RewardItemType";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          // The cast back to int is the inverse of the cast in Read, so the number round-trips
          // exactly.
          oprot.WriteI32((int)RewardItemType);
          oprot.WriteFieldEnd();
        }
        if (__isset.RewardItemId) {
          field.Name = "RewardItemId";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(RewardItemId);
          oprot.WriteFieldEnd();
        }
        if (__isset.Qty) {
          field.Name = "Qty";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(Qty);
          oprot.WriteFieldEnd();
        }
        if (__isset.RandomRatio) {
          field.Name = "RandomRatio";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(RandomRatio);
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

    /// <summary>
    /// Each flag pairs with one property; Read and Write must use the same ID and type for it.
    /// </summary>
    private struct Isset {
      public bool ID;
      public bool RewardItemType;
      public bool RewardItemId;
      public bool Qty;
      public bool RandomRatio;
    }
  }
}
