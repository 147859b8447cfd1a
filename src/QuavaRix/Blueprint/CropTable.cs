/*
 * Holds Crop records by int key and reads or writes them as a single Thrift struct. Read turns the
 * map in field 1 into a new dictionary and skips anything else. Write sends that map only after
 * the setter has flagged Records, and only when it holds at least one entry.
 */
namespace QuavaRix.Blueprint
{
  using System;
  using System.Collections.Generic;
  public class CropTable : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    private Dictionary<int, Crop> _Records;

    public Dictionary<int, Crop> Records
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

    public Crop this[int key]
    {
      get
      {
        // Null stands for an unknown key here; the call expects Records to be non-null.
        return Records.TryGetValue(key, out var ret) ? ret : null;
      }
    }

    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // The matching decrement sits in finally, so the count drops back even when decoding throws.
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
                Records = new Dictionary<int, Crop>();
                Thrift.Protocol.TMap _map25 = iprot.ReadMapBegin();
                for( int _i26 = 0; _i26 < _map25.Count; ++_i26)
                {
                  int _key27;
                  Crop _val28;
                  _key27 = iprot.ReadI32();
                  // Each value is a fresh Crop that consumes its own struct from the stream before
                  // the next key is read.
                  _val28 = new Crop();
                  _val28.Read(iprot);
                  Records.Add(_key27, _val28);
                }
                iprot.ReadMapEnd();
              } else { 
                // A field 1 of the wrong type is skipped and Records keeps its old value.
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("CropTable");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Skipping empty maps means a round trip turns an empty dictionary into a null Records.
        if (Records != null && __isset.Records && Records.Count != 0) {
          field.Name = "Records";
          field.Type = Thrift.Protocol.TType.Map;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteMapBegin(new Thrift.Protocol.TMap(Thrift.Protocol.TType.I32, Thrift.Protocol.TType.Struct, Records.Count));
          foreach (int _iter29 in Records.Keys)
          {
            oprot.WriteI32(_iter29);
            Records[_iter29].Write(oprot);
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
    /// <summary>
    /// A default flag is false, so a new table writes nothing until Records is set.
    /// </summary>
    private struct Isset {
        public bool Records;
    }
  }
}
