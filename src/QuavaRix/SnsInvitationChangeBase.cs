/*
 * Wraps one nested SnsInvitationChangeState as Thrift field 1 and serializes it. Read builds a new
 * nested instance and hands the protocol to that instance's Read, which consumes the nested fields
 * up to their own stop marker before this loop resumes. Write likewise delegates to the nested
 * Write between field begin and end. Field presence is tracked by the Isset flag that the property
 * setter raises.
 */
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  /// <summary>
  /// 情報差分
  /// </summary>
  public class SnsInvitationChangeBase : TBase
  {
    private SnsInvitationChangeState _SnsInvitationChangeState;

    private Isset __isset;
    public SnsInvitationChangeState SnsInvitationChangeState
    {
      get
      {
        return _SnsInvitationChangeState;
      }
      set
      {
        __isset.SnsInvitationChangeState = true;
        this._SnsInvitationChangeState = value;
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
              if (field.Type == TType.Struct) {
                // A new instance is made for each occurrence, so a repeated field 1 replaces the
                // earlier value instead of merging into it.
                SnsInvitationChangeState = new SnsInvitationChangeState();
                SnsInvitationChangeState.Read (ip);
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
        TStruct struc = new TStruct ("SnsInvitationChangeBase");
        op.WriteStructBegin (struc);
        TField field = new TField ();
        // Assigning null through the property still raises the flag, so the null test is what
        // keeps Write from calling into a missing object; such a field is left out.
        if (__isset.SnsInvitationChangeState && SnsInvitationChangeState != null) {
          field.Name = "SnsInvitationChangeState";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin (field);
          SnsInvitationChangeState.Write (op);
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
      public bool SnsInvitationChangeState;
    }
  }
}
