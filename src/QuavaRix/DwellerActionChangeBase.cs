/*
 * Wraps one dweller action change and holds up to two nested structs: a capacity change (field 1)
 * and a state change (field 2). Read builds each nested object and hands the protocol to that
 * object's Read. Write calls the nested Write, so the nested types define the inner layout. The
 * lists in the ack and notification messages carry instances of this type.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionChangeBase : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Both slots may be set at once; nothing in this type makes them exclusive.
    /// </summary>
    private DwellerActionChangeCapacity _DwellerActionChangeCapacity;
    private DwellerActionChangeState _DwellerActionChangeState;

    public DwellerActionChangeCapacity DwellerActionChangeCapacity
    {
      get
      {
        return _DwellerActionChangeCapacity;
      }
      set
      {
        __isset.DwellerActionChangeCapacity = true;
        this._DwellerActionChangeCapacity = value;
      }
    }

    public DwellerActionChangeState DwellerActionChangeState
    {
      get
      {
        return _DwellerActionChangeState;
      }
      set
      {
        __isset.DwellerActionChangeState = true;
        this._DwellerActionChangeState = value;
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
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // A new object is created for each occurrence, so if field 1 is repeated in one
                // message, only the last one read is kept.
                DwellerActionChangeCapacity = new DwellerActionChangeCapacity();
                DwellerActionChangeCapacity.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // As with field 1, a type other than Struct is skipped, and DwellerActionChangeState
              // is left untouched.
              if (field.Type == Thrift.Protocol.TType.Struct) {
                DwellerActionChangeState = new DwellerActionChangeState();
                DwellerActionChangeState.Read(iprot);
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionChangeBase");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Writing needs both a non-null object and a set flag, so assigning null through the
        // setter writes nothing for field 1.
        if (DwellerActionChangeCapacity != null && __isset.DwellerActionChangeCapacity) {
          field.Name = "DwellerActionChangeCapacity";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          // The nested Write adds its own begin, fields, stop and end inside this field and raises
          // the depth counter one more level.
          DwellerActionChangeCapacity.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (DwellerActionChangeState != null && __isset.DwellerActionChangeState) {
          field.Name = "DwellerActionChangeState";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          DwellerActionChangeState.Write(oprot);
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

    private Isset __isset;
    private struct Isset {
      public bool DwellerActionChangeCapacity;
      public bool DwellerActionChangeState;
    }
  }
}
