/*
 * Describes removing a road-shop item by slot as a Thrift struct with one optional 16-bit SlotNo
 * at ID 1. The property setter sets its presence flag, and Write reads that flag.
 */
namespace QuavaRix {
  public class RoadShopChangeItemRemove : Thrift.Protocol.TBase
  {
    private short _SlotNo;
    private Isset __isset;

    public RoadShopChangeItemRemove() {
    }

    public short SlotNo
    {
      get
      {
        return _SlotNo;
      }
      set
      {
        // The flag tells slot 0 set explicitly apart from a slot never assigned; both hold 0 in
        // the field.
        __isset.SlotNo = true;
        this._SlotNo = value;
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
              // SlotNo is taken only when the wire type is I16, covering -32768 to 32767; a
              // mismatched type is skipped and leaves SlotNo untouched.
              if (field.Type == Thrift.Protocol.TType.I16) {
                SlotNo = iprot.ReadI16();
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
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeItemRemove");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Without the flag there is no field 1 in the output, so the receiving side reads back an
        // unset slot, not 0.
        if ((__isset.SlotNo)) {
          field.Name = "SlotNo";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(SlotNo);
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
      public bool SlotNo;
    }
  }
}
