/*
 * Carries a list of FactoryChangeBase entries over the Thrift protocol as field 1. The property
 * setter records in a private flag that the list was assigned. Write checks that flag and sends
 * the list only when it is set, non-null and non-empty. Read fills the list through the same
 * setter, so a decoded object re-encodes the same field. Both methods wrap their work in
 * recursion-depth tracking on the protocol.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 공장 변경 알림
  /// </summary>
  public class FactoryChangeNoti : NotiBase, TBase
  {
    private List<FactoryChangeBase> _FactoryChangeList;

    /// <summary>
    /// 공장 리스트
    /// </summary>
    public List<FactoryChangeBase> FactoryChangeList
    {
      get
      {
        return _FactoryChangeList;
      }
      set
      {
        // Marks the list as assigned even when value is null; Write still leaves out a null or
        // empty list.
        __isset.FactoryChangeList = true;
        this._FactoryChangeList = value;
      }
    }


    /// <summary>
    /// Starts with every flag false, so a fresh instance writes only the stop marker.
    /// </summary>
    private Isset __isset;
    private struct Isset
    {
      public bool FactoryChangeList;
    }

    public void Read (TProtocol ip)
    {
      // The counter is raised before any nested element Read runs and lowered in the finally
      // below, so the count stays balanced on error too.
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
              // A field 1 that arrives with any other wire type is skipped and not read, and the
              // list stays as it was.
              if (field.Type == TType.List) {
                {
                  // Each field 1 replaces the list with a fresh one, so if the field repeats, only
                  // the last occurrence is kept.
                  FactoryChangeList = new List<FactoryChangeBase>();
                  TList _list17 = ip.ReadListBegin();
                  for( int _i18 = 0; _i18 < _list17.Count; ++_i18)
                  {
                    FactoryChangeBase _elem19;
                    _elem19 = new FactoryChangeBase();
                    // Each element reads its own struct from the stream, so elements must be
                    // consumed in order before ReadListEnd.
                    _elem19.Read(ip);
                    FactoryChangeList.Add(_elem19);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown field IDs are skipped, so input that carries extra fields still decodes.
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
        TStruct struc = new TStruct("FactoryChangeNoti");
        op.WriteStructBegin(struc);
        if (__isset.FactoryChangeList && FactoryChangeList != null)
        {
          // An empty list is not written, so a reader of this output keeps FactoryChangeList null
          // and does not get an empty list.
          if (FactoryChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "FactoryChangeList";
            field.Type = TType.List;
            field.ID = 1;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, FactoryChangeList.Count));
              foreach (FactoryChangeBase _iter20 in FactoryChangeList)
              {
                _iter20.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        // The stop marker ends the reader's field loop; without it Read would keep reading into
        // whatever follows.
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
