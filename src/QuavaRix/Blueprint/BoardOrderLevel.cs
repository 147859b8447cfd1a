/*
 * Holds nine numeric settings and moves them to and from a Thrift protocol. Each property setter
 * records in the private Isset struct that its value was assigned. Write emits only the fields so
 * marked, in ID order 1 to 9. Read fills the properties through those same setters, so every field
 * present in the input becomes marked and is written again on a later Write. Fields absent from
 * the input keep their default of 0 and stay unmarked.
 */
using System;

namespace QuavaRix.Blueprint
{
  /// <summary>
  /// Implements the Thrift struct contract: each property maps to a fixed field ID and wire type,
  /// and Read and Write must agree on both for data to round-trip.
  /// </summary>
  public class BoardOrderLevel : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase{
    private short _Lv;
    private short _MaxItemQty;
    private short _SpMaxItemQty;
    private int _ValueMin;
    private int _ValueMax;
    private int _SpValueMin;
    private int _SpValueMax;
    private int _InvenCheckPml;
    private int _SpInvenCheckPml;
    /// <summary>
    /// Presence flags, one per property; a default struct starts with all of them false, so a new
    /// instance writes no fields until something is assigned.
    /// </summary>
    private Isset __isset;

    public BoardOrderLevel()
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
        // Marks the field present even when the value is 0, so assigning 0 makes Write emit it,
        // unlike leaving it unset.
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

    public short SpMaxItemQty
    {
      get
      {
        return _SpMaxItemQty;
      }
      set
      {
        __isset.SpMaxItemQty = true;
        this._SpMaxItemQty = value;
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

    public int SpValueMin
    {
      get
      {
        return _SpValueMin;
      }
      set
      {
        __isset.SpValueMin = true;
        this._SpValueMin = value;
      }
    }

    public int SpValueMax
    {
      get
      {
        return _SpValueMax;
      }
      set
      {
        __isset.SpValueMax = true;
        this._SpValueMax = value;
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

    public int SpInvenCheckPml
    {
      get
      {
        return _SpInvenCheckPml;
      }
      set
      {
        __isset.SpInvenCheckPml = true;
        this._SpInvenCheckPml = value;
      }
    }


    /// <summary>
    /// Reads fields until the Stop marker, dispatching on field ID and checking the wire type
    /// before reading. A known ID with the wrong type, or an unknown ID, is skipped with
    /// TProtocolUtil.Skip so the stream stays aligned for the next field. Fields may arrive in any
    /// order, and a repeated ID overwrites the earlier value.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Paired with the decrement in finally, so the protocol's depth count is restored even when
      // reading throws.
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
              // Example: field ID 1 sent as I32 instead of I16 fails this check and is skipped,
              // leaving Lv at 0 with its flag unset.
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
              if (field.Type == Thrift.Protocol.TType.I16) {
                SpMaxItemQty = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I32) {
                ValueMin = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.I32) {
                ValueMax = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 6:
              if (field.Type == Thrift.Protocol.TType.I32) {
                SpValueMin = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 7:
              if (field.Type == Thrift.Protocol.TType.I32) {
                SpValueMax = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 8:
              if (field.Type == Thrift.Protocol.TType.I32) {
                InvenCheckPml = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 9:
              if (field.Type == Thrift.Protocol.TType.I32) {
                SpInvenCheckPml = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            // IDs outside 1 to 9 are consumed and dropped, so they are lost if this object is
            // written back.
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              break;
          }
          // ReadFieldEnd runs for every field, including skipped ones, to keep the protocol's
          // framing balanced.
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
    /// Writes a struct header, then each marked field in ascending ID order, then the Stop marker
    /// the reader loops on. Example: with only Lv = 3 and ValueMax = 500 assigned, the output holds
    /// field 1 as I16 3, field 5 as I32 500, and Stop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("BoardOrderLevel");
        oprot.WriteStructBegin(struc);
        // One TField instance is reused for every field; its Name, Type and ID are all overwritten
        // before each WriteFieldBegin.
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
        if (__isset.SpMaxItemQty) {
          field.Name = "SpMaxItemQty";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(SpMaxItemQty);
          oprot.WriteFieldEnd();
        }
        if (__isset.ValueMin) {
          field.Name = "ValueMin";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ValueMin);
          oprot.WriteFieldEnd();
        }
        if (__isset.ValueMax) {
          field.Name = "ValueMax";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ValueMax);
          oprot.WriteFieldEnd();
        }
        if (__isset.SpValueMin) {
          field.Name = "SpValueMin";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(SpValueMin);
          oprot.WriteFieldEnd();
        }
        if (__isset.SpValueMax) {
          field.Name = "SpValueMax";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(SpValueMax);
          oprot.WriteFieldEnd();
        }
        if (__isset.InvenCheckPml) {
          field.Name = "InvenCheckPml";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(InvenCheckPml);
          oprot.WriteFieldEnd();
        }
        if (__isset.SpInvenCheckPml) {
          field.Name = "SpInvenCheckPml";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(SpInvenCheckPml);
          oprot.WriteFieldEnd();
        }
        // Without the Stop marker a reader's loop would not know where this struct ends.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Mirrors the properties one to one; adding a property needs a flag here, a case in Read and a
    /// block in Write, all using the same ID and type.
    /// </summary>
    private struct Isset {
      public bool Lv;
      public bool MaxItemQty;
      public bool SpMaxItemQty;
      public bool ValueMin;
      public bool ValueMax;
      public bool SpValueMin;
      public bool SpValueMax;
      public bool InvenCheckPml;
      public bool SpInvenCheckPml;
    }
  }
}
