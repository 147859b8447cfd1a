/*
 * Carries a nested position struct (ID 1) and a direction enum (ID 2) over a Thrift protocol. The
 * setters flag each property; Write sends the position only when it is flagged and non-null, and
 * the direction whenever it is flagged. Read allocates a new position object and lets it decode
 * itself, then flags it through the setter.
 */
using Facebook.Unity;
using QuavaRix.Blueprint;
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRix
{
  public class CraftShopMoveReq : ReqBase, TBase
  {
    private GrPos _Pos;
    private QuavaRix.Blueprint.Direction _Direction;
    private CraftShopMoveReq.Isset __isset;

    public GrPos Pos
    {
      get
      {
        return this._Pos;
      }
      set
      {
        this.__isset.Pos = true;
        this._Pos = value;
      }
    }

    public QuavaRix.Blueprint.Direction Direction
    {
      get
      {
        return this._Direction;
      }
      set
      {
        this.__isset.Direction = true;
        this._Direction = value;
      }
    }

    public void Read(TProtocol ip)
    {
      // Depth is raised around the nested position read and restored in finally, even when that
      // read throws.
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
              bool flag2 = tfield.Type == TType.Struct;
              if (flag2)
              {
                // The position is replaced with a new object before decoding, so any earlier
                // instance held by the caller is not modified.
                this.Pos = new GrPos();
                this.Pos.Read(ip);
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            case 2:
              bool flag3 = tfield.Type == TType.I32;
              if (flag3)
              {
                // The cast keeps any 32-bit value, whether or not it names a declared member.
                this.Direction = (QuavaRix.Blueprint.Direction)ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, tfield.Type);
              }
              break;
            default:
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
        TStruct struc = new TStruct("CraftShopMoveReq");
        op.WriteStructBegin(struc);
        // Assigning null to Pos still raises its flag, but the null test here leaves field 1 out,
        // so the reader sees Pos as unset.
        bool flag = this.__isset.Pos && this.Pos != null;
        if (flag)
        {
          TField field = new TField();
          field.Name = "Pos";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin(field);
          this.Pos.Write(op);
          op.WriteFieldEnd();
        }
        // Direction is a value type, so only its flag decides whether field 2 is sent; an
        // unassigned direction is omitted even though it reads as the enum default.
        bool direction = this.__isset.Direction;
        if (direction)
        {
          TField field2 = new TField();
          field2.Name = "Direction";
          field2.Type = TType.I32;
          field2.ID = 2;
          op.WriteFieldBegin(field2);
          op.WriteI32((int)this.Direction);
          op.WriteFieldEnd();
        }
        // The stop marker ends the struct and lets Read's loop exit.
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
      public bool Pos;

      public bool Direction;
    }
  }
}
