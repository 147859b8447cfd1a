/*
 * Holds twelve fields, eleven numbers and one nested RewardItem, and serializes them as a Thrift
 * struct with field IDs 1 to 12. Property setters record presence in Isset. Write emits the marked
 * fields in ID order, and Read assigns through the setters, so anything read is marked for
 * writing. HelperRewardTicket is the one field whose contents are read and written by another
 * type's Read and Write, called on the same protocol.
 */
using System;

namespace QuavaRix.Blueprint
{
  /// <summary>
  /// Field IDs and wire types are the contract with serialized data. Changing an ID, or switching a
  /// short to an int, breaks reading of existing data, because Read skips any field whose type does
  /// not match.
  /// </summary>
  public class BoatOrder : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase{
    private short _Lv;
    private short _MaxItemQty;
    /// <summary>
    /// No code here relates a Min field to its Max. Each is stored, flagged and written on its own,
    /// with no check that Min does not exceed Max.
    /// </summary>
    private int _BoatRewardCoolTimeMinuteMin;
    private int _BoatRewardCoolTimeMinuteMax;
    private int _HelperRewardHeart;
    private int _OwnerFame;
    private int _HelperFame;
    /// <summary>
    /// Nested reference field; unlike the value fields it can be null, which Write treats as
    /// absent.
    /// </summary>
    private RewardItem _HelperRewardTicket;
    private int _InvenCheckPml;
    private int _ValueMin;
    private int _ValueMax;
    private int _FactoryCheckPml;
    /// <summary>
    /// All flags start false. A flag turns true on any assignment, including 0 or, for
    /// HelperRewardTicket, null.
    /// </summary>
    private Isset __isset;

    public BoatOrder()
    {
    }

    public short Lv
    {
      get
      {
        return _Lv;
      }
      set
      {
        __isset.Lv = true;
        this._Lv = value;
      }
    }

    public short MaxItemQty
    {
      get
      {
        return _MaxItemQty;
      }
      set
      {
        __isset.MaxItemQty = true;
        this._MaxItemQty = value;
      }
    }

    public int BoatRewardCoolTimeMinuteMin
    {
      get
      {
        return _BoatRewardCoolTimeMinuteMin;
      }
      set
      {
        __isset.BoatRewardCoolTimeMinuteMin = true;
        this._BoatRewardCoolTimeMinuteMin = value;
      }
    }

    public int BoatRewardCoolTimeMinuteMax
    {
      get
      {
        return _BoatRewardCoolTimeMinuteMax;
      }
      set
      {
        __isset.BoatRewardCoolTimeMinuteMax = true;
        this._BoatRewardCoolTimeMinuteMax = value;
      }
    }

    public int HelperRewardHeart
    {
      get
      {
        return _HelperRewardHeart;
      }
      set
      {
        __isset.HelperRewardHeart = true;
        this._HelperRewardHeart = value;
      }
    }

    public int OwnerFame
    {
      get
      {
        return _OwnerFame;
      }
      set
      {
        __isset.OwnerFame = true;
        this._OwnerFame = value;
      }
    }

    public int HelperFame
    {
      get
      {
        return _HelperFame;
      }
      set
      {
        __isset.HelperFame = true;
        this._HelperFame = value;
      }
    }

    public RewardItem HelperRewardTicket
    {
      get
      {
        return _HelperRewardTicket;
      }
      set
      {
        // Assigning null still sets the flag, but Write also checks for null and omits the field
        // in that case.
        __isset.HelperRewardTicket = true;
        this._HelperRewardTicket = value;
      }
    }

    public int InvenCheckPml
    {
      get
      {
        return _InvenCheckPml;
      }
      set
      {
        __isset.InvenCheckPml = true;
        this._InvenCheckPml = value;
      }
    }

    public int ValueMin
    {
      get
      {
        return _ValueMin;
      }
      set
      {
        __isset.ValueMin = true;
        this._ValueMin = value;
      }
    }

    public int ValueMax
    {
      get
      {
        return _ValueMax;
      }
      set
      {
        __isset.ValueMax = true;
        this._ValueMax = value;
      }
    }

    public int FactoryCheckPml
    {
      get
      {
        return _FactoryCheckPml;
      }
      set
      {
        __isset.FactoryCheckPml = true;
        this._FactoryCheckPml = value;
      }
    }


    /// <summary>
    /// Reads until Stop, dispatching on field.ID and verifying each wire type. Mismatched or
    /// unknown fields are skipped so the next field starts at the right place. IDs 1 and 2 expect
    /// I16, ID 8 a struct, and all others I32.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Balanced by the decrement in finally, so an exception mid-read does not leave the count
      // raised.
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
              if (field.Type == Thrift.Protocol.TType.I16) {
                Lv = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I16) {
                MaxItemQty = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I32) {
                BoatRewardCoolTimeMinuteMin = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I32) {
                BoatRewardCoolTimeMinuteMax = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.I32) {
                HelperRewardHeart = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 6:
              if (field.Type == Thrift.Protocol.TType.I32) {
                OwnerFame = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 7:
              if (field.Type == Thrift.Protocol.TType.I32) {
                HelperFame = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 8:
              // A fresh RewardItem is created for each occurrence of field 8, so a repeated field
              // replaces the earlier object rather than merging into it.
              if (field.Type == Thrift.Protocol.TType.Struct) {
                HelperRewardTicket = new RewardItem();
                // Reading the nested struct's contents is handed to RewardItem.Read on the same
                // protocol; an exception from it propagates out of this Read after the depth
                // decrement runs.
                HelperRewardTicket.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 9:
              if (field.Type == Thrift.Protocol.TType.I32) {
                InvenCheckPml = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 10:
              if (field.Type == Thrift.Protocol.TType.I32) {
                ValueMin = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 11:
              if (field.Type == Thrift.Protocol.TType.I32) {
                ValueMax = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 12:
              if (field.Type == Thrift.Protocol.TType.I32) {
                FactoryCheckPml = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            // Unknown IDs are consumed and dropped, and a later Write does not reproduce them.
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              break;
          }
          // Called for every field, skipped or not, so protocol framing stays in step.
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
    /// Writes the struct header, the marked fields in ascending ID order, then Stop. Example: Lv =
    /// 2, OwnerFame = 10 and HelperRewardTicket set to a RewardItem produce field 1 as I16 2, field
    /// 6 as I32 10, field 8 as a nested struct written by RewardItem.Write, and Stop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("BoatOrder");
        oprot.WriteStructBegin(struc);
        // A single TField is reused; each block resets its Name, Type and ID before
        // WriteFieldBegin.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.Lv) {
          field.Name = "Lv";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(Lv);
          oprot.WriteFieldEnd();
        }
        if (__isset.MaxItemQty) {
          field.Name = "MaxItemQty";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(MaxItemQty);
          oprot.WriteFieldEnd();
        }
        if (__isset.BoatRewardCoolTimeMinuteMin) {
          field.Name = "BoatRewardCoolTimeMinuteMin";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(BoatRewardCoolTimeMinuteMin);
          oprot.WriteFieldEnd();
        }
        if (__isset.BoatRewardCoolTimeMinuteMax) {
          field.Name = "BoatRewardCoolTimeMinuteMax";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(BoatRewardCoolTimeMinuteMax);
          oprot.WriteFieldEnd();
        }
        if (__isset.HelperRewardHeart) {
          field.Name = "HelperRewardHeart";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(HelperRewardHeart);
          oprot.WriteFieldEnd();
        }
        if (__isset.OwnerFame) {
          field.Name = "OwnerFame";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(OwnerFame);
          oprot.WriteFieldEnd();
        }
        if (__isset.HelperFame) {
          field.Name = "HelperFame";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(HelperFame);
          oprot.WriteFieldEnd();
        }
        // Needs both a set flag and a non-null value. Assigning null through the setter marks the
        // field but still leaves field 8 out, so a reader sees it as absent.
        if (HelperRewardTicket != null && __isset.HelperRewardTicket) {
          field.Name = "HelperRewardTicket";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          HelperRewardTicket.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (__isset.InvenCheckPml) {
          field.Name = "InvenCheckPml";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(InvenCheckPml);
          oprot.WriteFieldEnd();
        }
        if (__isset.ValueMin) {
          field.Name = "ValueMin";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 10;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ValueMin);
          oprot.WriteFieldEnd();
        }
        if (__isset.ValueMax) {
          field.Name = "ValueMax";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 11;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ValueMax);
          oprot.WriteFieldEnd();
        }
        if (__isset.FactoryCheckPml) {
          field.Name = "FactoryCheckPml";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 12;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(FactoryCheckPml);
          oprot.WriteFieldEnd();
        }
        // The Stop marker ends the loop in a reader's Read; without it the reader would run on
        // into whatever follows.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// One flag per property; a new property needs a flag here plus matching blocks in Read and
    /// Write under one unused ID.
    /// </summary>
    private struct Isset {
      public bool Lv;
      public bool MaxItemQty;
      public bool BoatRewardCoolTimeMinuteMin;
      public bool BoatRewardCoolTimeMinuteMax;
      public bool HelperRewardHeart;
      public bool OwnerFame;
      public bool HelperFame;
      public bool HelperRewardTicket;
      public bool InvenCheckPml;
      public bool ValueMin;
      public bool ValueMax;
      public bool FactoryCheckPml;
    }
  }
}
