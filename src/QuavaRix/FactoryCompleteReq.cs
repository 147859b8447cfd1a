/*
 * Requests completion of a factory's construction by number. Write encodes FactoryNo as Thrift I32
 * field 1 once it has been assigned, and Read restores it through the setter.
 */
using System;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 공장 건설 완료 요청
  /// </summary>
  public class FactoryCompleteReq : ReqBase, TBase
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
        // Any assignment, including 0, flags the number so that Write sends it.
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
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                // Assigning through the setter flags the decoded value; if field 1 is absent or
                // has the wrong type, the earlier value and flag remain.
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
        TStruct struc = new TStruct("FactoryCompleteReq");
        op.WriteStructBegin(struc);
        // When FactoryNo was never assigned, only the stop marker is written, giving an empty
        // struct.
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
        // Runs in finally so the protocol's depth counter stays balanced if writing throws.
        op.DecrementRecursionDepth();
      }
    }
  }
}
