/*
 * Holds four fields, three numbers and a string Name, and serializes them as a Thrift struct with
 * field IDs 1 to 4. Setters mark presence in Isset, and Write emits the marked fields in ID order.
 * Name is the exception: it also needs a non-empty value to be written. Read assigns through the
 * setters, so any field present in the input is marked.
 */
using System;

namespace QuavaRix.Blueprint
{
  public class Brand : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase{
    private int _ID;
    private int _Ticket;
    private short _TicketQty;
    private string _Name;
    /// <summary>
    /// Flags start false; assigning any value, including 0, null or an empty string, sets one.
    /// </summary>
    private Isset __isset;

    public Brand()
    {
    }

    public int ID
    {
      get
      {
        return _ID;
      }
      set
      {
        __isset.ID = true;
        this._ID = value;
      }
    }

    public int Ticket
    {
      get
      {
        return _Ticket;
      }
      set
      {
        __isset.Ticket = true;
        this._Ticket = value;
      }
    }

    public short TicketQty
    {
      get
      {
        return _TicketQty;
      }
      set
      {
        __isset.TicketQty = true;
        this._TicketQty = value;
      }
    }

    public string Name
    {
      get
      {
        return _Name;
      }
      set
      {
        __isset.Name = true;
        this._Name = value;
      }
    }


    /// <summary>
    /// Reads until Stop. IDs 1 and 2 expect I32, ID 3 expects I16 and ID 4 expects String;
    /// mismatched or unknown fields are skipped.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Decremented in finally, so the count is restored when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I32) {
                ID = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I32) {
                Ticket = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I16) {
                TicketQty = iprot.ReadI16();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.String) {
                // An empty string read here is stored and flagged, but the next Write leaves it
                // out.
                Name = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot,field.Type);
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

    /// <summary>
    /// Example: with ID = 1, Ticket = 20 and TicketQty = 3 assigned and Name never set, the output
    /// is field 1 as I32 1, field 2 as I32 20, field 3 as I16 3, then Stop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Brand");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.ID) {
          field.Name = "ID";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ID);
          oprot.WriteFieldEnd();
        }
        if (__isset.Ticket) {
          field.Name = "Ticket";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Ticket);
          oprot.WriteFieldEnd();
        }
        if (__isset.TicketQty) {
          field.Name = "TicketQty";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI16(TicketQty);
          oprot.WriteFieldEnd();
        }
        // Setting Name to "" or null sets the flag but still omits field 4, so reading the output
        // back leaves Name null and unflagged, not empty.
        if (__isset.Name && !string.IsNullOrEmpty(Name)) {
          field.Name = "Name";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Name);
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

    /// <summary>
    /// One flag per property; the Name flag alone does not decide whether Name is written.
    /// </summary>
    private struct Isset {
      public bool ID;
      public bool Ticket;
      public bool TicketQty;
      public bool Name;
    }
  }
}
