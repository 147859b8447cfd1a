/*
 * Holds a record made of an ID and three texts, and converts it to and from a Thrift struct named
 * FAQ. Each property setter raises a matching flag in __isset. Write checks those flags to decide
 * which fields go on the wire. Read walks the incoming fields by numeric ID until the stop marker
 * and assigns them through the same setters, so everything it reads is flagged for a later Write.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class FAQ : TBase {
    private int _ID;
    private string _Title;
    private string _SubTitle;
    private string _Info;
    /// <summary>
    /// Records which properties have been assigned. Every flag starts false, and nothing in this
    /// class clears a flag once it is set, even when null is assigned.
    /// </summary>
    private Isset __isset;
    
    [ProtoPrimaryKey]
    public int ID {
      get {
        return _ID;
      }
      set {
        // Assigning ID, even the value 0, raises this flag. That lets Write tell an explicit 0
        // apart from a never-assigned default that is also 0.
        __isset.ID = true;
        this._ID = value;
      }
    }
    public string Title {
      get {
        return _Title;
      }
      set {
        __isset.Title = true;
        this._Title = value;
      }
    }
    public string SubTitle {
      get {
        return _SubTitle;
      }
      set {
        __isset.SubTitle = true;
        this._SubTitle = value;
      }
    }
    public string Info {
      get {
        return _Info;
      }
      set {
        __isset.Info = true;
        this._Info = value;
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
              if (field.Type == TType.I32) {
                ID = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              // A value is read only when its wire type matches the expected one, and a mismatch
              // is skipped like an unknown ID. For example, ID 2 arriving as I32 leaves Title null
              // and its flag false.
              if (field.Type == TType.String) {
                Title = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String) {
                SubTitle = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.String) {
                Info = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown field IDs are consumed and dropped, so data carrying extra fields can still
            // be read.
            default: 
              TProtocolUtil.Skip(ip, field.Type);
              break;
          }
          // Called for every non-stop field, whether it was read or skipped, so that each
          // ReadFieldBegin has its matching end.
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
        TStruct struc = new TStruct("FAQ");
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
        // A string needs both a non-empty value and a raised flag. Title set to "" is flagged yet
        // not written, so a reader of the output ends with Title null.
        if (!string.IsNullOrEmpty(Title) && __isset.Title) {
          field.Name = "Title";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Title);
          oprot.WriteFieldEnd();
        }
        if (!string.IsNullOrEmpty(SubTitle) && __isset.SubTitle) {
          field.Name = "SubTitle";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(SubTitle);
          oprot.WriteFieldEnd();
        }
        if (!string.IsNullOrEmpty(Info) && __isset.Info) {
          field.Name = "Info";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Info);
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
      public bool Title;
      public bool SubTitle;
      public bool Info;
    }
  }
}
