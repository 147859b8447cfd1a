/*
 * Carries an ID with two optional texts, ExtName and Desc, and maps them to Thrift field IDs 1 to
 * 3. Setters flag each assignment, Read fills the properties through those setters, and Write
 * sends only flagged values while also dropping empty strings. Read and Write each raise the
 * protocol's recursion depth on entry and lower it again in a finally block.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class Facility : TBase {
    private int _ID;
    private string _ExtName;
    private string _Desc;
    private Isset __isset;

    [ProtoPrimaryKey]
    public int ID {
      get {
        return _ID;
      }
      set {
        __isset.ID = true;
        this._ID = value;
      }
    }
    public string ExtName {
      get {
        return _ExtName;
      }
      set {
        __isset.ExtName = true;
        this._ExtName = value;
      }
    }
    public string Desc {
      get {
        return _Desc;
      }
      set {
        __isset.Desc = true;
        this._Desc = value;
      }
    }

    public void Read(TProtocol ip) {
      ip.IncrementRecursionDepth();
      try {
        TField field;
        ip.ReadStructBegin();
        while (true) {
          field = ip.ReadFieldBegin();
          // A Stop-typed field marks the end of the struct. It carries no data, so no ReadFieldEnd
          // follows it.
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID) {
            case 1:
              if (field.Type == TType.I32) {
                ID = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String) {
                ExtName = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String) {
                Desc = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Field IDs other than 1 to 3 are skipped according to their type, so the struct still
            // parses when the sender includes more fields.
            default: 
              TProtocolUtil.Skip(ip, field.Type);
              break;
          }
          ip.ReadFieldEnd();
        }
        ip.ReadStructEnd();
      } finally {
        ip.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try {
        TStruct struc = new TStruct("Facility");
        oprot.WriteStructBegin(struc);
        // The same TField instance is overwritten for each field written below.
        TField field = new TField();
        if (__isset.ID) {
          field.Name = "ID";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ID);
          oprot.WriteFieldEnd();
        }
        // ExtName set to null or "" has its flag raised but is not written. After a round trip,
        // the reader's ExtName is null and unflagged.
        if (!string.IsNullOrEmpty(ExtName) && __isset.ExtName) {
          field.Name = "ExtName";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ExtName);
          oprot.WriteFieldEnd();
        }
        if (!string.IsNullOrEmpty(Desc) && __isset.Desc) {
          field.Name = "Desc";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Desc);
          oprot.WriteFieldEnd();
        }
        // Written whether or not any field was, so an object with no flags set still produces a
        // complete, empty struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      } finally {
        oprot.DecrementRecursionDepth();
      }
    }

    private struct Isset {
      public bool ID;
      public bool ExtName;
      public bool Desc;
    }
  }
}
