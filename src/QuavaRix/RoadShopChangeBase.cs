/*
 * Wraps one road-shop change as a Thrift struct with five optional nested structs at field IDs 1
 * to 5: item add, item remove, item selling state, capacity and notice. Each property setter
 * records a flag in the private Isset struct. Read rebuilds whichever nested structs the stream
 * carries by calling their own Read. Write emits, in ID order, each nested struct that is both
 * flagged and non-null by calling its Write. Nothing here limits an instance to one set member, so
 * several may be read or written together.
 */
namespace QuavaRix {
  public class RoadShopChangeBase : Thrift.Protocol.TBase
  {
    private RoadShopChangeItemAdd _RoadShopChangeItemAdd;
    private RoadShopChangeItemRemove _RoadShopChangeItemRemove;
    private RoadShopChangeItemSellingState _RoadShopChangeItemSellingState;
    private RoadShopChangeCapacity _RoadShopChangeCapacity;
    private RoadShopChangeNotice _RoadShopChangeNotice;
    /// <summary>
    /// Presence flags, one per property; they start false and turn true on any setter call,
    /// including one that assigns null, and nothing in this class clears them.
    /// </summary>
    private Isset __isset;

    public RoadShopChangeBase() {
    }

    public RoadShopChangeItemAdd RoadShopChangeItemAdd
    {
      get
      {
        return _RoadShopChangeItemAdd;
      }
      set
      {
        // Assigning null still sets the flag; Write leaves the field out anyway because it also
        // checks for null.
        __isset.RoadShopChangeItemAdd = true;
        this._RoadShopChangeItemAdd = value;
      }
    }

    public RoadShopChangeItemRemove RoadShopChangeItemRemove
    {
      get
      {
        return _RoadShopChangeItemRemove;
      }
      set
      {
        __isset.RoadShopChangeItemRemove = true;
        this._RoadShopChangeItemRemove = value;
      }
    }

    public RoadShopChangeItemSellingState RoadShopChangeItemSellingState
    {
      get
      {
        return _RoadShopChangeItemSellingState;
      }
      set
      {
        __isset.RoadShopChangeItemSellingState = true;
        this._RoadShopChangeItemSellingState = value;
      }
    }

    public RoadShopChangeCapacity RoadShopChangeCapacity
    {
      get
      {
        return _RoadShopChangeCapacity;
      }
      set
      {
        __isset.RoadShopChangeCapacity = true;
        this._RoadShopChangeCapacity = value;
      }
    }

    public RoadShopChangeNotice RoadShopChangeNotice
    {
      get
      {
        return _RoadShopChangeNotice;
      }
      set
      {
        __isset.RoadShopChangeNotice = true;
        this._RoadShopChangeNotice = value;
      }
    }

    /// <summary>
    /// Reads the struct in place without clearing it first, so on a reused instance any member the
    /// stream omits keeps its earlier value and flag.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // Loops field by field until the stop marker; each pass pairs ReadFieldBegin with
          // ReadFieldEnd to keep the protocol positioned.
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A known ID arriving with a non-struct type is skipped rather than rejected, so
              // that member stays as it was.
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // A fresh instance is assigned through the setter, which flags the member, before
                // its own Read consumes the nested struct body.
                RoadShopChangeItemAdd = new RoadShopChangeItemAdd();
                RoadShopChangeItemAdd.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                RoadShopChangeItemRemove = new RoadShopChangeItemRemove();
                RoadShopChangeItemRemove.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                RoadShopChangeItemSellingState = new RoadShopChangeItemSellingState();
                RoadShopChangeItemSellingState.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                RoadShopChangeCapacity = new RoadShopChangeCapacity();
                RoadShopChangeCapacity.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                RoadShopChangeNotice = new RoadShopChangeNotice();
                RoadShopChangeNotice.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped by type, so streams carrying extra fields still parse.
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
        var struc = new Thrift.Protocol.TStruct("RoadShopChangeBase");
        oprot.WriteStructBegin(struc);
        // One TField is reused for every member; name, type and ID are overwritten before each
        // WriteFieldBegin.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Both the flag and a non-null value are needed, so a member never set, or set to null, is
        // omitted entirely. For example, with only RoadShopChangeCapacity set, the output is field
        // 4 followed by the stop marker.
        if (RoadShopChangeItemAdd != null && __isset.RoadShopChangeItemAdd) {
          field.Name = "RoadShopChangeItemAdd";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          RoadShopChangeItemAdd.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (RoadShopChangeItemRemove != null && __isset.RoadShopChangeItemRemove) {
          field.Name = "RoadShopChangeItemRemove";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          RoadShopChangeItemRemove.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (RoadShopChangeItemSellingState != null && __isset.RoadShopChangeItemSellingState) {
          field.Name = "RoadShopChangeItemSellingState";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          RoadShopChangeItemSellingState.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (RoadShopChangeCapacity != null && __isset.RoadShopChangeCapacity) {
          field.Name = "RoadShopChangeCapacity";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          RoadShopChangeCapacity.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (RoadShopChangeNotice != null && __isset.RoadShopChangeNotice) {
          field.Name = "RoadShopChangeNotice";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          RoadShopChangeNotice.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // The stop marker ends the struct, and readers of this type rely on it to leave their
        // field loop.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    private struct Isset {
      public bool RoadShopChangeItemAdd;
      public bool RoadShopChangeItemRemove;
      public bool RoadShopChangeItemSellingState;
      public bool RoadShopChangeCapacity;
      public bool RoadShopChangeNotice;
    }
  }
}
