/*
 * Records a new action state for a dweller group: an integer group reference (field 1) and a
 * DwellerActionState enum (field 2), both sent as i32. DwellerActionChangeBase holds it as its
 * field 2. Setters flag the fields, Write sends only the flagged ones in ID order, and Read fills
 * them through the setters.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionChangeState : Thrift.Protocol.TBase
  {
    private int _DwellerGroupRef;
    /// <summary>
    /// Stored as an enum but sent as its integer value, so the enum members must keep their numbers
    /// for peers to agree.
    /// </summary>
    private DwellerActionState _ActionState;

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
        // The flag is set even for the default enum value, so an explicitly set default is sent.
        __isset.ActionState = true;
        this._ActionState = value;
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
                // Nothing checks that the integer names a defined member, so unknown values pass
                // through.
                ActionState = (DwellerActionState)iprot.ReadI32();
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionChangeState");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // An unset field is left out entirely, and after Read the receiver's property holds its
        // default of 0.
        if (__isset.DwellerGroupRef) {
          field.Name = "DwellerGroupRef";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DwellerGroupRef);
          oprot.WriteFieldEnd();
        }
        if (__isset.ActionState) {
          field.Name = "ActionState";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32((int)ActionState);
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
    /// The flags are private, so callers cannot tell an explicit 0 from an omitted field; only
    /// Write reads them.
    /// </summary>
    private Isset __isset;
    private struct Isset {
      public bool DwellerGroupRef;
      public bool ActionState;
    }
  }
}
