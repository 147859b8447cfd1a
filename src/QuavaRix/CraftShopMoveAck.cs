/*
 * Holds a result code and one list of nested change records, and serializes them over a Thrift
 * protocol as IDs 1 and 2. The setters flag assigned properties; Write emits only flagged fields,
 * and the list only when it is also non-null and non-empty. Read assigns through the setters, so
 * decoded fields come back flagged.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRix
{
  public class CraftShopMoveAck : AckBase, TBase
  {
    private List<CraftShopChangeBase> _CraftShopChangeList;
    private CraftShopResult _Result;
    private CraftShopMoveAck.Isset __isset;

    public CraftShopResult Result
    {
      get
      {
        return this._Result;
      }
      set
      {
        this.__isset.Result = true;
        this._Result = value;
      }
    }

    public List<CraftShopChangeBase> CraftShopChangeList
    {
      get
      {
        return this._CraftShopChangeList;
      }
      set
      {
        this.__isset.CraftShopChangeList = true;
        this._CraftShopChangeList = value;
      }
    }

    public void Read(TProtocol ip)
    {
      // The finally block lowers the depth again, keeping the protocol's counter balanced if
      // decoding throws part-way.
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
          switch (tfield.ID)
          {
            case 1:
              bool flag2 = tfield.Type == TType.I32;
              if (flag2)
              {
                // The cast keeps any 32-bit code, including values outside the enum's declared
                // members.
                this.Result = (CraftShopResult)ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 2:
              bool flag3 = tfield.Type == TType.List;
              if (flag3)
              {
                // A fresh list is allocated on each occurrence, so a repeated ID 2 replaces the
                // earlier list; a count of 0 leaves an empty, flagged list.
                this.CraftShopChangeList = new List<CraftShopChangeBase>();
                TList pproto = ip.ReadListBegin();
                for (int i = 0; i < pproto.Count; i++)
                {
                  CraftShopChangeBase craftShopChangeBase = new CraftShopChangeBase();
                  craftShopChangeBase.Read(ip);
                  this.CraftShopChangeList.Add(craftShopChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            default:
              // Unknown IDs, and known IDs with an unexpected type, are skipped so decoding
              // continues with the next field.
              TProtocolUtil.Skip(ip, tfield.Type);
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("CraftShopMoveAck");
        op.WriteStructBegin(struc);
        // Result is sent whenever assigned, even when it holds the enum's default value.
        bool result = this.__isset.Result;
        if (result)
        {
          TField field = new TField();
          field.Name = "Result";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32((int)this.Result);
          op.WriteFieldEnd();
        }
        // An empty or null list is not written, so a reader using this Read sees the property as
        // null and unflagged rather than as an empty list.
        bool flag = this.__isset.CraftShopChangeList && this.CraftShopChangeList != null && this.CraftShopChangeList.Count != 0;
        if (flag)
        {
          TField field2 = new TField();
          field2.Name = "CraftShopChangeList";
          field2.Type = TType.List;
          field2.ID = 2;
          op.WriteFieldBegin(field2);
          op.WriteListBegin(new TList(TType.Struct, this.CraftShopChangeList.Count));
          foreach (CraftShopChangeBase craftShopChangeBase in this.CraftShopChangeList)
          {
            craftShopChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // Stop ends the struct and is what Read's loop waits for.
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
      public bool Result;

      public bool CraftShopChangeList;
    }
  }
}
