/*
 * Carries one notice, made of a start and end time, title and content text as string-to-string
 * maps, and a minimum and maximum client revision, and moves it to and from a Thrift protocol
 * under field IDs 1 to 6. Each property setter raises its own flag in the private Isset struct,
 * and Write emits only flagged fields, so a property never assigned never reaches the wire. Read
 * assigns through those same setters, so every field it receives is flagged and will be written
 * again. Times travel as DateTime tick counts in 64-bit fields, and revisions as 32-bit integers.
 */
#pragma warning disable 0168
#pragma warning disable 1591
namespace QuavaRix {
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public class RealTimeNotice : TBase
{
  /// <summary>
  /// Start and end travel only as DateTime.Ticks, so Read rebuilds them with Kind Unspecified
  /// whatever Kind they had when written.
  /// </summary>
  private DateTime _StartAt;
  private DateTime _EndAt;
  /// <summary>
  /// Title and Content stay null until set or read, and Write leaves out a null or empty map, so an
  /// empty map comes back from a round trip as null.
  /// </summary>
  private Dictionary<string, string> _Title;
  private Dictionary<string, string> _Content;
  private int _ClientRevisionMin;
  private int _ClientRevisionMax;

  public RealTimeNotice()
  {
  }

  public DateTime StartAt
  {
    get
    {
      return _StartAt;
    }
    set
    {
      __isset.StartAt = true;
      this._StartAt = value;
    }
  }

  public DateTime EndAt
  {
    get
    {
      return _EndAt;
    }
    set
    {
      __isset.EndAt = true;
      this._EndAt = value;
    }
  }

  public Dictionary<string, string> Title
  {
    get
    {
      return _Title;
    }
    set
    {
      __isset.Title = true;
      this._Title = value;
    }
  }

  public Dictionary<string, string> Content
  {
    get
    {
      return _Content;
    }
    set
    {
      __isset.Content = true;
      this._Content = value;
    }
  }

  public int ClientRevisionMin
  {
    get
    {
      return _ClientRevisionMin;
    }
    set
    {
      __isset.ClientRevisionMin = true;
      this._ClientRevisionMin = value;
    }
  }

  public int ClientRevisionMax
  {
    get
    {
      return _ClientRevisionMax;
    }
    set
    {
      __isset.ClientRevisionMax = true;
      this._ClientRevisionMax = value;
    }
  }


  /// <summary>
  /// The default struct value has every flag false, and nothing in this class clears a flag once
  /// raised.
  /// </summary>
  private Isset __isset;
  private struct Isset
  {
    public bool StartAt;
    public bool EndAt;
    public bool Title;
    public bool Content;
    public bool ClientRevisionMin;
    public bool ClientRevisionMax;
  }

  public void Read (TProtocol ip)
  {
    // The decrement in finally restores the protocol's nesting counter even when reading throws;
    // the Thrift library rejects input nested deeper than its limit.
    ip.IncrementRecursionDepth();
    try
    {
      TField field;
      ip.ReadStructBegin();
      while (true)
      {
        field = ip.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I64) {
              // A tick is 100 nanoseconds, so one day is 864,000,000,000 ticks; a count outside
              // DateTime's range makes the constructor throw.
              StartAt = new System.DateTime(ip.ReadI64());
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              EndAt = new System.DateTime(ip.ReadI64());
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Map) {
              {
                // A fresh map replaces any earlier one, so a repeated field 3 keeps only its last
                // occurrence, while a key repeated inside one map makes Dictionary.Add throw.
                Title = new Dictionary<string, string>();
                TMap _map0 = ip.ReadMapBegin();
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  string _key2;
                  string _val3;
                  _key2 = ip.ReadString();
                  _val3 = ip.ReadString();
                  Title.Add(_key2, _val3);
                }
                ip.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Map) {
              {
                Content = new Dictionary<string, string>();
                TMap _map4 = ip.ReadMapBegin();
                for( int _i5 = 0; _i5 < _map4.Count; ++_i5)
                {
                  string _key6;
                  string _val7;
                  _key6 = ip.ReadString();
                  _val7 = ip.ReadString();
                  Content.Add(_key6, _val7);
                }
                ip.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              ClientRevisionMin = ip.ReadI32();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              ClientRevisionMax = ip.ReadI32();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          // Unknown IDs, and known IDs with the wrong wire type above, are skipped whole, so input
          // from a peer with a different field set still parses.
          default: 
            TProtocolUtil.Skip(ip, field.Type);
            break;
        }
        ip.ReadFieldEnd();
      }
      ip.ReadStructEnd();
    }
    finally
    {
      ip.DecrementRecursionDepth();
    }
  }

  public void Write(TProtocol op) {
    op.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("RealTimeNotice");
      op.WriteStructBegin(struc);
      // One TField instance is refilled for each field, since WriteFieldBegin uses its values at
      // once.
      TField field = new TField();
      // Value fields are written whenever flagged, even at their default, so a StartAt set to
      // DateTime.MinValue still goes out as 0 ticks.
      if (__isset.StartAt) {
        field.Name = "StartAt";
        field.Type = TType.I64;
        field.ID = 1;
        op.WriteFieldBegin(field);
        op.WriteI64(StartAt.Ticks);
        op.WriteFieldEnd();
      }
      if (__isset.EndAt) {
        field.Name = "EndAt";
        field.Type = TType.I64;
        field.ID = 2;
        op.WriteFieldBegin(field);
        op.WriteI64(EndAt.Ticks);
        op.WriteFieldEnd();
      }
      // A map is written only if it is non-null, flagged and non-empty; a set map with Count 0 is
      // dropped.
      if (Title != null && __isset.Title && Title.Count != 0) {
        field.Name = "Title";
        field.Type = TType.Map;
        field.ID = 3;
        op.WriteFieldBegin(field);
        {
          // The entry count goes into the header before the pairs, so a header of 3 is followed by
          // exactly 3 key and value string pairs, which is how many times Read loops.
          op.WriteMapBegin(new TMap(TType.String, TType.String, Title.Count));
          foreach (string _iter8 in Title.Keys)
          {
            op.WriteString(_iter8);
            op.WriteString(Title[_iter8]);
          }
          op.WriteMapEnd();
        }
        op.WriteFieldEnd();
      }
      if (Content != null && __isset.Content && Content.Count != 0) {
        field.Name = "Content";
        field.Type = TType.Map;
        field.ID = 4;
        op.WriteFieldBegin(field);
        {
          op.WriteMapBegin(new TMap(TType.String, TType.String, Content.Count));
          foreach (string _iter9 in Content.Keys)
          {
            op.WriteString(_iter9);
            op.WriteString(Content[_iter9]);
          }
          op.WriteMapEnd();
        }
        op.WriteFieldEnd();
      }
      if (__isset.ClientRevisionMin) {
        field.Name = "ClientRevisionMin";
        field.Type = TType.I32;
        field.ID = 5;
        op.WriteFieldBegin(field);
        op.WriteI32(ClientRevisionMin);
        op.WriteFieldEnd();
      }
      if (__isset.ClientRevisionMax) {
        field.Name = "ClientRevisionMax";
        field.Type = TType.I32;
        field.ID = 6;
        op.WriteFieldBegin(field);
        op.WriteI32(ClientRevisionMax);
        op.WriteFieldEnd();
      }
      // The stop marker ends the struct and is what breaks Read's loop.
      op.WriteFieldStop();
      op.WriteStructEnd();
    }
    finally
    {
      op.DecrementRecursionDepth();
    }
  }

}

}
