/*
 * Notifies a batch of road-shop changes as a Thrift struct whose one field, ID 1, is a list of
 * RoadShopChangeBase structs. Read rebuilds the list from the header count and lets each element
 * read itself. Write writes a list header with the element count, then each element's body. A null
 * or empty list is not written, so it comes back as null rather than empty.
 */
namespace QuavaRix {
  public class RoadShopChangeNoti : NotiBase, Thrift.Protocol.TBase
  {
    private System.Collections.Generic.List<RoadShopChangeBase> _RoadShopChangeList;
    private Isset __isset;

    public RoadShopChangeNoti() {
    }

    public System.Collections.Generic.List<RoadShopChangeBase> RoadShopChangeList
    {
      get
      {
        return _RoadShopChangeList;
      }
      set
      {
        // Assigning a list, even an empty one, flags it; only the reference is stored, so later
        // changes to that list show up in the next Write.
        __isset.RoadShopChangeList = true;
        this._RoadShopChangeList = value;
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
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // Each read of field 1 creates a new list that replaces any earlier one, so
                  // elements never pile up across reads.
                  RoadShopChangeList = new System.Collections.Generic.List<RoadShopChangeBase>();
                  Thrift.Protocol.TList _list17 = iprot.ReadListBegin();
                  // The loop runs exactly the header count: a count of 3 reads three element
                  // structs in sequence, and a count of 0 leaves an empty but flagged list.
                  for( int _i18 = 0; _i18 < _list17.Count; ++_i18)
                  {
                    RoadShopChangeBase _elem19 = new RoadShopChangeBase();
                    _elem19.Read(iprot);
                    RoadShopChangeList.Add(_elem19);
                  }
                  iprot.ReadListEnd();
                }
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
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeNoti");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (RoadShopChangeList != null && (__isset.RoadShopChangeList)) {
          // A count of 0 skips the field entirely. For three changes, the output is field 1, then
          // a list header of type Struct and size 3, then three struct bodies.
          if (RoadShopChangeList.Count > 0) {
            field.Name = "RoadShopChangeList";
            field.Type = Thrift.Protocol.TType.List;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            {
              oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, RoadShopChangeList.Count));
              foreach (RoadShopChangeBase _iter20 in RoadShopChangeList)
              {
                _iter20.Write(oprot);
              }
              oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
          }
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
      public bool RoadShopChangeList;
    }
  }
}
