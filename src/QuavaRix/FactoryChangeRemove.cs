/*
 * Encodes and decodes a single factory number over Thrift as I32 field 1. Setting FactoryNo marks
 * it present, Write sends it only when present, and Read restores it through the same setter.
 */
using System;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 공장 데이터 변경 - 공장 리스트에서 지워야 할 것
  /// </summary>
  public class FactoryChangeRemove : TBase
  {
    private int _FactoryNo;

    /// <summary>
    /// 공장 번호
    /// </summary>
    public int FactoryNo
    {
      get
      {
        return _FactoryNo;
      }
      set
      {
        // Any assignment, including 0, marks the number present, so Write will send it.
        __isset.FactoryNo = true;
        this._FactoryNo = value;
      }
    }


    private Isset __isset;
    private struct Isset
    {
      public bool FactoryNo;
    }

    public void Read (TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          // The loop ends only at the stop marker that Write always emits last.
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                // Assigning through the setter flags the decoded value so it is written again on
                // re-encode; if field 1 is absent, the earlier value and flag remain.
                FactoryNo = ip.ReadI32();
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
        TStruct struc = new TStruct("FactoryChangeRemove");
        op.WriteStructBegin(struc);
        // An instance whose number was never assigned writes an empty struct: just the stop
        // marker.
        if (__isset.FactoryNo)
        {
          {
            TField field = new TField();
            field.Name = "FactoryNo";
            field.Type = TType.I32;
            field.ID = 1;
            op.WriteFieldBegin(field);
            op.WriteI32(FactoryNo);
            op.WriteFieldEnd();
          }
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
