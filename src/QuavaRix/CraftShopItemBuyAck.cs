/*
 * Holds a result code and six lists of nested change records, and moves them to and from a Thrift
 * protocol stream. The setters raise flags in the private Isset struct; Write emits only flagged
 * fields, and lists only when non-null and non-empty. Read fills properties through those setters,
 * dispatching on field ID and checking the wire type. Field IDs run Result 1, MoneyChangeList 2,
 * TicketChangeList 3, ArtifactChangeList 4, FurnitureChangeList 5, ClothCabinetChangeList 6 and
 * ClothBagChangeList 7; this order differs from the backing fields' declaration order, and the IDs
 * alone fix the wire layout.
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
  public class CraftShopItemBuyAck : AckBase, TBase
  {
    private List<AvatarMoneyChangeBase> _MoneyChangeList;
    private List<ClothBagChangeBase> _ClothBagChangeList;
    private List<ClothCabinetChangeBase> _ClothCabinetChangeList;
    private List<ArtifactChangeBase> _ArtifactChangeList;
    private List<FurnitureChangeBase> _FurnitureChangeList;
    private CraftShopResult _Result;
    private List<TicketChangeBase> _TicketChangeList;
    /// <summary>
    /// Per-property assignment flags, all false until the matching setter runs; Write consults them
    /// rather than checking for default values.
    /// </summary>
    private CraftShopItemBuyAck.Isset __isset;

    public CraftShopResult Result
    {
      get
      {
        return this._Result;
      }
      set
      {
        // Any assignment flags the field, so Write sends even the enum's default value once it has
        // been set explicitly.
        this.__isset.Result = true;
        this._Result = value;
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

    public List<TicketChangeBase> TicketChangeList
    {
      get
      {
        return this._TicketChangeList;
      }
      set
      {
        this.__isset.TicketChangeList = true;
        this._TicketChangeList = value;
      }
    }

    public List<ArtifactChangeBase> ArtifactChangeList
    {
      get
      {
        return this._ArtifactChangeList;
      }
      set
      {
        this.__isset.ArtifactChangeList = true;
        this._ArtifactChangeList = value;
      }
    }

    public List<FurnitureChangeBase> FurnitureChangeList
    {
      get
      {
        return this._FurnitureChangeList;
      }
      set
      {
        this.__isset.FurnitureChangeList = true;
        this._FurnitureChangeList = value;
      }
    }

    public List<ClothCabinetChangeBase> ClothCabinetChangeList
    {
      get
      {
        return this._ClothCabinetChangeList;
      }
      set
      {
        this.__isset.ClothCabinetChangeList = true;
        this._ClothCabinetChangeList = value;
      }
    }

    public List<ClothBagChangeBase> ClothBagChangeList
    {
      get
      {
        return this._ClothBagChangeList;
      }
      set
      {
        this.__isset.ClothBagChangeList = true;
        this._ClothBagChangeList = value;
      }
    }

    public void Read(TProtocol ip)
    {
      // Depth is raised before nested structs are decoded and lowered in the finally block,
      // keeping the counter balanced even when a nested Read throws.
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
          // Dispatch is by numeric ID only, so arrival order does not matter; a field whose type
          // does not match its ID is skipped rather than misread.
          switch (tfield.ID)
          {
            case 1:
              bool flag2 = tfield.Type == TType.I32;
              if (flag2)
              {
                // The cast stores any 32-bit value, including ones that match no declared enum
                // member.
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
                // A new list is allocated on each occurrence, so a repeated ID 2 replaces the
                // earlier list; a count of 0 yields an empty list that is still flagged.
                this.MoneyChangeList = new List<AvatarMoneyChangeBase>();
                TList pproto = ip.ReadListBegin();
                for (int i = 0; i < pproto.Count; i++)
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
            case 3:
              bool flag4 = tfield.Type == TType.List;
              if (flag4)
              {
                // ID 3 fills TicketChangeList the same way; each element's own Read consumes
                // exactly one struct, keeping the stream aligned for the next element.
                this.TicketChangeList = new List<TicketChangeBase>();
                TList pproto2 = ip.ReadListBegin();
                for (int j = 0; j < pproto2.Count; j++)
                {
                  TicketChangeBase ticketChangeBase = new TicketChangeBase();
                  ticketChangeBase.Read(ip);
                  this.TicketChangeList.Add(ticketChangeBase);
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
                // ID 4 fills ArtifactChangeList; a non-list type for this ID is skipped and leaves
                // any earlier list and flag untouched.
                this.ArtifactChangeList = new List<ArtifactChangeBase>();
                TList pproto3 = ip.ReadListBegin();
                for (int k = 0; k < pproto3.Count; k++)
                {
                  ArtifactChangeBase artifactChangeBase = new ArtifactChangeBase();
                  artifactChangeBase.Read(ip);
                  this.ArtifactChangeList.Add(artifactChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 5:
              bool flag6 = tfield.Type == TType.List;
              if (flag6)
              {
                // ID 5 fills FurnitureChangeList with Count freshly constructed records.
                this.FurnitureChangeList = new List<FurnitureChangeBase>();
                TList pproto4 = ip.ReadListBegin();
                for (int l = 0; l < pproto4.Count; l++)
                {
                  FurnitureChangeBase furnitureChangeBase = new FurnitureChangeBase();
                  furnitureChangeBase.Read(ip);
                  this.FurnitureChangeList.Add(furnitureChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 6:
              bool flag7 = tfield.Type == TType.List;
              if (flag7)
              {
                // ID 6 fills ClothCabinetChangeList with the same allocate, read and add sequence.
                this.ClothCabinetChangeList = new List<ClothCabinetChangeBase>();
                TList pproto5 = ip.ReadListBegin();
                for (int m = 0; m < pproto5.Count; m++)
                {
                  ClothCabinetChangeBase clothCabinetChangeBase = new ClothCabinetChangeBase();
                  clothCabinetChangeBase.Read(ip);
                  this.ClothCabinetChangeList.Add(clothCabinetChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 7:
              bool flag8 = tfield.Type == TType.List;
              if (flag8)
              {
                // ID 7 fills ClothBagChangeList; like the other lists, it replaces rather than
                // merges with any earlier value.
                this.ClothBagChangeList = new List<ClothBagChangeBase>();
                TList pproto6 = ip.ReadListBegin();
                for (int n = 0; n < pproto6.Count; n++)
                {
                  ClothBagChangeBase clothBagChangeBase = new ClothBagChangeBase();
                  clothBagChangeBase.Read(ip);
                  this.ClothBagChangeList.Add(clothBagChangeBase);
                }
                ip.ReadListEnd();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            default:
              // Unrecognised IDs are skipped by type, so a message with extra fields still
              // decodes.
              TProtocolUtil.Skip(ip, tfield.Type);
              break;
          }
          // ReadFieldEnd pairs with every non-stop ReadFieldBegin, including the fields that were
          // skipped.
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
        TStruct struc = new TStruct("CraftShopItemBuyAck");
        op.WriteStructBegin(struc);
        // Result is written whenever its flag is set, whatever its value.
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
        // Lists need the flag, a non-null reference and at least one element. For example, an
        // assigned empty MoneyChangeList produces no ID 2 field, and this class's Read on the
        // other end then leaves that property null and unflagged.
        bool flag = this.__isset.MoneyChangeList && this.MoneyChangeList != null && this.MoneyChangeList.Count != 0;
        if (flag)
        {
          TField field2 = new TField();
          field2.Name = "MoneyChangeList";
          field2.Type = TType.List;
          field2.ID = 2;
          op.WriteFieldBegin(field2);
          // The header declares element type Struct and the current count; Read on the other end
          // loops exactly that many times.
          op.WriteListBegin(new TList(TType.Struct, this.MoneyChangeList.Count));
          foreach (AvatarMoneyChangeBase avatarMoneyChangeBase in this.MoneyChangeList)
          {
            avatarMoneyChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // ID 3 follows the same flag, null and empty test before its elements are written.
        bool flag2 = this.__isset.TicketChangeList && this.TicketChangeList != null && this.TicketChangeList.Count != 0;
        if (flag2)
        {
          TField field3 = new TField();
          field3.Name = "TicketChangeList";
          field3.Type = TType.List;
          field3.ID = 3;
          op.WriteFieldBegin(field3);
          op.WriteListBegin(new TList(TType.Struct, this.TicketChangeList.Count));
          foreach (TicketChangeBase ticketChangeBase in this.TicketChangeList)
          {
            ticketChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // ID 4 is written under the same three conditions.
        bool flag3 = this.__isset.ArtifactChangeList && this.ArtifactChangeList != null && this.ArtifactChangeList.Count != 0;
        if (flag3)
        {
          TField field4 = new TField();
          field4.Name = "ArtifactChangeList";
          field4.Type = TType.List;
          field4.ID = 4;
          op.WriteFieldBegin(field4);
          op.WriteListBegin(new TList(TType.Struct, this.ArtifactChangeList.Count));
          foreach (ArtifactChangeBase artifactChangeBase in this.ArtifactChangeList)
          {
            artifactChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // ID 5 is written under the same three conditions.
        bool flag4 = this.__isset.FurnitureChangeList && this.FurnitureChangeList != null && this.FurnitureChangeList.Count != 0;
        if (flag4)
        {
          TField field5 = new TField();
          field5.Name = "FurnitureChangeList";
          field5.Type = TType.List;
          field5.ID = 5;
          op.WriteFieldBegin(field5);
          op.WriteListBegin(new TList(TType.Struct, this.FurnitureChangeList.Count));
          foreach (FurnitureChangeBase furnitureChangeBase in this.FurnitureChangeList)
          {
            furnitureChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // ID 6 is written under the same three conditions.
        bool flag5 = this.__isset.ClothCabinetChangeList && this.ClothCabinetChangeList != null && this.ClothCabinetChangeList.Count != 0;
        if (flag5)
        {
          TField field6 = new TField();
          field6.Name = "ClothCabinetChangeList";
          field6.Type = TType.List;
          field6.ID = 6;
          op.WriteFieldBegin(field6);
          op.WriteListBegin(new TList(TType.Struct, this.ClothCabinetChangeList.Count));
          foreach (ClothCabinetChangeBase clothCabinetChangeBase in this.ClothCabinetChangeList)
          {
            clothCabinetChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // ID 7 is the last field written before the stop marker.
        bool flag6 = this.__isset.ClothBagChangeList && this.ClothBagChangeList != null && this.ClothBagChangeList.Count != 0;
        if (flag6)
        {
          TField field7 = new TField();
          field7.Name = "ClothBagChangeList";
          field7.Type = TType.List;
          field7.ID = 7;
          op.WriteFieldBegin(field7);
          op.WriteListBegin(new TList(TType.Struct, this.ClothBagChangeList.Count));
          foreach (ClothBagChangeBase clothBagChangeBase in this.ClothBagChangeList)
          {
            clothBagChangeBase.Write(op);
          }
          op.WriteListEnd();
          op.WriteFieldEnd();
        }
        // The stop marker ends the struct; Read's loop exits only when it sees this.
        op.WriteFieldStop();
        op.WriteStructEnd();
      }
      finally
      {
        op.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// One flag per property, matching the seven field IDs; as a struct field of the message, the
    /// flags live inside each instance and start out false.
    /// </summary>
    private struct Isset
    {
      public bool Result;

      public bool MoneyChangeList;

      public bool TicketChangeList;

      public bool ArtifactChangeList;

      public bool FurnitureChangeList;

      public bool ClothCabinetChangeList;

      public bool ClothBagChangeList;
    }
  }
}
