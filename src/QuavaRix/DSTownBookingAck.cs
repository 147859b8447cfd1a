/*
 * Carries the reply to a town booking request as a Thrift struct with three optional fields: a
 * result code (ID 1, i32), a server address string (ID 2) and a port (ID 3, i32). Each property
 * setter records in the private Isset flags that the value was assigned. Write checks those flags,
 * so only assigned fields go on the wire. Read fills the properties through the same setters, so a
 * decoded instance writes back the fields it received.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DSTownBookingAck : AckBase, Thrift.Protocol.TBase
  {
    private DSTownBookingResult _Result;
    private string _TownServerIp;
    private int _TownServerPort;

    /// <summary>
    /// 
    /// <seealso cref="DSTownBookingResult"/>
    /// </summary>
    public DSTownBookingResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        // The flag is set on any assignment, so even the enum's default value makes Write emit
        // field 1.
        __isset.Result = true;
        this._Result = value;
      }
    }

    public string TownServerIp
    {
      get
      {
        return _TownServerIp;
      }
      set
      {
        __isset.TownServerIp = true;
        this._TownServerIp = value;
      }
    }

    public int TownServerPort
    {
      get
      {
        return _TownServerPort;
      }
      set
      {
        __isset.TownServerPort = true;
        this._TownServerPort = value;
      }
    }

    /// <summary>
    /// Reads fields until the Stop marker. A known ID with the expected wire type is stored;
    /// unknown IDs and mismatched types are skipped, so senders with more or fewer fields still
    /// decode.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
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
                // The integer is cast to the enum without a range check, so an unlisted number is
                // kept as it is.
                Result = (DSTownBookingResult)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.String) {
                TownServerIp = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I32) {
                TownServerPort = iprot.ReadI32();
              } else { 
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
        // Runs even when a read throws, which keeps the protocol's depth counter balanced for the
        // caller.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DSTownBookingAck");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.Result) {
          field.Name = "Result";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32((int)Result);
          oprot.WriteFieldEnd();
        }
        // An empty or null address is left out even when set. The reader then sees TownServerIp as
        // null with its flag false, not as an empty string.
        if (__isset.TownServerIp && !string.IsNullOrEmpty(TownServerIp)) {
          field.Name = "TownServerIp";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(TownServerIp);
          oprot.WriteFieldEnd();
        }
        if (__isset.TownServerPort) {
          field.Name = "TownServerPort";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TownServerPort);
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
    /// All flags start false; only the property setters set one, and nothing clears one.
    /// </summary>
    private Isset __isset;
    private struct Isset {
      public bool Result;
      public bool TownServerIp;
      public bool TownServerPort;
    }
  }
}
