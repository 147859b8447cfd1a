/*
 * Holds one change entry with two optional slots, an add change under field ID 1 and a remove
 * change under field ID 2, and serializes it through each slot's own Read and Write. Nothing here
 * keeps the slots exclusive: both, one or neither may be set, and Write emits each one that is
 * flagged and non-null. Read fills whichever slots appear, so a consumer has to check both for
 * null.
 */
#pragma warning disable 0168
#pragma warning disable 1591
namespace QuavaRix {
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public class RealTimeNoticeChangeBase : TBase
{
  private RealTimeNoticeChangeAdd _RealTimeNoticeChangeAdd;
  private RealTimeNoticeChangeRemove _RealTimeNoticeChangeRemove;

  public RealTimeNoticeChangeBase()
  {
  }

  public RealTimeNoticeChangeAdd RealTimeNoticeChangeAdd
  {
    get
    {
      return _RealTimeNoticeChangeAdd;
    }
    set
    {
      __isset.RealTimeNoticeChangeAdd = true;
      this._RealTimeNoticeChangeAdd = value;
    }
  }

  public RealTimeNoticeChangeRemove RealTimeNoticeChangeRemove
  {
    get
    {
      return _RealTimeNoticeChangeRemove;
    }
    set
    {
      __isset.RealTimeNoticeChangeRemove = true;
      this._RealTimeNoticeChangeRemove = value;
    }
  }


  /// <summary>
  /// Flags are raised by the setters, including the assignments made from Read.
  /// </summary>
  private Isset __isset;
  private struct Isset
  {
    public bool RealTimeNoticeChangeAdd;
    public bool RealTimeNoticeChangeRemove;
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
            if (field.Type == TType.Struct) {
              // Read starts from a new instance each time field 1 appears, so an earlier add in
              // the same struct is replaced rather than merged.
              this.RealTimeNoticeChangeAdd = new RealTimeNoticeChangeAdd();
              this.RealTimeNoticeChangeAdd.Read(ip);
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              // A remove change has no fields, so its Read only skips whatever the nested struct
              // holds up to its stop marker.
              this.RealTimeNoticeChangeRemove = new RealTimeNoticeChangeRemove();
              this.RealTimeNoticeChangeRemove.Read(ip);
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
      TStruct struc = new TStruct("RealTimeNoticeChangeBase");
      op.WriteStructBegin(struc);
      TField field = new TField();
      // The order of the two blocks fixes the wire order, add before remove; Read accepts either
      // order because it switches on the ID.
      if (this.RealTimeNoticeChangeAdd != null && __isset.RealTimeNoticeChangeAdd) {
        field.Name = "RealTimeNoticeChangeAdd";
        field.Type = TType.Struct;
        field.ID = 1;
        op.WriteFieldBegin(field);
        this.RealTimeNoticeChangeAdd.Write(op);
        op.WriteFieldEnd();
      }
      if (this.RealTimeNoticeChangeRemove != null && __isset.RealTimeNoticeChangeRemove) {
        field.Name = "RealTimeNoticeChangeRemove";
        field.Type = TType.Struct;
        field.ID = 2;
        op.WriteFieldBegin(field);
        this.RealTimeNoticeChangeRemove.Write(op);
        op.WriteFieldEnd();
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
