/*
 * Carries one optional 32-bit integer as field ID 1 over a Thrift protocol; the setter flags it,
 * Write sends it only when flagged, and Read restores it through the setter so the flag is set
 * after decoding.
 */
using Facebook.Unity;
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRix
{
  public class CraftShopItemBuyReq : ReqBase, TBase
  {
    private int _CraftDesignRef;
    private CraftShopItemBuyReq.Isset __isset;

    public int CraftDesignRef
    {
      get
      {
        return this._CraftDesignRef;
      }
      set
      {
        this.__isset.CraftDesignRef = true;
        this._CraftDesignRef = value;
      }
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField tfield;
        ip.ReadStructBegin();
        while (true)
        {
          tfield = ip.ReadFieldBegin();
          bool flag = tfield.Type == TType.Stop;
          if (flag)
          {
            break;
          }
          short id = tfield.ID;
          // Only ID 1 with type I32 is decoded; other IDs, or ID 1 with another type, are skipped
          // so the next header is read from the right position.
          if (id == 1)
          {
            bool flag2 = tfield.Type == TType.I32;
            if (flag2)
            {
              this.CraftDesignRef = ip.ReadI32();
            }
            else
            {
              TProtocolUtil.Skip(ip, tfield.Type);
            }
          }
          else
          {
            TProtocolUtil.Skip(ip, tfield.Type);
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("CraftShopItemBuyReq");
        op.WriteStructBegin(struc);
        // An unassigned value and an assigned 0 both hold 0, so this flag alone decides whether
        // field 1 is sent.
        bool craftDesignRef = this.__isset.CraftDesignRef;
        if (craftDesignRef)
        {
          TField field = new TField();
          field.Name = "CraftDesignRef";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32(this.CraftDesignRef);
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

    private struct Isset
    {
      public bool CraftDesignRef;
    }
  }
}
