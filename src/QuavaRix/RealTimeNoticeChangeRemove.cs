/*
 * Represents a remove change with no fields of its own. Write emits an empty struct holding only
 * its stop marker, and Read consumes and discards every field it finds until the stop marker, so
 * an instance is left unchanged whatever the input held.
 */
#pragma warning disable 0168
#pragma warning disable 1591
namespace QuavaRix {
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public class RealTimeNoticeChangeRemove : TBase
{
  public RealTimeNoticeChangeRemove()
  {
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
          // With no known IDs, every field goes to Skip, which still consumes nested values so the
          // next field header lines up.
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
      TStruct struc = new TStruct("RealTimeNoticeChangeRemove");
      op.WriteStructBegin(struc);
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
