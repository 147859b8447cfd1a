/*
 * Carries a new dweller action capacity as a 16-bit value in Thrift field 1 of type i16. The
 * setter marks the field, Write sends it only when marked, and Read fills it through the setter.
 */
using System;
using QuavaRix;

namespace QuavaRix
{
  public class DwellerActionChangeCapacity : Thrift.Protocol.TBase
  {
    /// <summary>
    /// The range is that of short, from -32768 to 32767, so whoever assigns a wider value must
    /// narrow it first.
    /// </summary>
    private short _DwellerActionCapacity;

    public short DwellerActionCapacity
    {
      get
      {
        return _DwellerActionCapacity;
      }
      set
      {
        __isset.DwellerActionCapacity = true;
        this._DwellerActionCapacity = value;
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
              if (field.Type == Thrift.Protocol.TType.I16) {
                // A capacity sent as i32 or any other type is skipped rather than narrowed, so the
                // property stays unset.
                DwellerActionCapacity = iprot.ReadI16();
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DwellerActionChangeCapacity");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.DwellerActionCapacity) {
          field.Name = "DwellerActionCapacity";
          field.Type = Thrift.Protocol.TType.I16;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          // Written as i16 to match the type check in Read; changing one side alone makes the
          // reader skip the value.
          oprot.WriteI16(DwellerActionCapacity);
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
      public bool DwellerActionCapacity;
    }
  }
}
