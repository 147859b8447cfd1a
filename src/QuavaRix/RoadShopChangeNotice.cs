/*
 * Carries a road-shop notice text as a Thrift struct with one optional string field at ID 1. The
 * setter flags it, and Read accepts it only with the String wire type. Write emits it when it is
 * flagged and non-empty.
 */
namespace QuavaRix {
  public class RoadShopChangeNotice : Thrift.Protocol.TBase
  {
    private string _Notice;
    private Isset __isset;

    public RoadShopChangeNotice() {
    }

    public string Notice
    {
      get
      {
        return _Notice;
      }
      set
      {
        // The flag is set even for null or empty text, but Write still leaves those out.
        __isset.Notice = true;
        this._Notice = value;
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
              if (field.Type == Thrift.Protocol.TType.String) {
                // A mismatched wire type for ID 1 is skipped, leaving any earlier Notice in place.
                Notice = iprot.ReadString();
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
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeNotice");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Null or empty text is dropped even when flagged, so an empty notice reads back on the
        // other side as null and unset.
        if (!string.IsNullOrEmpty(Notice) && (__isset.Notice)) {
          field.Name = "Notice";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Notice);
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
      public bool Notice;
    }
  }
}
