/*
 * Keeps Constant records keyed by the ConstantType enum and serializes them as a Thrift map whose
 * keys travel as 32-bit ints. Read casts each int key back to ConstantType and Write casts it
 * forward. A private flag set by the Records setter, together with the entry count, decides
 * whether Write emits the map.
 */
namespace QuavaRix.Blueprint
{
  using System;
  using System.Collections.Generic;
  public class ConstantTable : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    private Dictionary<ConstantType, Constant> _Records;

    public Dictionary<ConstantType, Constant> Records
    {
      get
      {
        return _Records;
      }
      set
      {
        __isset.Records = true;
        this._Records = value;
      }
    }

    public Constant this[ConstantType key]
    {
      get
      {
        // Returns null when the enum key has no entry; Records must be assigned before lookups.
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
                Records = new Dictionary<ConstantType, Constant>();
                Thrift.Protocol.TMap _map20 = iprot.ReadMapBegin();
                for( int _i21 = 0; _i21 < _map20.Count; ++_i21)
                {
                  ConstantType _key22;
                  Constant _val23;
                  // The cast does not check the value, so an int with no named ConstantType member
                  // still becomes a key.
                  _key22 = (ConstantType)iprot.ReadI32();
                  _val23 = new Constant();
                  _val23.Read(iprot);
                  // A repeated key in the stream makes Add throw and stops the read.
                  Records.Add(_key22, _val23);
                }
                iprot.ReadMapEnd();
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("ConstantTable");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // An empty table writes no field; for example, zero constants produce only the stop
        // marker, and Read then leaves Records null.
        if (Records != null && __isset.Records && Records.Count != 0) {
          field.Name = "Records";
          field.Type = Thrift.Protocol.TType.Map;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          // The wire key type is I32 even though the dictionary key is an enum, matching the int
          // read in Read.
          oprot.WriteMapBegin(new Thrift.Protocol.TMap(Thrift.Protocol.TType.I32, Thrift.Protocol.TType.Struct, Records.Count));
          foreach (ConstantType _iter24 in Records.Keys)
          {
            oprot.WriteI32((int)_iter24);
            Records[_iter24].Write(oprot);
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
