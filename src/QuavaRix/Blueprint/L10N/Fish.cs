/*
 * Serializes an ID with two texts, ExtName and Disc, as a Thrift struct named Fish using field IDs
 * 1, 2 and 3. Each setter raises its flag in __isset. Before emitting a field, Write checks that
 * flag, and for the strings it also checks that the value is not empty. Read fills the object
 * through the same setters until it meets the stop marker.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class Fish : TBase {
    private int _ID;
    private string _ExtName;
    private string _Disc;
    /// <summary>
    /// The code in this class only ever raises these flags and never clears them.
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
    public string Disc {
      get {
        return _Disc;
      }
      set {
        __isset.Disc = true;
        this._Disc = value;
      }
    }

    public void Read(TProtocol ip) {
      ip.IncrementRecursionDepth();
      try {
        TField field;
        ip.ReadStructBegin();
        while (true) {
          field = ip.ReadFieldBegin();
          // The stop marker ends parsing and has no matching ReadFieldEnd.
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
              // Disc is read only from a string-typed field 3. Any other type under that ID is
              // skipped, and Disc stays as it was.
              if (field.Type == TType.String) {
                Disc = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown IDs are skipped, so extra fields from the sender do not stop parsing.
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
        TStruct struc = new TStruct("Fish");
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
        if (!string.IsNullOrEmpty(ExtName) && __isset.ExtName) {
          field.Name = "ExtName";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ExtName);
          oprot.WriteFieldEnd();
        }
        if (!string.IsNullOrEmpty(Disc) && __isset.Disc) {
          field.Name = "Disc";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Disc);
          oprot.WriteFieldEnd();
        }
        // Ends the field list even when no field was written.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      } finally {
        oprot.DecrementRecursionDepth();
      }
    }

    private struct Isset {
      public bool ID;
      public bool ExtName;
      public bool Disc;
    }
  }
}
