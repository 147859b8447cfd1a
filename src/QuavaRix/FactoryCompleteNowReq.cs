/*
 * Asks for a factory to be finished immediately, carrying the factory number and a crystal total
 * as Thrift I32 fields 1 and 2. The setters flag each value as present. Write sends only flagged
 * values, and Read decodes through the setters so decoded values are flagged too.
 */
using System;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 즉시 건설
  /// </summary>
  public class FactoryCompleteNowReq : ReqBase, TBase
  {
    private int _FactoryNo;
    /// <summary>
    /// Held as a 32-bit int and sent with WriteI32; this code sets no bounds on it, so negative
    /// values pass through in both directions.
    /// </summary>
    private int _CostCrystalSum;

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
        __isset.FactoryNo = true;
        this._FactoryNo = value;
      }
    }

    /// <summary>
    /// 소모한 크리스탈 합
    /// </summary>
    public int CostCrystalSum
    {
      get
      {
        return _CostCrystalSum;
      }
      set
      {
        // Assigning 0 still flags the value, so Write sends an explicit 0 and does not leave the
        // field out.
        __isset.CostCrystalSum = true;
        this._CostCrystalSum = value;
      }
    }


    private Isset __isset;
    private struct Isset
    {
      public bool FactoryNo;
      public bool CostCrystalSum;
    }

    public void Read (TProtocol ip)
    {
      // The depth counter is lowered again in the finally below, whatever happens while reading.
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
                FactoryNo = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              // Field 2 must arrive as I32; any other type is skipped, and CostCrystalSum keeps
              // its earlier value and flag.
              if (field.Type == TType.I32) {
                CostCrystalSum = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown IDs are skipped, so extra fields from a sender do not stop decoding.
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
        TStruct struc = new TStruct("FactoryCompleteNowReq");
        op.WriteStructBegin(struc);
        // Each value is checked on its own, so either one can be sent without the other.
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
        if (__isset.CostCrystalSum)
        {
          {
            TField field = new TField();
            field.Name = "CostCrystalSum";
            field.Type = TType.I32;
            field.ID = 2;
            op.WriteFieldBegin(field);
            op.WriteI32(CostCrystalSum);
            op.WriteFieldEnd();
          }
        }
        // Marks the end of the fields so Read's loop can stop.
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
