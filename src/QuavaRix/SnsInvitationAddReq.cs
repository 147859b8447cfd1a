/*
 * Encodes and decodes a request that carries one 16-bit count over a Thrift protocol. Read takes
 * field 1 only when its wire type is I16 and skips every other field. Write emits field 1 only
 * when Count has been assigned, then the stop marker. The private Isset flag links the two: any
 * assignment through the Count property, including the one Read makes, marks the field present, so
 * a freshly constructed object writes an empty struct.
 */
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  /// <summary>
  /// 紹介コード生成依頼
  /// </summary>
  public class SnsInvitationAddReq : ReqBase, TBase
  {
    private short _Count;

    /// <summary>
    /// Presence flag that Write reads; a Count of 0 that was never assigned is left out rather than
    /// sent.
    /// </summary>
    private Isset __isset;
    /// <summary>
    /// 紹介コード生成数
    /// </summary>
    public short Count
    {
      get
      {
        return _Count;
      }
      set
      {
        __isset.Count = true;
        this._Count = value;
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
                Count = ip.ReadI16 ();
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
        TStruct struc = new TStruct ("SnsInvitationAddReq");
        op.WriteStructBegin (struc);
        TField field = new TField ();
        if (__isset.Count) {
          field.Name = "Count";
          field.Type = TType.I16;
          field.ID = 1;
          op.WriteFieldBegin (field);
          op.WriteI16 (Count);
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
      public bool Count;
    }
  }
}
