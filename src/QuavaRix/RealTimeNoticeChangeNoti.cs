/*
 * Carries a list of change entries and also derives from NotiBase. Read builds the list element by
 * element with RealTimeNoticeChangeBase.Read in wire order. Write emits the list only when it is
 * non-null, flagged and non-empty, each element through its own Write. An empty list therefore
 * does not survive a round trip: the reader never sees field 1 and leaves the property null.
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

public class RealTimeNoticeChangeNoti : NotiBase, TBase
{
  private List<RealTimeNoticeChangeBase> _RealTimeNoticeChangeList;

  public RealTimeNoticeChangeNoti()
  {
  }

  public List<RealTimeNoticeChangeBase> RealTimeNoticeChangeList
  {
    get
    {
      return _RealTimeNoticeChangeList;
    }
    set
    {
      __isset.RealTimeNoticeChangeList = true;
      this._RealTimeNoticeChangeList = value;
    }
  }


  private Isset __isset;
  private struct Isset
  {
    public bool RealTimeNoticeChangeList;
  }

  public void Read (TProtocol ip)
  {
    // The depth counter rises once here and again inside each element's Read, since every element
    // is a nested struct.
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
            if (field.Type == TType.List) {
              {
                // A fresh list is built for each field 1 occurrence, and the header count bounds
                // the loop, so a header of 2 reads exactly two nested change structs.
                RealTimeNoticeChangeList = new List<RealTimeNoticeChangeBase>();
                TList _list10 = ip.ReadListBegin();
                for( int _i11 = 0; _i11 < _list10.Count; ++_i11)
                {
                  RealTimeNoticeChangeBase _elem12;
                  _elem12 = new RealTimeNoticeChangeBase();
                  _elem12.Read(ip);
                  RealTimeNoticeChangeList.Add(_elem12);
                }
                ip.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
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
      TStruct struc = new TStruct("RealTimeNoticeChangeNoti");
      op.WriteStructBegin(struc);
      TField field = new TField();
      if (RealTimeNoticeChangeList != null && __isset.RealTimeNoticeChangeList && RealTimeNoticeChangeList.Count != 0) {
        field.Name = "RealTimeNoticeChangeList";
        field.Type = TType.List;
        field.ID = 1;
        op.WriteFieldBegin(field);
        {
          // The element type Struct and the current Count go in the header before any element,
          // matching the reader's loop bound.
          op.WriteListBegin(new TList(TType.Struct, RealTimeNoticeChangeList.Count));
          foreach (RealTimeNoticeChangeBase _iter13 in RealTimeNoticeChangeList)
          {
            _iter13.Write(op);
          }
          op.WriteListEnd();
        }
        op.WriteFieldEnd();
      }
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
