/*
 * Converts an ID, an ExtName and a Desc between object form and a Thrift struct named Factory,
 * using field IDs 1, 2 and 3. The private __isset flags link the two directions. Setters raise
 * them, Read assigns through the setters, and Write emits a field only when its flag is up. Both
 * methods keep the protocol's recursion depth balanced with try/finally.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class Factory : TBase {
    private int _ID;
    private string _ExtName;
    private string _Desc;
    /// <summary>
    /// Every flag starts false, so a new instance writes only the stop marker until its properties
    /// are assigned.
    /// </summary>
    private Isset __isset;
    
    [ProtoPrimaryKey]
    public int ID {
      get {
        return _ID;
      }
      set {
        // Raising the flag here means an explicit ID of 0 goes on the wire, unlike the unassigned
        // default of 0.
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
              // The value is read only when the wire type is I32. Otherwise it is skipped, and ID
              // keeps whatever value and flag it already had.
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
          // Paired with ReadFieldBegin for every non-stop field, including the ones that were
          // skipped.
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
        TStruct struc = new TStruct("Factory");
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
        // Both tests must pass. A flagged Desc of "x" is written, but a flagged Desc of "" is not.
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
