/*
 * Wraps a newly added road-shop item as a Thrift struct whose only field, ID 1, is a nested
 * RoadShopItem. Read builds that item and lets it read its own body. Write hands the protocol to
 * the item's Write.
 */
namespace QuavaRix {
  public class RoadShopChangeItemAdd : Thrift.Protocol.TBase
  {
    private RoadShopItem _NewItem;
    private Isset __isset;

    public RoadShopChangeItemAdd() {
    }

    public RoadShopItem NewItem
    {
      get
      {
        return _NewItem;
      }
      set
      {
        // Assigning null still flags the field; the null check in Write then keeps it out of the
        // output.
        __isset.NewItem = true;
        this._NewItem = value;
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
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // A new RoadShopItem replaces any earlier one, so on a reused instance old and new
                // item fields are never merged.
                NewItem = new RoadShopItem();
                NewItem.Read(iprot);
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
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeItemAdd");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Omitted when unset or null; the reader then leaves NewItem null, so consumers must check
        // it before use.
        if (NewItem != null && __isset.NewItem) {
          field.Name = "NewItem";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          NewItem.Write(oprot);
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

    private struct Isset {
      public bool NewItem;
    }
  }
}
