/*
 * Serializes a change record holding a 16-bit count and a point in time. The count travels as I16
 * field 1, and the DateTime travels as I64 field 2 holding its Ticks value; Read rebuilds the
 * DateTime from those ticks. Each property setter raises its Isset flag, and Write emits only
 * flagged fields, so a field never assigned is absent on the wire rather than sent as a default.
 */
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  /// <summary>
  /// 紹介コードを変更する
  /// </summary>
  public class SnsInvitationChangeState : TBase
  {
    private short _InvitationCount;
    private DateTime _CanInvitationAt;

    private Isset __isset;
    /// <summary>
    /// 生成済み紹介コード 数
    /// </summary>
    public short InvitationCount
    {
      get
      {
        return _InvitationCount;
      }
      set
      {
        __isset.InvitationCount = true;
        this._InvitationCount = value;
      }
    }

    /// <summary>
    /// 次の紹介コード生成可能日時
    /// </summary>
    public DateTime CanInvitationAt
    {
      get
      {
        return _CanInvitationAt;
      }
      set
      {
        __isset.CanInvitationAt = true;
        this._CanInvitationAt = value;
      }
    }

    public void Read (TProtocol ip)
    {
      ip.IncrementRecursionDepth ();
      try {
        TField field;
        ip.ReadStructBegin ();
        while (true)
        {
          field = ip.ReadFieldBegin ();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I16) {
                InvitationCount = ip.ReadI16 ();
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I64) {
                // new DateTime(long) keeps the tick count but yields Kind Unspecified, so a Local
                // or Utc marker set before writing is not carried over. A tick value below zero or
                // above DateTime.MaxValue.Ticks makes this constructor throw
                // ArgumentOutOfRangeException.
                CanInvitationAt = new DateTime(ip.ReadI64 ());
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip (ip, field.Type);
              break;
          }
          ip.ReadFieldEnd ();
        }
        ip.ReadStructEnd ();
      }
      finally {
        ip.DecrementRecursionDepth ();
      }
    }

    public void Write (TProtocol op)
    {
      op.IncrementRecursionDepth ();
      try {
        TStruct struc = new TStruct ("SnsInvitationChangeState");
        op.WriteStructBegin (struc);
        // One TField instance is reused for both fields; each block sets name, type and ID again
        // before WriteFieldBegin.
        TField field = new TField ();
        if (__isset.InvitationCount) {
          field.Name = "InvitationCount";
          field.Type = TType.I16;
          field.ID = 1;
          op.WriteFieldBegin (field);
          op.WriteI16 (InvitationCount);
          op.WriteFieldEnd ();
        }
        if (__isset.CanInvitationAt) {
          field.Name = "CanInvitationAt";
          field.Type = TType.I64;
          field.ID = 2;
          op.WriteFieldBegin (field);
          // Ticks are 100-nanosecond units, the same value the Read path passes back to the
          // DateTime constructor.
          op.WriteI64 (CanInvitationAt.Ticks);
          op.WriteFieldEnd ();
        }
        op.WriteFieldStop ();
        op.WriteStructEnd ();
      }
      finally {
        op.DecrementRecursionDepth ();
      }
    }

    private struct Isset {
      public bool InvitationCount;
      public bool CanInvitationAt;
    }
  }
}
