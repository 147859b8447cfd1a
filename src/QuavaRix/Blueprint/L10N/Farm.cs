/*
 * Maps an ID plus ExtName and Desc to and from a Thrift struct named Farm, using field IDs 1 to 3.
 * The setters record each assignment in __isset, and Write reads those flags to decide what to
 * emit. Read goes through the same setters, so a parsed object writes back the fields it received,
 * except strings that arrived empty. Each method brackets its work with the protocol's recursion
 * depth counter.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class Farm : TBase {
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
        // Flagging on every set lets Write send an explicit 0, while an ID that was never assigned
        // is left out.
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
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID) {
            case 1:
              // A known ID with a mismatched wire type is skipped. For example, ID 1 sent as a
              // string leaves a new object's ID at 0 with no flag.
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
            default: 
              TProtocolUtil.Skip(ip, field.Type);
              break;
          }
          // Called after every field, whether read or skipped, to close what ReadFieldBegin
          // opened.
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
        TStruct struc = new TStruct("Farm");
        oprot.WriteStructBegin(struc);
        // One TField is reused, and each block below sets Name, Type and ID again before writing.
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
        // Desc is emitted only if it is non-empty and flagged, so a flagged null is dropped.
        if (!string.IsNullOrEmpty(Desc) && __isset.Desc) {
          field.Name = "Desc";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Desc);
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
      public bool Desc;
    }
  }
}
