/*
 * Holds a result code and three lists of nested change records, and converts them to and from a
 * Thrift protocol stream. Each property setter raises a matching flag in the private Isset struct.
 * Write checks those flags, so only assigned fields are emitted. Read assigns through the same
 * setters, so decoded fields come back flagged. Read accepts fields in any order, keyed by field
 * ID and checked against the wire type, while Write emits them in ID order 1 to 4 and then a stop
 * marker. Each nested record reads and writes itself through its own Read and Write.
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
  public class CraftShopCompleteNowAck : AckBase, TBase
  {
    private List<AvatarMoneyChangeBase> _MoneyChangeList;
    private List<CraftShopChangeBase> _CraftShopChangeList;
    private CraftShopResult _Result;
    private List<MoneyAchieveEventChangeBase> _MoneyAchieveEventChangeList;
    /// <summary>
    /// Value-type flag set, all false on construction, recording which properties have been
    /// assigned through a setter; a list property can be flagged yet still null when null was
    /// assigned.
    /// </summary>
    private CraftShopCompleteNowAck.Isset __isset;

    public CraftShopResult Result
    {
      get
      {
        return this._Result;
      }
      set
      {
        // The flag is raised for any assigned value, including the enum's default, so Write sends
        // field 1 after any assignment; an untouched Result is never sent even though it reads
        // back as the default.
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

    public List<AvatarMoneyChangeBase> MoneyChangeList
    {
      get
      {
        return this._MoneyChangeList;
      }
      set
      {
        this.__isset.MoneyChangeList = true;
        this._MoneyChangeList = value;
      }
    }

    public List<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
    {
      get
      {
        return this._MoneyAchieveEventChangeList;
      }
      set
      {
        this.__isset.MoneyAchieveEventChangeList = true;
        this._MoneyAchieveEventChangeList = value;
      }
    }

    public void Read(TProtocol ip)
    {
      // Depth is raised before any nested struct is read and lowered in the finally block, so an
      // exception thrown while decoding still leaves the protocol's depth counter balanced.
      ip.IncrementRecursionDepth();
      try
      {
        TField tfield;
        ip.ReadStructBegin();
        while (true)
        {
          tfield = ip.ReadFieldBegin();
          // A Stop field ends the struct; every other header is followed by a payload that must be
          // consumed or skipped before the next header can be read.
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
                // The cast accepts any 32-bit value without checking it against the enum's
                // declared members, so an unlisted code is stored as is.
                this.Result = (CraftShopResult)ip.ReadI32();
              }
              else
              {
                // Field 1 arriving with a non-I32 type is skipped, leaving Result and its flag
                // unchanged.
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 2:
              bool flag3 = tfield.Type == TType.List;
              if (flag3)
              {
                // A fresh list is allocated on each occurrence, so if ID 2 appears twice the
                // second list replaces the first instead of appending; a count of 0 leaves an
                // empty but flagged list.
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
            case 3:
              bool flag4 = tfield.Type == TType.List;
              if (flag4)
              {
                // Same pattern for ID 3: a new list is built from Count nested records, each
                // consuming exactly one struct from the stream.
                this.MoneyChangeList = new List<AvatarMoneyChangeBase>();
                TList pproto2 = ip.ReadListBegin();
                for (int j = 0; j < pproto2.Count; j++)
                {
                  AvatarMoneyChangeBase avatarMoneyChangeBase = new AvatarMoneyChangeBase();
                  avatarMoneyChangeBase.Read(ip);
                  this.MoneyChangeList.Add(avatarMoneyChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 4:
              bool flag5 = tfield.Type == TType.List;
              if (flag5)
              {
                // Same pattern for ID 4; a mismatched type for this ID is skipped and keeps any
                // earlier list and flag.
                this.MoneyAchieveEventChangeList = new List<MoneyAchieveEventChangeBase>();
                TList pproto3 = ip.ReadListBegin();
                for (int k = 0; k < pproto3.Count; k++)
                {
                  MoneyAchieveEventChangeBase moneyAchieveEventChangeBase = new MoneyAchieveEventChangeBase();
                  moneyAchieveEventChangeBase.Read(ip);
                  this.MoneyAchieveEventChangeList.Add(moneyAchieveEventChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            default:
              // Unknown IDs are skipped by their wire type, so a message that carries extra fields
              // still decodes.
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
        TStruct struc = new TStruct("CraftShopCompleteNowAck");
        op.WriteStructBegin(struc);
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
        // A list is written only when it is flagged, non-null and has at least one element. For
        // example, assigning an empty list writes nothing for ID 2, and a reader using this Read
        // then leaves the property null and unflagged rather than empty.
        bool flag = this.__isset.CraftShopChangeList && this.CraftShopChangeList != null && this.CraftShopChangeList.Count != 0;
        if (flag)
        {
          TField field2 = new TField();
          field2.Name = "CraftShopChangeList";
          field2.Type = TType.List;
          field2.ID = 2;
          op.WriteFieldBegin(field2);
          // The list header carries element type Struct and the current count; the reader's loop
          // relies on exactly that many elements following.
          op.WriteListBegin(new TList(TType.Struct, this.CraftShopChangeList.Count));
          foreach (CraftShopChangeBase craftShopChangeBase in this.CraftShopChangeList)
          {
            craftShopChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        bool flag2 = this.__isset.MoneyChangeList && this.MoneyChangeList != null && this.MoneyChangeList.Count != 0;
        if (flag2)
        {
          TField field3 = new TField();
          field3.Name = "MoneyChangeList";
          field3.Type = TType.List;
          field3.ID = 3;
          op.WriteFieldBegin(field3);
          op.WriteListBegin(new TList(TType.Struct, this.MoneyChangeList.Count));
          foreach (AvatarMoneyChangeBase avatarMoneyChangeBase in this.MoneyChangeList)
          {
            avatarMoneyChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        bool flag3 = this.__isset.MoneyAchieveEventChangeList && this.MoneyAchieveEventChangeList != null && this.MoneyAchieveEventChangeList.Count != 0;
        if (flag3)
        {
          TField field4 = new TField();
          field4.Name = "MoneyAchieveEventChangeList";
          field4.Type = TType.List;
          field4.ID = 4;
          op.WriteFieldBegin(field4);
          op.WriteListBegin(new TList(TType.Struct, this.MoneyAchieveEventChangeList.Count));
          foreach (MoneyAchieveEventChangeBase moneyAchieveEventChangeBase in this.MoneyAchieveEventChangeList)
          {
            moneyAchieveEventChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // The stop marker is what Read loops until; without it a reader would treat the following
        // bytes as another field header.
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

      public bool MoneyChangeList;

      public bool MoneyAchieveEventChangeList;
    }
  }
}
