/*
 * Requests a dweller action capacity increase with a message that holds no fields of its own. Read
 * consumes and discards whatever fields arrive until Stop. Write emits only the struct begin, the
 * stop marker and the struct end.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionCapacityIncreaseReq : ReqBase, Thrift.Protocol.TBase
  {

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
            // Every field ID lands here, so unknown fields are skipped rather than failing the
            // read.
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionCapacityIncreaseReq");
        oprot.WriteStructBegin(struc);
        // The stop marker is still needed so that the reader's field loop ends.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }
}
