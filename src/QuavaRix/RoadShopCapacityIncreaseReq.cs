/*
 * Carries a request with no payload fields of its own. Read consumes one struct from the protocol
 * and skips every field it finds. Write emits an empty struct holding only the stop marker. Both
 * raise the protocol's recursion depth on entry and lower it in a finally block, so the count
 * stays balanced even when reading or writing throws.
 */
namespace QuavaRix {
  public class RoadShopCapacityIncreaseReq : ReqBase, Thrift.Protocol.TBase
  {

    public RoadShopCapacityIncreaseReq() {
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
        var struc = new Thrift.Protocol.TStruct("RoadShopCapacityIncreaseReq");
        oprot.WriteStructBegin(struc);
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
