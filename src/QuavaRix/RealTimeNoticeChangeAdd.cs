/*
 * Wraps one RealTimeNotice as field 1 of its own struct and hands the nested read and write to
 * that notice's Read and Write. The setter flags the field, and Write sends it only when it is
 * both flagged and non-null, so assigning null yields an empty struct.
 */
#pragma warning disable 0168
#pragma warning disable 1591
namespace QuavaRix {
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public class RealTimeNoticeChangeAdd : TBase
{
  private RealTimeNotice _NewRealTimeNotice;

  public RealTimeNoticeChangeAdd()
  {
  }

  public RealTimeNotice NewRealTimeNotice
  {
    get
    {
      return _NewRealTimeNotice;
    }
    set
    {
      __isset.NewRealTimeNotice = true;
      this._NewRealTimeNotice = value;
    }
  }


  private Isset __isset;
  private struct Isset
  {
    public bool NewRealTimeNotice;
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
              // A new notice is built for each field 1 met, so a repeated field keeps the last
              // one; its own Read consumes the nested struct up to its stop marker.
              NewRealTimeNotice = new RealTimeNotice();
              NewRealTimeNotice.Read(ip);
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
      TStruct struc = new TStruct("RealTimeNoticeChangeAdd");
      op.WriteStructBegin(struc);
      TField field = new TField();
      // The flag alone is not enough, because assigning null also raises it; the null check keeps
      // the Write call below from running on null.
      if (NewRealTimeNotice != null && __isset.NewRealTimeNotice) {
        field.Name = "NewRealTimeNotice";
        field.Type = TType.Struct;
        field.ID = 1;
        op.WriteFieldBegin(field);
        NewRealTimeNotice.Write(op);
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
