/*
 * Holds an entry keyed by GachaPeriodTicketShopID, with a Title and two strings, ImageUrl1 and
 * ImageUrl2, and converts it to and from a Thrift struct of the same name using field IDs 1 to 4.
 * Each setter raises a flag in __isset. Write emits the integer whenever it is flagged, and each
 * string only when it is both flagged and non-empty. Read loops over incoming fields until the
 * stop marker and assigns through the setters, so what it reads is flagged for the next Write.
 */
using System;
using Thrift.Protocol;
using QuavaRix.Blueprint.L10N;

namespace QuavaRix.Blueprint.L10N
{
  public class GachaPeriodTicketShop : TBase {
    private int _GachaPeriodTicketShopID;
    private string _Title;
    private string _ImageUrl1;
    private string _ImageUrl2;
    /// <summary>
    /// Raised by the setters and never cleared here. An unassigned ID of 0 and an assigned 0 differ
    /// only in this flag.
    /// </summary>
    private Isset __isset;
    
    [ProtoPrimaryKey]
    public int GachaPeriodTicketShopID {
      get {
        return _GachaPeriodTicketShopID;
      }
      set {
        __isset.GachaPeriodTicketShopID = true;
        this._GachaPeriodTicketShopID = value;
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
    public string ImageUrl1 {
      get {
        return _ImageUrl1;
      }
      set {
        __isset.ImageUrl1 = true;
        this._ImageUrl1 = value;
      }
    }
    public string ImageUrl2 {
      get {
        return _ImageUrl2;
      }
      set {
        __isset.ImageUrl2 = true;
        this._ImageUrl2 = value;
      }
    }

    public void Read(TProtocol ip) {
      ip.IncrementRecursionDepth();
      try {
        TField field;
        ip.ReadStructBegin();
        while (true) {
          field = ip.ReadFieldBegin();
          // Stop ends the loop normally and has no ReadFieldEnd of its own.
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID) {
            case 1:
              if (field.Type == TType.I32) {
                GachaPeriodTicketShopID = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String) {
                Title = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String) {
                ImageUrl1 = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 4:
              // Only a string-typed field 4 is read. For example, field 4 sent as I32 is skipped,
              // leaving a new object's ImageUrl2 null and unflagged.
              if (field.Type == TType.String) {
                ImageUrl2 = ip.ReadString();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown IDs are consumed according to their type, keeping the reader lined up with
            // the next field.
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
        TStruct struc = new TStruct("GachaPeriodTicketShop");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (__isset.GachaPeriodTicketShopID) {
          field.Name = "GachaPeriodTicketShopID";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(GachaPeriodTicketShopID);
          oprot.WriteFieldEnd();
        }
        if (!string.IsNullOrEmpty(Title) && __isset.Title) {
          field.Name = "Title";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Title);
          oprot.WriteFieldEnd();
        }
        // ImageUrl1 and ImageUrl2 are tested separately, so one set to "" is dropped while the
        // other is still written.
        if (!string.IsNullOrEmpty(ImageUrl1) && __isset.ImageUrl1) {
          field.Name = "ImageUrl1";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ImageUrl1);
          oprot.WriteFieldEnd();
        }
        if (!string.IsNullOrEmpty(ImageUrl2) && __isset.ImageUrl2) {
          field.Name = "ImageUrl2";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ImageUrl2);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      } finally {
        oprot.DecrementRecursionDepth();
      }
    }

    private struct Isset {
      public bool GachaPeriodTicketShopID;
      public bool Title;
      public bool ImageUrl1;
      public bool ImageUrl2;
    }
  }
}
