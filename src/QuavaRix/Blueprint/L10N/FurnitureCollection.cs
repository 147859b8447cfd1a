/*
 * Holds an ID and an ExtName and reads or writes them as a Thrift struct named
 * FurnitureCollection, using field IDs 1 and 2. The __isset flags, raised by the setters, decide
 * what Write emits. Read assigns through those setters until it reaches the stop marker, skipping
 * any field it does not recognise.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class FurnitureCollection : TBase {
    private int _ID;
    private string _ExtName;
    /// <summary>
    /// All flags start false, so a fresh instance writes an empty struct.
    /// </summary>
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

    public void Read(TProtocol ip) {
      ip.IncrementRecursionDepth();
      try {
        TField field;
        ip.ReadStructBegin();
        while (true) {
          field = ip.ReadFieldBegin();
          // Fields may arrive in any order, and the loop runs until the stop marker.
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
            // IDs other than 1 and 2 are skipped according to their wire type rather than
            // rejected.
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
        TStruct struc = new TStruct("FurnitureCollection");
        oprot.WriteStructBegin(struc);
        // A single TField is reused, with all three of its properties reset for each field.
        TField field = new TField();
        if (__isset.ID) {
          field.Name = "ID";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ID);
          oprot.WriteFieldEnd();
        }
        // ExtName = "" raises the flag but fails the emptiness test, so nothing is written for
        // field 2.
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
