/*
 * Maps int keys to DwellerMission records and moves the map to and from a Thrift protocol. Read
 * keeps field 1 only when it is a map and skips all other fields. Write produces the matching
 * field when the setter has flagged Records and it holds entries, then ends with the stop marker.
 */
namespace QuavaRix.Blueprint
{
  using System;
  using System.Collections.Generic;
  public class DwellerMissionTable : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    private Dictionary<int, DwellerMission> _Records;

    public Dictionary<int, DwellerMission> Records
    {
      get
      {
        return _Records;
      }
      set
      {
        // Read also sets Records through here, so decoded tables are flagged for Write.
        __isset.Records = true;
        this._Records = value;
      }
    }

    public DwellerMission this[int key]
    {
      get
      {
        // Null means the key is absent; Records has to be assigned before this is used.
        return Records.TryGetValue(key, out var ret) ? ret : null;
      }
    }

    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.Map) {
                // A new dictionary is made for each map field, so any earlier entries on this
                // instance are discarded.
                Records = new Dictionary<int, DwellerMission>();
                Thrift.Protocol.TMap _map40 = iprot.ReadMapBegin();
                for( int _i41 = 0; _i41 < _map40.Count; ++_i41)
                {
                  int _key42;
                  DwellerMission _val43;
                  _key42 = iprot.ReadI32();
                  _val43 = new DwellerMission();
                  _val43.Read(iprot);
                  Records.Add(_key42, _val43);
                }
                iprot.ReadMapEnd();
              } else { 
                // A wrong-typed field 1 is skipped, leaving Records unchanged.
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerMissionTable");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // An empty map writes no field, so after a round trip Records comes back null instead of
        // empty.
        if (Records != null && __isset.Records && Records.Count != 0) {
          field.Name = "Records";
          field.Type = Thrift.Protocol.TType.Map;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          // The header's key type I32 and value type Struct match what Read expects; Records.Count
          // sets the reader's loop bound.
          oprot.WriteMapBegin(new Thrift.Protocol.TMap(Thrift.Protocol.TType.I32, Thrift.Protocol.TType.Struct, Records.Count));
          foreach (int _iter44 in Records.Keys)
          {
            oprot.WriteI32(_iter44);
            Records[_iter44].Write(oprot);
          }
          oprot.WriteMapEnd();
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
        public bool Records;
    }
  }
}
