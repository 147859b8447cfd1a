/*
 * Carries one optional 32-bit integer as field ID 1 over a Thrift protocol: the setter flags it,
 * Write sends it only when flagged, and Read restores it through the same setter so the flag
 * survives a round trip.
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
  public class CraftShopCompleteNowReq : ReqBase, TBase
  {
    private int _CostCrystalSum;
    private CraftShopCompleteNowReq.Isset __isset;

    public int CostCrystalSum
    {
      get
      {
        return this._CostCrystalSum;
      }
      set
      {
        this.__isset.CostCrystalSum = true;
        this._CostCrystalSum = value;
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
          // Only ID 1 with type I32 is decoded; any other ID, or ID 1 with a different type, is
          // skipped so the loop stays aligned on the next field header.
          if (id == 1)
          {
            bool flag2 = tfield.Type == TType.I32;
            if (flag2)
            {
              this.CostCrystalSum = ip.ReadI32();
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
        TStruct struc = new TStruct("CraftShopCompleteNowReq");
        op.WriteStructBegin(struc);
        // An assigned 0 and an unassigned value both hold 0; only this flag tells them apart, and
        // field 1 is sent only when the flag is set.
        bool costCrystalSum = this.__isset.CostCrystalSum;
        if (costCrystalSum)
        {
          TField field = new TField();
          field.Name = "CostCrystalSum";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32(this.CostCrystalSum);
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
      public bool CostCrystalSum;
    }
  }
}
