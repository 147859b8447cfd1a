/*
 * Serializes an action message made of eleven optional nested route structs, with wire IDs 1
 * through 11 in declaration order. Read loops over incoming fields; for each known ID with a
 * Struct wire type, it creates the matching route object and lets that object's Read consume the
 * nested data, while unknown IDs and mismatched types are skipped. Write walks the same eleven
 * slots in ID order and emits each one whose Isset flag is raised and whose value is non-null,
 * then the stop marker. The code puts no limit on how many slots are filled at once, so any
 * combination round-trips.
 */
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  public class SpawnAction : TBase
  {
    /// <summary>
    /// All eleven route references start null and stay null on decode unless their field arrives in
    /// the stream.
    /// </summary>
    private FurnitureSitRoute _FurnitureSit;
    private FurnitureLieRoute _FurnitureLie;
    private FurniturePlayRoute _FurniturePlay;
    private FieldDecoSitRoute _FieldDecoSit;
    private FieldDecoLieRoute _FieldDecoLie;
    private FieldDecoPlayRoute _FieldDecoPlay;
    private PondFishingRoute _PondFishingCast;
    private UpdateStateRoute _UpdateState;
    private FacilitySitRoute _FacilitySit;
    private FacilityLieRoute _FacilityLie;
    private FacilityPlayRoute _FacilityPlay;

    /// <summary>
    /// One flag per slot, raised by the matching setter; Write needs both the flag and a non-null
    /// value to emit a slot.
    /// </summary>
    private Isset __isset;
    /// <summary>
    /// The getter returns the stored reference itself, so changes made to the returned route affect
    /// what Write later sends.
    /// </summary>
    public FurnitureSitRoute FurnitureSit
    {
      get
      {
        return _FurnitureSit;
      }
      set
      {
        // Every setter raises its flag unconditionally, even for null, so clearing a slot by
        // assigning null relies on the null check in Write to keep it off the wire.
        __isset.FurnitureSit = true;
        this._FurnitureSit = value;
      }
    }

    public FurnitureLieRoute FurnitureLie
    {
      get
      {
        return _FurnitureLie;
      }
      set
      {
        __isset.FurnitureLie = true;
        this._FurnitureLie = value;
      }
    }

    public FurniturePlayRoute FurniturePlay
    {
      get
      {
        return _FurniturePlay;
      }
      set
      {
        __isset.FurniturePlay = true;
        this._FurniturePlay = value;
      }
    }

    public FieldDecoSitRoute FieldDecoSit
    {
      get
      {
        return _FieldDecoSit;
      }
      set
      {
        __isset.FieldDecoSit = true;
        this._FieldDecoSit = value;
      }
    }

    public FieldDecoLieRoute FieldDecoLie
    {
      get
      {
        return _FieldDecoLie;
      }
      set
      {
        __isset.FieldDecoLie = true;
        this._FieldDecoLie = value;
      }
    }

    public FieldDecoPlayRoute FieldDecoPlay
    {
      get
      {
        return _FieldDecoPlay;
      }
      set
      {
        __isset.FieldDecoPlay = true;
        this._FieldDecoPlay = value;
      }
    }

    public PondFishingRoute PondFishingCast
    {
      get
      {
        return _PondFishingCast;
      }
      set
      {
        __isset.PondFishingCast = true;
        this._PondFishingCast = value;
      }
    }

    public UpdateStateRoute UpdateState
    {
      get
      {
        return _UpdateState;
      }
      set
      {
        __isset.UpdateState = true;
        this._UpdateState = value;
      }
    }

    public FacilitySitRoute FacilitySit
    {
      get
      {
        return _FacilitySit;
      }
      set
      {
        __isset.FacilitySit = true;
        this._FacilitySit = value;
      }
    }

    public FacilityLieRoute FacilityLie
    {
      get
      {
        return _FacilityLie;
      }
      set
      {
        __isset.FacilityLie = true;
        this._FacilityLie = value;
      }
    }

    public FacilityPlayRoute FacilityPlay
    {
      get
      {
        return _FacilityPlay;
      }
      set
      {
        __isset.FacilityPlay = true;
        this._FacilityPlay = value;
      }
    }

    public void Read (TProtocol ip)
    {
      // Incremented before any nested Read and decremented in finally, so the protocol's depth
      // counter stays balanced when a nested route throws partway through.
      ip.IncrementRecursionDepth ();
      try {
        TField field;
        ip.ReadStructBegin ();
        while (true)
        {
          field = ip.ReadFieldBegin ();
          // The stop marker is this loop's only exit.
          if (field.Type == TType.Stop) { 
            break;
          }
          // These IDs must stay in step with the IDs Write assigns; changing one side alone would
          // make a slot decode into the wrong property or be skipped.
          switch (field.ID)
          {
            case 1:
              // Only a Struct wire type is accepted; any other type for a known ID is skipped,
              // leaving that property and its flag untouched.
              if (field.Type == TType.Struct) {
                // A new route object is made for each occurrence; if the same ID arrives twice,
                // the later one replaces the earlier.
                FurnitureSit = new FurnitureSitRoute();
                FurnitureSit.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct) {
                FurnitureLie = new FurnitureLieRoute();
                FurnitureLie.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                FurniturePlay = new FurniturePlayRoute();
                FurniturePlay.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                FieldDecoSit = new FieldDecoSitRoute();
                FieldDecoSit.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Struct) {
                FieldDecoLie = new FieldDecoLieRoute();
                FieldDecoLie.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Struct) {
                FieldDecoPlay = new FieldDecoPlayRoute();
                FieldDecoPlay.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.Struct) {
                // ID 7 fills the PondFishingCast property, whose type is PondFishingRoute; Write
                // uses the same name and ID.
                PondFishingCast = new PondFishingRoute();
                PondFishingCast.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.Struct) {
                UpdateState = new UpdateStateRoute();
                UpdateState.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 9:
              if (field.Type == TType.Struct) {
                FacilitySit = new FacilitySitRoute();
                FacilitySit.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.Struct) {
                FacilityLie = new FacilityLieRoute();
                FacilityLie.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.Struct) {
                FacilityPlay = new FacilityPlayRoute();
                FacilityPlay.Read (ip);
              } else { 
                TProtocolUtil.Skip (ip, field.Type);
              }
              break;
            // Unknown IDs, such as 12, are skipped by their declared type so the remaining fields
            // still decode.
            default: 
              TProtocolUtil.Skip (ip, field.Type);
              break;
          }
          ip.ReadFieldEnd ();
        }
        // Reached only after the stop marker, closing the struct opened by ReadStructBegin.
        ip.ReadStructEnd ();
      }
      finally {
        ip.DecrementRecursionDepth ();
      }
    }

    public void Write (TProtocol op)
    {
      op.IncrementRecursionDepth ();
      try {
        // The struct name is recorded only by protocols that keep names; field IDs are what Read
        // matches on.
        TStruct struc = new TStruct ("SpawnAction");
        op.WriteStructBegin (struc);
        // One TField is reused for every slot; each block overwrites name, type and ID before
        // WriteFieldBegin, so no value carries over from a previous slot.
        TField field = new TField ();
        // Example: with only FurnitureSit and UpdateState assigned non-null, Write emits ID 1,
        // then ID 8, then the stop marker, and Read on that output fills just those two
        // properties.
        if (__isset.FurnitureSit && FurnitureSit != null) {
          field.Name = "FurnitureSit";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin (field);
          // The nested Write emits its own fields and stop marker, and this slot's field stays
          // open until WriteFieldEnd.
          FurnitureSit.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FurnitureLie && FurnitureLie != null) {
          field.Name = "FurnitureLie";
          field.Type = TType.Struct;
          field.ID = 2;
          op.WriteFieldBegin (field);
          FurnitureLie.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FurniturePlay && FurniturePlay != null) {
          field.Name = "FurniturePlay";
          field.Type = TType.Struct;
          field.ID = 3;
          op.WriteFieldBegin (field);
          FurniturePlay.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FieldDecoSit && FieldDecoSit != null) {
          field.Name = "FieldDecoSit";
          field.Type = TType.Struct;
          field.ID = 4;
          op.WriteFieldBegin (field);
          FieldDecoSit.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FieldDecoLie && FieldDecoLie != null) {
          field.Name = "FieldDecoLie";
          field.Type = TType.Struct;
          field.ID = 5;
          op.WriteFieldBegin (field);
          FieldDecoLie.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FieldDecoPlay && FieldDecoPlay != null) {
          field.Name = "FieldDecoPlay";
          field.Type = TType.Struct;
          field.ID = 6;
          op.WriteFieldBegin (field);
          FieldDecoPlay.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.PondFishingCast && PondFishingCast != null) {
          field.Name = "PondFishingCast";
          field.Type = TType.Struct;
          field.ID = 7;
          op.WriteFieldBegin (field);
          PondFishingCast.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.UpdateState && UpdateState != null) {
          field.Name = "UpdateState";
          field.Type = TType.Struct;
          field.ID = 8;
          op.WriteFieldBegin (field);
          UpdateState.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FacilitySit && FacilitySit != null) {
          field.Name = "FacilitySit";
          field.Type = TType.Struct;
          field.ID = 9;
          op.WriteFieldBegin (field);
          FacilitySit.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FacilityLie && FacilityLie != null) {
          field.Name = "FacilityLie";
          field.Type = TType.Struct;
          field.ID = 10;
          op.WriteFieldBegin (field);
          FacilityLie.Write (op);
          op.WriteFieldEnd ();
        }
        if (__isset.FacilityPlay && FacilityPlay != null) {
          field.Name = "FacilityPlay";
          field.Type = TType.Struct;
          field.ID = 11;
          op.WriteFieldBegin (field);
          FacilityPlay.Write (op);
          op.WriteFieldEnd ();
        }
        // The stop marker is what ends the reader's field loop, so it must follow the last slot
        // even when no slot was written.
        op.WriteFieldStop ();
        op.WriteStructEnd ();
      }
      finally {
        // Runs on normal exit and on an exception from a nested Write, matching the increment
        // above.
        op.DecrementRecursionDepth ();
      }
    }

    private struct Isset {
      public bool FurnitureSit;
      public bool FurnitureLie;
      public bool FurniturePlay;
      public bool FieldDecoSit;
      public bool FieldDecoLie;
      public bool FieldDecoPlay;
      public bool PondFishingCast;
      public bool UpdateState;
      public bool FacilitySit;
      public bool FacilityLie;
      public bool FacilityPlay;
    }
  }
}
