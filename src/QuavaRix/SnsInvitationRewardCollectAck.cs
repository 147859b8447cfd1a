/*
 * Serializes the reply to a reward-collection request: an enum result plus two lists of change
 * records. Read maps field 1 from an I32 to SnsInvitationResult, and fields 2 and 3 from Thrift
 * lists, building each element and letting its own Read consume it; any other field or a wrong
 * wire type is skipped. Write sends the result when it was assigned. It sends each list only when
 * that list was assigned, is non-null and has at least one element, in ID order, followed by the
 * stop marker.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  /// <summary>
  /// 紹介コード生成報酬受取完了
  /// </summary>
  public class SnsInvitationRewardCollectAck : AckBase, TBase
  {
    private SnsInvitationResult _Result;
    private List<SnsInvitationChangeBase> _SnsInvitationChangeList;
    private List<AvatarMoneyChangeBase> _MoneyChangeList;

    /// <summary>
    /// Presence flags raised by every property setter, including null assignments; Write checks
    /// them before touching the fields.
    /// </summary>
    private Isset __isset;
    public SnsInvitationResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        __isset.Result = true;
        this._Result = value;
      }
    }

    public List<SnsInvitationChangeBase> SnsInvitationChangeList
    {
      get
      {
        return _SnsInvitationChangeList;
      }
      set
      {
        __isset.SnsInvitationChangeList = true;
        this._SnsInvitationChangeList = value;
      }
    }

    public List<AvatarMoneyChangeBase> MoneyChangeList
    {
      get
      {
        return _MoneyChangeList;
      }
      set
      {
        __isset.MoneyChangeList = true;
        this._MoneyChangeList = value;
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
              if (field.Type == TType.I32) {
                // The cast does not check the integer against the enum's declared members, so an
                // unknown code from the peer is kept as a raw value.
                Result = (SnsInvitationResult)ip.ReadI32 ();
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A fresh list is assigned before reading, so if field 2 appears twice the
                  // second occurrence replaces the first.
                  SnsInvitationChangeList = new List<SnsInvitationChangeBase>();
                  TList _list114 = ip.ReadListBegin();
                  // The element count comes from the list header, and each pass reads exactly one
                  // nested struct, so the stream is positioned at the list end for ReadListEnd.
                  for( int _i115 = 0; _i115 < _list114.Count; ++_i115)
                  {
                    SnsInvitationChangeBase _elem116 = new SnsInvitationChangeBase();
                    _elem116 = new SnsInvitationChangeBase();
                    _elem116.Read (ip);
                    SnsInvitationChangeList.Add(_elem116);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.List) {
                {
                  // Same pattern as field 2, with AvatarMoneyChangeBase elements.
                  MoneyChangeList = new List<AvatarMoneyChangeBase>();
                  TList _list117 = ip.ReadListBegin();
                  for( int _i118 = 0; _i118 < _list117.Count; ++_i118)
                  {
                    AvatarMoneyChangeBase _elem119 = new AvatarMoneyChangeBase();
                    _elem119 = new AvatarMoneyChangeBase();
                    _elem119.Read (ip);
                    MoneyChangeList.Add(_elem119);
                  }
                  ip.ReadListEnd();
                }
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
        TStruct struc = new TStruct ("SnsInvitationRewardCollectAck");
        op.WriteStructBegin (struc);
        TField field = new TField ();
        if (__isset.Result) {
          field.Name = "Result";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin (field);
          // Written as the enum's underlying integer, the inverse of the cast in Read.
          op.WriteI32 ((int)Result);
          op.WriteFieldEnd ();
        }
        if (__isset.SnsInvitationChangeList && SnsInvitationChangeList != null) {
          // An empty list is not written at all, so code reading the decoded message sees null for
          // it rather than an empty list. For example, a list with 0 entries sends nothing for
          // field 2, while one with 2 entries sends a header of count 2 followed by two structs.
          if (SnsInvitationChangeList.Count > 0) {
            field.Name = "SnsInvitationChangeList";
            field.Type = TType.List;
            field.ID = 2;
            op.WriteFieldBegin (field);
            {
              // The header declares the element type as Struct and gives the count up front, and
              // the reader uses that count as its loop bound.
              op.WriteListBegin (new TList (TType.Struct, SnsInvitationChangeList.Count));
              foreach (SnsInvitationChangeBase _iter120 in SnsInvitationChangeList)
              {
                _iter120.Write (op);
              }
              op.WriteListEnd ();
            }
            op.WriteFieldEnd ();
          }
        }
        if (__isset.MoneyChangeList && MoneyChangeList != null) {
          if (MoneyChangeList.Count > 0) {
            field.Name = "MoneyChangeList";
            field.Type = TType.List;
            field.ID = 3;
            op.WriteFieldBegin (field);
            {
              op.WriteListBegin (new TList (TType.Struct, MoneyChangeList.Count));
              foreach (AvatarMoneyChangeBase _iter121 in MoneyChangeList)
              {
                _iter121.Write (op);
              }
              op.WriteListEnd ();
            }
            op.WriteFieldEnd ();
          }
        }
        op.WriteFieldStop ();
        op.WriteStructEnd ();
      }
      finally {
        op.DecrementRecursionDepth ();
      }
    }

    private struct Isset {
      public bool Result;
      public bool SnsInvitationChangeList;
      public bool MoneyChangeList;
    }
  }
}
