/*
 * Holds three values, an ID, a short level and a price, and serializes them as a Thrift struct
 * with field IDs 1 to 3. Setters mark presence in Isset, Write emits only the marked fields
 * followed by Stop, and Read assigns through the setters, so fields present in the input are
 * written again.
 */
using System;

namespace QuavaRix.Blueprint
{
  public class Boat : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase{
    private int _ID;
    private short _Lv;
    private int _PriceCoin;
    /// <summary>
    /// All flags start false, so a freshly constructed Boat writes only the Stop marker.
    /// </summary>
    private Isset __isset;

    public Boat()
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

    public int PriceCoin
    {
      get
      {
        return _PriceCoin;
      }
      set
      {
        __isset.PriceCoin = true;
        this._PriceCoin = value;
      }
    }


    /// <summary>
    /// Loops until Stop. IDs 1 and 3 must be I32 and ID 2 must be I16; anything else, including
    /// unknown IDs, is skipped, leaving the matching property at 0 and unmarked.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Decremented in finally, so the depth count stays balanced if reading throws.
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
              if (field.Type == Thrift.Protocol.TType.I16) {
                Lv = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I32) {
                PriceCoin = iprot.ReadI32();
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
    /// Example: ID = 7 and PriceCoin = 0 assigned, with Lv never set, produces field 1 as I32 7,
    /// field 3 as I32 0, then Stop. The explicit 0 is still written because its flag is set.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Boat");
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
        if (__isset.Lv) {
          field.Name = "Lv";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(Lv);
          oprot.WriteFieldEnd();
        }
        if (__isset.PriceCoin) {
          field.Name = "PriceCoin";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(PriceCoin);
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
    /// Each flag must match a property and the ID used for it in both Read and Write.
    /// </summary>
    private struct Isset {
      public bool ID;
      public bool Lv;
      public bool PriceCoin;
    }
  }
}
