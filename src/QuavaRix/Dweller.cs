/*
 * Describes one dweller's state as a Thrift struct: two integer references, an action state enum
 * and the time its action reward started. Each setter marks its field in the private Isset flags.
 * Write sends fields 1 to 4 only when flagged, and Read restores them through the setters. The
 * timestamp travels as the DateTime tick count in an i64, so both ends must agree on that
 * encoding.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class Dweller : Thrift.Protocol.TBase
  {
    private int _DwellerGroupRef;
    private int _DwellerRef;
    private DwellerActionState _ActionState;
    /// <summary>
    /// Only the Ticks are serialized, not the DateTime Kind, so a UTC value comes back from Read
    /// with Kind Unspecified.
    /// </summary>
    private DateTime _ActionRewardStartAt;

    public int DwellerGroupRef
    {
      get
      {
        return _DwellerGroupRef;
      }
      set
      {
        __isset.DwellerGroupRef = true;
        this._DwellerGroupRef = value;
      }
    }

    public int DwellerRef
    {
      get
      {
        return _DwellerRef;
      }
      set
      {
        __isset.DwellerRef = true;
        this._DwellerRef = value;
      }
    }

    /// <summary>
    /// 
    /// <seealso cref="DwellerActionState"/>
    /// </summary>
    public DwellerActionState ActionState
    {
      get
      {
        return _ActionState;
      }
      set
      {
        __isset.ActionState = true;
        this._ActionState = value;
      }
    }

    public DateTime ActionRewardStartAt
    {
      get
      {
        return _ActionRewardStartAt;
      }
      set
      {
        __isset.ActionRewardStartAt = true;
        this._ActionRewardStartAt = value;
      }
    }

    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I32) {
                DwellerGroupRef = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I32) {
                DwellerRef = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I32) {
                // The cast has no validation, so a number outside DwellerActionState's members is
                // stored unchanged.
                ActionState = (DwellerActionState)iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I64) {
                // new DateTime throws ArgumentOutOfRangeException for a tick count below zero or
                // above DateTime.MaxValue.Ticks, and the exception leaves Read through the finally
                // block. For example, 0 decodes to DateTime.MinValue.
                ActionRewardStartAt = new DateTime(iprot.ReadI64());
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Dweller");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Fields are written in ID order, each guarded by its own flag. A partly filled Dweller
        // sends only what was assigned, and an unset field is absent on the reader's side rather
        // than sent as zero.
        if (__isset.DwellerGroupRef) {
          field.Name = "DwellerGroupRef";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DwellerGroupRef);
          oprot.WriteFieldEnd();
        }
        if (__isset.DwellerRef) {
          field.Name = "DwellerRef";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DwellerRef);
          oprot.WriteFieldEnd();
        }
        if (__isset.ActionState) {
          field.Name = "ActionState";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32((int)ActionState);
          oprot.WriteFieldEnd();
        }
        if (__isset.ActionRewardStartAt) {
          field.Name = "ActionRewardStartAt";
          field.Type = Thrift.Protocol.TType.I64;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          // Writes the raw Ticks to match the new DateTime(ticks) in Read; changing either side
          // alone breaks the round trip.
          oprot.WriteI64(ActionRewardStartAt.Ticks);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// There is one flag per field, and each stays false until its matching setter runs.
    /// </summary>
    private Isset __isset;
    private struct Isset {
      public bool DwellerGroupRef;
      public bool DwellerRef;
      public bool ActionState;
      public bool ActionRewardStartAt;
    }
  }
}
