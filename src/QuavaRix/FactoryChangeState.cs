/*
 * Holds one factory's number, state and completion time and moves them over Thrift as fields 1 to
 * 3. Each property setter flags its field as present. Write sends only flagged fields, in ID
 * order, and Read assigns through the setters, so whatever it decodes is flagged for re-encoding.
 * The state travels as its enum's integer value, and the completion time travels as DateTime ticks
 * in a 64-bit field.
 */
using System;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 공장 데이터 변경 - 변경된 상태
  /// 공장 건설 등
  /// </summary>
  public class FactoryChangeState : TBase
  {
    private int _FactoryNo;
    private FactoryState _State;
    /// <summary>
    /// Kept as a DateTime but sent as its Ticks count only; the DateTimeKind is not part of the
    /// wire value.
    /// </summary>
    private DateTime _BuildAt;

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
    /// 공장 상태
    /// </summary>
    public FactoryState State
    {
      get
      {
        return _State;
      }
      set
      {
        __isset.State = true;
        this._State = value;
      }
    }

    /// <summary>
    /// 완성 일시
    /// </summary>
    public DateTime BuildAt
    {
      get
      {
        return _BuildAt;
      }
      set
      {
        __isset.BuildAt = true;
        this._BuildAt = value;
      }
    }


    /// <summary>
    /// Each flag is independent, so any subset of the three fields can be sent, for example the
    /// state alone.
    /// </summary>
    private Isset __isset;
    private struct Isset
    {
      public bool FactoryNo;
      public bool State;
      public bool BuildAt;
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
                FactoryNo = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32) {
                // The cast does not check the integer, so a value with no matching FactoryState
                // member is stored as it is.
                State = (FactoryState)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I64) {
                // Rebuilds the time from ticks, and the result has DateTimeKind.Unspecified. A
                // count outside DateTime's range makes the constructor throw
                // ArgumentOutOfRangeException, and the finally still restores recursion depth. For
                // example, DateTime.MinValue is written as 0 and reads back as MinValue.
                BuildAt = new DateTime(ip.ReadI64());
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
        TStruct struc = new TStruct("FactoryChangeState");
        op.WriteStructBegin(struc);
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
        if (__isset.State)
        {
          {
            TField field = new TField();
            field.Name = "State";
            field.Type = TType.I32;
            field.ID = 2;
            op.WriteFieldBegin(field);
            // Writes the enum's underlying integer, which Read casts back.
            op.WriteI32((int)State);
            op.WriteFieldEnd();
          }
        }
        if (__isset.BuildAt)
        {
          {
            TField field = new TField();
            field.Name = "BuildAt";
            field.Type = TType.I64;
            field.ID = 3;
            op.WriteFieldBegin(field);
            // Writes the count of 100-nanosecond ticks, which Read turns back into a DateTime.
            op.WriteI64(BuildAt.Ticks);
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
