/*
 * Holds an ItemRef as a 32-bit integer and a Count as a 16-bit integer under field IDs 1 and 2,
 * and serializes them through a Thrift protocol. Both are value fields, so Write sends each one
 * exactly when its setter has run, zero included, and leaves unflagged ones off.
 */
#pragma warning disable 0168
#pragma warning disable 1591
namespace QuavaRix {
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public class RewardItem : TBase
{
  private int _ItemRef;
  /// <summary>
  /// Count is a short, limited to -32,768 to 32,767.
  /// </summary>
  private short _Count;

  public RewardItem()
  {
  }

  public int ItemRef
  {
    get
    {
      return _ItemRef;
    }
    set
    {
      __isset.ItemRef = true;
      this._ItemRef = value;
    }
  }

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


  private Isset __isset;
  private struct Isset
  {
    public bool ItemRef;
    public bool Count;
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
            // A type mismatch, such as ItemRef arriving as I64, is skipped and leaves ItemRef
            // unflagged, so Write will not send it.
            if (field.Type == TType.I32) {
              ItemRef = ip.ReadI32();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I16) {
              Count = ip.ReadI16();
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
      TStruct struc = new TStruct("RewardItem");
      op.WriteStructBegin(struc);
      TField field = new TField();
      // For example, an item with ItemRef set to 5 and Count never assigned writes only field 1,
      // and a reader then holds Count as 0 with its flag false.
      if (__isset.ItemRef) {
        field.Name = "ItemRef";
        field.Type = TType.I32;
        field.ID = 1;
        op.WriteFieldBegin(field);
        op.WriteI32(ItemRef);
        op.WriteFieldEnd();
      }
      if (__isset.Count) {
        field.Name = "Count";
        field.Type = TType.I16;
        field.ID = 2;
        op.WriteFieldBegin(field);
        op.WriteI16(Count);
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
