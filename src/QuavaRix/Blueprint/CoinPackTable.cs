/*
 * Maps int ids to CoinPack records and reads or writes the whole map as one Thrift struct. The
 * Records setter raises a private flag that Write requires. Read assigns through that setter, so a
 * table filled by Read can be written straight back, provided it has entries.
 */
namespace QuavaRix.Blueprint
{
  using System;
  using System.Collections.Generic;
  public class CoinPackTable : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    private Dictionary<int, CoinPack> _Records;

    public Dictionary<int, CoinPack> Records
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

    public CoinPack this[int key]
    {
      get
      {
        // A missing id yields null; Records has to be assigned first because the lookup goes
        // straight to the dictionary.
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
                Records = new Dictionary<int, CoinPack>();
                Thrift.Protocol.TMap _map15 = iprot.ReadMapBegin();
                // Loops exactly the count announced in the map header; each pass reads an int key
                // and then lets a new CoinPack read its own struct.
                for( int _i16 = 0; _i16 < _map15.Count; ++_i16)
                {
                  int _key17;
                  CoinPack _val18;
                  _key17 = iprot.ReadI32();
                  _val18 = new CoinPack();
                  _val18.Read(iprot);
                  // Dictionary.Add throws on a repeated key, so a stream with duplicate ids fails
                  // the read.
                  Records.Add(_key17, _val18);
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
        // Runs on success and on exceptions alike, restoring the depth counter raised at the start
        // of Read.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("CoinPackTable");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // An empty or unset map produces no field, so a round trip of an empty table ends with
        // Records null.
        if (Records != null && __isset.Records && Records.Count != 0) {
          field.Name = "Records";
          field.Type = Thrift.Protocol.TType.Map;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteMapBegin(new Thrift.Protocol.TMap(Thrift.Protocol.TType.I32, Thrift.Protocol.TType.Struct, Records.Count));
          foreach (int _iter19 in Records.Keys)
          {
            oprot.WriteI32(_iter19);
            Records[_iter19].Write(oprot);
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
