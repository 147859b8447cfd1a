/*
 * Answers a request to raise dweller action capacity with a result code and a list of change
 * records. The list is field 2, a Thrift list whose elements are DwellerActionChangeBase structs,
 * each read and written by that type's own methods. Setters flag assigned fields and Write sends
 * only flagged ones. The list must also be non-null and non-empty to be sent.
 */
using System;
using System.Collections.Generic;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionCapacityIncreaseAck : AckBase, Thrift.Protocol.TBase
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
        // Assigning null still sets the flag, but the null check in Write keeps the list from
        // being written.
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
                Result = (DwellerActionResult)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // Reading replaces any list held before with a new one, so entries do not build up
              // across repeated Read calls on one instance.
              if (field.Type == Thrift.Protocol.TType.List) {
              {
                DwellerActionChangeList = new List<DwellerActionChangeBase>();
                Thrift.Protocol.TList _list126 = iprot.ReadListBegin();
                // The count comes from the list header. Each element is a fresh
                // DwellerActionChangeBase whose Read consumes its nested struct and raises the
                // depth counter again. For example, a header count of 2 reads two structs and adds
                // them in wire order.
                for( int _i127 = 0; _i127 < _list126.Count; ++_i127)
                {
                  DwellerActionChangeBase _elem128;
                  _elem128 = new DwellerActionChangeBase();
                  _elem128.Read(iprot);
                  DwellerActionChangeList.Add(_elem128);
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionCapacityIncreaseAck");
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
        // An empty list is dropped, so a reader gets DwellerActionChangeList as null with its flag
        // false rather than an empty list. Code that reads this ack must handle null.
        if (__isset.DwellerActionChangeList && DwellerActionChangeList != null && DwellerActionChangeList.Count != 0) {
          field.Name = "DwellerActionChangeList";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The header declares Struct elements with the current count, and the foreach below
            // must write exactly that many, so the list must not change while it is written.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, DwellerActionChangeList.Count));
            foreach (DwellerActionChangeBase _iter129 in DwellerActionChangeList)
            {
              _iter129.Write(oprot);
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
