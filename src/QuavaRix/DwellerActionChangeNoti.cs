/*
 * Pushes a list of dweller action changes as a notification, with no result code. Field 1 is a
 * Thrift list of DwellerActionChangeBase structs. Read rebuilds it one element at a time. Write
 * sends it only when it is flagged, non-null and non-empty.
 */
using System;
using System.Collections.Generic;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionChangeNoti : NotiBase, Thrift.Protocol.TBase
  {
    private List<DwellerActionChangeBase> _DwellerActionChangeList;

    public List<DwellerActionChangeBase> DwellerActionChangeList
    {
      get
      {
        return _DwellerActionChangeList;
      }
      set
      {
        // The flag is set by any assignment, including null or an empty list, and Write then drops
        // those.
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
              if (field.Type == Thrift.Protocol.TType.List) {
              {
                // A fresh list replaces whatever was held, so repeated Read calls do not add to
                // old entries.
                DwellerActionChangeList = new List<DwellerActionChangeBase>();
                Thrift.Protocol.TList _list132 = iprot.ReadListBegin();
                // Loops exactly the header count. If the stream ends early, an element's Read
                // throws and the partly filled list stays assigned.
                for( int _i133 = 0; _i133 < _list132.Count; ++_i133)
                {
                  DwellerActionChangeBase _elem134;
                  _elem134 = new DwellerActionChangeBase();
                  _elem134.Read(iprot);
                  DwellerActionChangeList.Add(_elem134);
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionChangeNoti");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // With zero entries nothing is written, so a receiver gets null rather than an empty list.
        if (__isset.DwellerActionChangeList && DwellerActionChangeList != null && DwellerActionChangeList.Count != 0) {
          field.Name = "DwellerActionChangeList";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, DwellerActionChangeList.Count));
            foreach (DwellerActionChangeBase _iter135 in DwellerActionChangeList)
            {
              // Each element writes its own nested struct. Write is called with no null check, so
              // a null element throws NullReferenceException here.
              _iter135.Write(oprot);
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
      public bool DwellerActionChangeList;
    }
  }
}
