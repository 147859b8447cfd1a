/*
 * Carries a capacity value as a Thrift struct with a single optional 16-bit field at ID 1. The
 * setter turns on a presence flag, and Write checks that flag before emitting the field.
 */
namespace QuavaRix {
  public class RoadShopChangeCapacity : Thrift.Protocol.TBase
  {
    private short _Capacity;
    private Isset __isset;

    public RoadShopChangeCapacity() {
    }

    public short Capacity
    {
      get
      {
        return _Capacity;
      }
      set
      {
        // Because Capacity is a value type, the flag is the only way to tell an explicit 0 from
        // never set; Capacity = 0 marks it set, and Write emits field 1 with value 0.
        __isset.Capacity = true;
        this._Capacity = value;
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
              // Only an I16 value is accepted for ID 1; any other type is skipped, and Capacity
              // keeps its prior value, which defaults to 0.
              if (field.Type == Thrift.Protocol.TType.I16) {
                Capacity = iprot.ReadI16();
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
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeCapacity");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // When unset, the field is absent from the output, so a reader sees Capacity as unset
        // rather than as 0.
        if ((__isset.Capacity)) {
          field.Name = "Capacity";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(Capacity);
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
      public bool Capacity;
    }
  }
}
