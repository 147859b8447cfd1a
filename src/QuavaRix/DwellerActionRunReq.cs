/*
 * Asks to run the action of one dweller group, named by an integer reference sent as Thrift field
 * 1 of type i32. The setter flags the field and Write sends it only when flagged. Read skips every
 * other field.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionRunReq : ReqBase, Thrift.Protocol.TBase
  {
    private int _DwellerGroupRef;

    public int DwellerGroupRef
    {
      get
      {
        return _DwellerGroupRef;
      }
      set
      {
        // Once set, even 0 counts as assigned and is sent. An untouched request sends an empty
        // struct, and the reader then keeps 0 with the flag false.
        __isset.DwellerGroupRef = true;
        this._DwellerGroupRef = value;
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
              if (field.Type == Thrift.Protocol.TType.I32) {
                DwellerGroupRef = iprot.ReadI32();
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
        // Restores the protocol's depth counter even when reading throws.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionRunReq");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Guarded by the flag alone, with no range check on the reference.
        if (__isset.DwellerGroupRef) {
          field.Name = "DwellerGroupRef";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DwellerGroupRef);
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
      public bool DwellerGroupRef;
    }
  }
}
