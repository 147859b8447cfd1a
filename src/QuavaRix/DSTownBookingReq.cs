/*
 * Asks for a town booking by a 64-bit town identifier, sent as Thrift field 1 of type i64. The
 * TownId setter flags the field as assigned, and Write emits it only when that flag is set. Read
 * ignores every other field ID.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DSTownBookingReq : ReqBase, Thrift.Protocol.TBase
  {
    private long _TownId;

    public long TownId
    {
      get
      {
        return _TownId;
      }
      set
      {
        // Setting TownId to 0 still marks it, so an explicit zero is sent, while an untouched
        // instance sends an empty struct.
        __isset.TownId = true;
        this._TownId = value;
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
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A field 1 that arrives as any other type, such as i32, is skipped rather than
              // converted, and TownId stays unset.
              if (field.Type == Thrift.Protocol.TType.I64) {
                TownId = iprot.ReadI64();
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DSTownBookingReq");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.TownId) {
          field.Name = "TownId";
          field.Type = Thrift.Protocol.TType.I64;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(TownId);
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

    private Isset __isset;
    private struct Isset {
      public bool TownId;
    }
  }
}
