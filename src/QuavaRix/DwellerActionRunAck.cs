/*
 * Replies to a dweller action run request with a result code (field 1, an i32 cast to
 * DwellerActionResult) and the resulting change records (field 2, a list of
 * DwellerActionChangeBase structs). Setters flag assigned fields, and Read decodes known IDs and
 * skips the rest. Write sends the code when it is flagged, and the list only when it is flagged,
 * non-null and non-empty. The layout matches DwellerActionCapacityIncreaseAck field for field.
 */
using System;
using System.Collections.Generic;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionRunAck : AckBase, Thrift.Protocol.TBase
  {
    private DwellerActionResult _Result;
    private List<DwellerActionChangeBase> _DwellerActionChangeList;

    /// <summary>
    /// 
    /// <seealso cref="DwellerActionResult"/>
    /// </summary>
    public DwellerActionResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        // Setting Result marks it for writing even when it equals the enum's zero member.
        __isset.Result = true;
        this._Result = value;
      }
    }

    public List<DwellerActionChangeBase> DwellerActionChangeList
    {
      get
      {
        return _DwellerActionChangeList;
      }
      set
      {
        __isset.DwellerActionChangeList = true;
        this._DwellerActionChangeList = value;
      }
    }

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
                // The raw integer is cast with no range check.
                Result = (DwellerActionResult)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // A field 2 of any type other than List is skipped whole, and
              // DwellerActionChangeList is left as it was.
              if (field.Type == Thrift.Protocol.TType.List) {
              {
                DwellerActionChangeList = new List<DwellerActionChangeBase>();
                Thrift.Protocol.TList _list124 = iprot.ReadListBegin();
                // For example, a header count of 3 reads three nested structs, each with its own
                // capacity or state change, and adds them in wire order.
                for( int _i125 = 0; _i125 < _list124.Count; ++_i125)
                {
                  DwellerActionChangeBase _elem126;
                  _elem126 = new DwellerActionChangeBase();
                  _elem126.Read(iprot);
                  DwellerActionChangeList.Add(_elem126);
                }
                iprot.ReadListEnd();
              }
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
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionRunAck");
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
        // An empty list is not written, so the receiver gets null rather than an empty list.
        if (__isset.DwellerActionChangeList && DwellerActionChangeList != null && DwellerActionChangeList.Count != 0) {
          field.Name = "DwellerActionChangeList";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The header count is taken before the loop, so the list must not change while it is
            // being written.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, DwellerActionChangeList.Count));
            foreach (DwellerActionChangeBase _iter127 in DwellerActionChangeList)
            {
              _iter127.Write(oprot);
            }
            oprot.WriteListEnd();
          }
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

    private Isset __isset;
    private struct Isset {
      public bool Result;
      public bool DwellerActionChangeList;
    }
  }
}
