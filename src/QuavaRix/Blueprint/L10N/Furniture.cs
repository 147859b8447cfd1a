/*
 * Converts an ID and an ExtName between this object and a Thrift struct named Furniture, using
 * field IDs 1 and 2. Property setters flag each assignment in __isset. Write emits only flagged
 * fields and skips an empty ExtName. Read assigns through the setters, so the fields it parses are
 * flagged too.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class Furniture : TBase {
    private int _ID;
    private string _ExtName;
    private Isset __isset;
    
    [ProtoPrimaryKey]
    public int ID {
      get {
        return _ID;
      }
      set {
        // Assigning ID, even the value 0, flags it so that Write includes it.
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

    public void Read(TProtocol ip) {
      ip.IncrementRecursionDepth();
      try {
        TField field;
        ip.ReadStructBegin();
        while (true) {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID) {
            case 1:
              // The wire type is checked before reading. ID 1 arriving as a string is skipped, and
              // ID is left unchanged.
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
            default: 
              TProtocolUtil.Skip(ip, field.Type);
              break;
          }
          // Balances ReadFieldBegin for every non-stop field, including the skipped ones.
          ip.ReadFieldEnd();
        }
        ip.ReadStructEnd();
      } finally {
        // Placed in finally so the depth counter is restored when a read throws.
        ip.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try {
        TStruct struc = new TStruct("Furniture");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (__isset.ID) {
          field.Name = "ID";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ID);
          oprot.WriteFieldEnd();
        }
        // Null and "" are treated alike here: with either value, ExtName is not written, whatever
        // its flag says.
        if (!string.IsNullOrEmpty(ExtName) && __isset.ExtName) {
          field.Name = "ExtName";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ExtName);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      } finally {
        oprot.DecrementRecursionDepth();
      }
    }

    private struct Isset {
      public bool ID;
      public bool ExtName;
    }
  }
}
