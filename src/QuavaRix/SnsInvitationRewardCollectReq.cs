/*
 * Serializes a request that carries no fields. Read walks the incoming struct and skips every
 * field it meets until the stop marker, so extra fields from the peer are consumed without error.
 * Write emits just the struct begin, a stop marker and the struct end.
 */
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  /// <summary>
  /// 紹介コード生成報酬を受け取る
  /// </summary>
  public class SnsInvitationRewardCollectReq : ReqBase, TBase
  {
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
            // No IDs are recognized, so every field is skipped by its declared type.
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
        TStruct struc = new TStruct ("SnsInvitationRewardCollectReq");
        op.WriteStructBegin (struc);
        op.WriteFieldStop ();
        op.WriteStructEnd ();
      }
      finally {
        op.DecrementRecursionDepth ();
      }
    }

  }
}
