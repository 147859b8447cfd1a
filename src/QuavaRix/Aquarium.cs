/*
 * Thrift wire structs for an aquarium-add request and for a notification that carries a batch of
 * aquarium changes. The changes are wrapped in envelopes that can hold six kinds of change: new
 * aquarium, state, fish added, fish removed, move and fish tank state. Every class follows one
 * pattern. Property setters record presence in a private Isset struct. Write emits only the fields
 * marked present, and reference fields must also be non-null, then ends with a stop marker. Read
 * loops over incoming fields by numeric ID until that stop marker, skipping unknown IDs and wrong
 * wire types, and nested structs recurse through their own Read and Write on the same protocol.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
    /// <summary>
    /// Request to add an aquarium with a reference, grid position and direction; each field is
    /// optional on the wire, and a receiver sees a field only if its setter was called before
    /// Write.
    /// </summary>
    public class AquariumAddReq : ReqBase, TBase
  {
    /// <summary>
    /// Values live in these backing fields, but only the property setters mark them present, so
    /// assigning a backing field directly would leave it out of Write.
    /// </summary>
    private int _AquariumRef;
    private GrPos _Pos;
    private QuavaRix.Blueprint.Direction _Direction;
    /// <summary>
    /// Presence flags, one per field; they start false, are set by the setters and by Read, and are
    /// never cleared by any code here.
    /// </summary>
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool AquariumRef;
      public bool Pos;
      public bool Direction;
    }

    public AquariumAddReq() {
    }

    public int AquariumRef
    {
      get
      {
        return _AquariumRef;
      }
      set
      {
        // Setting any value, including 0, marks the field present, so an explicit 0 is sent, while
        // a never-set field is omitted and reads back as the default 0.
        __isset.AquariumRef = true;
        this._AquariumRef = value;
      }
    }

    public GrPos Pos
    {
      get
      {
        return _Pos;
      }
      set
      {
        // Assigning null still marks the field present, but Write also requires a non-null value,
        // so a null Pos is not sent.
        __isset.Pos = true;
        this._Pos = value;
      }
    }

    /// <summary>
    /// 
    /// <seealso cref="QuavaRix.Blueprint.Direction"/>
    /// </summary>
    public QuavaRix.Blueprint.Direction Direction
    {
      get
      {
        return _Direction;
      }
      set
      {
        __isset.Direction = true;
        this._Direction = value;
      }
    }


    /// <summary>
    /// Reads fields in whatever order the stream gives them until the stop marker, accepting each
    /// known field only with its expected wire type. Fields absent from the stream keep their
    /// current values and flags, so reusing an instance for a second Read can mix old and new data.
    /// </summary>
    public void Read (TProtocol ip) {
      // Depth is counted on the protocol itself, so nested structs such as Pos add to the same
      // count.
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          // A Stop-typed field header marks the end of the struct; apart from an exception, this
          // is the loop's only exit.
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // Dispatch uses the numeric ID alone; the field name carried on the wire is not
          // consulted when reading.
          switch (field.ID)
          {
            case 1:
              // On a type mismatch for ID 1, the whole value is skipped so the stream stays
              // aligned, and AquariumRef stays unset.
              if (field.Type == TType.I32) {
                AquariumRef = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct) {
                // A fresh GrPos replaces any earlier one, so if ID 2 appears twice the last copy
                // wins.
                Pos = new GrPos();
                Pos.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I32) {
                // The enum cast does not check the value, so an int that names no Direction member
                // is kept as is.
                Direction = (QuavaRix.Blueprint.Direction)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown IDs are skipped, which lets this reader accept messages that carry fields it
            // does not know.
            default: 
              TProtocolUtil.Skip(ip, field.Type);
              break;
          }
          ip.ReadFieldEnd();
        }
        ip.ReadStructEnd();
      }
      finally
      {
        // Runs even when a read throws, keeping the protocol's depth count balanced for later
        // messages on the same protocol.
        ip.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes the struct header, then each present field with its fixed ID and wire type, then a
    /// stop marker; IDs 1 to 3 and their types must match what Read expects.
    /// </summary>
    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumAddReq");
        op.WriteStructBegin(struc);
        // One TField is reused for every field; each block sets Name, Type and ID before
        // WriteFieldBegin, so no block depends on values left by the previous one.
        TField field = new TField();
        if (__isset.AquariumRef) {
          field.Name = "AquariumRef";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32(AquariumRef);
          op.WriteFieldEnd();
        }
        // Both checks are needed: the flag is true after assigning null, and a null Pos would fail
        // on Pos.Write.
        if (Pos != null && __isset.Pos) {
          field.Name = "Pos";
          field.Type = TType.Struct;
          field.ID = 2;
          op.WriteFieldBegin(field);
          Pos.Write(op);
          op.WriteFieldEnd();
        }
        if (__isset.Direction) {
          field.Name = "Direction";
          field.Type = TType.I32;
          field.ID = 3;
          op.WriteFieldBegin(field);
          // Written as the enum's underlying int, matching the I32 read and cast in Read.
          op.WriteI32((int)Direction);
          op.WriteFieldEnd();
        }
        // The stop marker is what ends the reader's loop; without it the reader would go on
        // consuming the following bytes as fields.
        op.WriteFieldStop();
        op.WriteStructEnd();
      }
      finally
      {
        op.DecrementRecursionDepth();
      }
    }

  }

  /// <summary>
  /// Change entry carrying a complete new Aquarium under ID 1, its only field.
  /// </summary>
  public class AquariumChangeAdd : TBase
  {
    private Aquarium _NewAquarium;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool NewAquarium;
    }

    public AquariumChangeAdd() {
    }

    public Aquarium NewAquarium
    {
      get
      {
        return _NewAquarium;
      }
      set
      {
        __isset.NewAquarium = true;
        this._NewAquarium = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                // The nested Aquarium reads itself from the same protocol, adding to the depth
                // count started above.
                NewAquarium = new Aquarium();
                NewAquarium.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeAdd");
        op.WriteStructBegin(struc);
        TField field = new TField();
        // Same null-and-flag check as the other struct fields; without a NewAquarium this writes
        // only the stop marker, giving an empty struct on the wire.
        if (NewAquarium != null && __isset.NewAquarium) {
          field.Name = "NewAquarium";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin(field);
          NewAquarium.Write(op);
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

  }

  /// <summary>
  /// Envelope for one change, with six optional slots under IDs 1 to 6, one per change kind. Read
  /// fills whichever slots appear, and Write emits every slot that is set and non-null. Nothing
  /// here limits how many slots are filled, so a consumer has to check each slot for null.
  /// </summary>
  public class AquariumChangeBase : TBase
  {
    private AquariumChangeAdd _AquariumChangeAdd;
    private AquariumChangeState _AquariumChangeState;
    private AquariumChangeFishAdd _AquariumChangeFishAdd;
    private AquariumChangeFishRemove _AquariumChangeFishRemove;
    private AquariumChangeMove _AquariumChangeMove;
    private AquariumChangeFishTankState _AquariumChangeFishTankState;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool AquariumChangeAdd;
      public bool AquariumChangeState;
      public bool AquariumChangeFishAdd;
      public bool AquariumChangeFishRemove;
      public bool AquariumChangeMove;
      public bool AquariumChangeFishTankState;
    }

    public AquariumChangeBase() {
    }

    public AquariumChangeAdd AquariumChangeAdd
    {
      get
      {
        return _AquariumChangeAdd;
      }
      set
      {
        __isset.AquariumChangeAdd = true;
        this._AquariumChangeAdd = value;
      }
    }

    public AquariumChangeState AquariumChangeState
    {
      get
      {
        return _AquariumChangeState;
      }
      set
      {
        __isset.AquariumChangeState = true;
        this._AquariumChangeState = value;
      }
    }

    public AquariumChangeFishAdd AquariumChangeFishAdd
    {
      get
      {
        return _AquariumChangeFishAdd;
      }
      set
      {
        __isset.AquariumChangeFishAdd = true;
        this._AquariumChangeFishAdd = value;
      }
    }

    public AquariumChangeFishRemove AquariumChangeFishRemove
    {
      get
      {
        return _AquariumChangeFishRemove;
      }
      set
      {
        __isset.AquariumChangeFishRemove = true;
        this._AquariumChangeFishRemove = value;
      }
    }

    public AquariumChangeMove AquariumChangeMove
    {
      get
      {
        return _AquariumChangeMove;
      }
      set
      {
        __isset.AquariumChangeMove = true;
        this._AquariumChangeMove = value;
      }
    }

    public AquariumChangeFishTankState AquariumChangeFishTankState
    {
      get
      {
        return _AquariumChangeFishTankState;
      }
      set
      {
        __isset.AquariumChangeFishTankState = true;
        this._AquariumChangeFishTankState = value;
      }
    }


    /// <summary>
    /// On a new instance, slots missing from the stream stay null, which is how a receiver tells
    /// which change kinds were sent.
    /// </summary>
    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                AquariumChangeAdd = new AquariumChangeAdd();
                AquariumChangeAdd.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct) {
                AquariumChangeState = new AquariumChangeState();
                AquariumChangeState.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                AquariumChangeFishAdd = new AquariumChangeFishAdd();
                AquariumChangeFishAdd.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                AquariumChangeFishRemove = new AquariumChangeFishRemove();
                AquariumChangeFishRemove.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Struct) {
                AquariumChangeMove = new AquariumChangeMove();
                AquariumChangeMove.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Struct) {
                AquariumChangeFishTankState = new AquariumChangeFishTankState();
                AquariumChangeFishTankState.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeBase");
        op.WriteStructBegin(struc);
        TField field = new TField();
        // Slots are written in ID order, 1 to 6, and only set, non-null ones appear; for example,
        // with only AquariumChangeMove set, the output is field 5 followed by the stop marker.
        if (AquariumChangeAdd != null && __isset.AquariumChangeAdd) {
          field.Name = "AquariumChangeAdd";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin(field);
          AquariumChangeAdd.Write(op);
          op.WriteFieldEnd();
        }
        if (AquariumChangeState != null && __isset.AquariumChangeState) {
          field.Name = "AquariumChangeState";
          field.Type = TType.Struct;
          field.ID = 2;
          op.WriteFieldBegin(field);
          AquariumChangeState.Write(op);
          op.WriteFieldEnd();
        }
        if (AquariumChangeFishAdd != null && __isset.AquariumChangeFishAdd) {
          field.Name = "AquariumChangeFishAdd";
          field.Type = TType.Struct;
          field.ID = 3;
          op.WriteFieldBegin(field);
          AquariumChangeFishAdd.Write(op);
          op.WriteFieldEnd();
        }
        if (AquariumChangeFishRemove != null && __isset.AquariumChangeFishRemove) {
          field.Name = "AquariumChangeFishRemove";
          field.Type = TType.Struct;
          field.ID = 4;
          op.WriteFieldBegin(field);
          AquariumChangeFishRemove.Write(op);
          op.WriteFieldEnd();
        }
        if (AquariumChangeMove != null && __isset.AquariumChangeMove) {
          field.Name = "AquariumChangeMove";
          field.Type = TType.Struct;
          field.ID = 5;
          op.WriteFieldBegin(field);
          AquariumChangeMove.Write(op);
          op.WriteFieldEnd();
        }
        if (AquariumChangeFishTankState != null && __isset.AquariumChangeFishTankState) {
          field.Name = "AquariumChangeFishTankState";
          field.Type = TType.Struct;
          field.ID = 6;
          op.WriteFieldBegin(field);
          AquariumChangeFishTankState.Write(op);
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

  }

  /// <summary>
  /// Change entry announcing a newly added fish as a complete Fish struct under ID 1.
  /// </summary>
  public class AquariumChangeFishAdd : TBase
  {
    private Fish _NewFish;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool NewFish;
    }

    public AquariumChangeFishAdd() {
    }

    public Fish NewFish
    {
      get
      {
        return _NewFish;
      }
      set
      {
        __isset.NewFish = true;
        this._NewFish = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                NewFish = new Fish();
                NewFish.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeFishAdd");
        op.WriteStructBegin(struc);
        TField field = new TField();
        if (NewFish != null && __isset.NewFish) {
          field.Name = "NewFish";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin(field);
          NewFish.Write(op);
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

  }

  /// <summary>
  /// Change entry removing a fish, identified only by the integer FishNo under ID 1.
  /// </summary>
  public class AquariumChangeFishRemove : TBase
  {
    private int _FishNo;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool FishNo;
    }

    public AquariumChangeFishRemove() {
    }

    public int FishNo
    {
      get
      {
        return _FishNo;
      }
      set
      {
        __isset.FishNo = true;
        this._FishNo = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                FishNo = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeFishRemove");
        op.WriteStructBegin(struc);
        TField field = new TField();
        // There is no null check because FishNo is a value type, so presence alone decides; a
        // FishNo that was set to 0 is still sent.
        if (__isset.FishNo) {
          field.Name = "FishNo";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32(FishNo);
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

  }

  /// <summary>
  /// Change entry for a fish tank, with a FishHabitat enum under ID 1 and a 64-bit HelperId under
  /// ID 2, each optional on its own.
  /// </summary>
  public class AquariumChangeFishTankState : TBase
  {
    private QuavaRix.Blueprint.FishHabitat _Habitat;
    private long _HelperId;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool Habitat;
      public bool HelperId;
    }

    public AquariumChangeFishTankState() {
    }

    /// <summary>
    /// 
    /// <seealso cref="QuavaRix.Blueprint.FishHabitat"/>
    /// </summary>
    public QuavaRix.Blueprint.FishHabitat Habitat
    {
      get
      {
        return _Habitat;
      }
      set
      {
        __isset.Habitat = true;
        this._Habitat = value;
      }
    }

    public long HelperId
    {
      get
      {
        return _HelperId;
      }
      set
      {
        __isset.HelperId = true;
        this._HelperId = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                // As with the other enum fields, any I32 value is cast without a range check.
                Habitat = (QuavaRix.Blueprint.FishHabitat)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              // HelperId is accepted only as I64; a 32-bit value under ID 2 counts as a type
              // mismatch and is skipped, leaving HelperId unset.
              if (field.Type == TType.I64) {
                HelperId = ip.ReadI64();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeFishTankState");
        op.WriteStructBegin(struc);
        TField field = new TField();
        if (__isset.Habitat) {
          field.Name = "Habitat";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32((int)Habitat);
          op.WriteFieldEnd();
        }
        if (__isset.HelperId) {
          field.Name = "HelperId";
          field.Type = TType.I64;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteI64(HelperId);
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

  }

  /// <summary>
  /// Change entry for a moved aquarium, with the new grid position under ID 1 and the direction
  /// under ID 2. IDs are per struct, so Pos is ID 1 here but ID 2 in AquariumAddReq.
  /// </summary>
  public class AquariumChangeMove : TBase
  {
    private GrPos _Pos;
    private QuavaRix.Blueprint.Direction _Direction;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool Pos;
      public bool Direction;
    }

    public AquariumChangeMove() {
    }

    public GrPos Pos
    {
      get
      {
        return _Pos;
      }
      set
      {
        __isset.Pos = true;
        this._Pos = value;
      }
    }

    /// <summary>
    /// 
    /// <seealso cref="QuavaRix.Blueprint.Direction"/>
    /// </summary>
    public QuavaRix.Blueprint.Direction Direction
    {
      get
      {
        return _Direction;
      }
      set
      {
        __isset.Direction = true;
        this._Direction = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                Pos = new GrPos();
                Pos.Read(ip);
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32) {
                Direction = (QuavaRix.Blueprint.Direction)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeMove");
        op.WriteStructBegin(struc);
        TField field = new TField();
        if (Pos != null && __isset.Pos) {
          field.Name = "Pos";
          field.Type = TType.Struct;
          field.ID = 1;
          op.WriteFieldBegin(field);
          Pos.Write(op);
          op.WriteFieldEnd();
        }
        if (__isset.Direction) {
          field.Name = "Direction";
          field.Type = TType.I32;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteI32((int)Direction);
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

  }

  /// <summary>
  /// Notification carrying a batch of AquariumChangeBase envelopes as one Thrift list under ID 1.
  /// </summary>
  public class AquariumChangeNoti : NotiBase, TBase
  {
    private List<AquariumChangeBase> _AquariumChangeList;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool AquariumChangeList;
    }

    public AquariumChangeNoti() {
    }

    /// <summary>
    /// The setter stores the caller's list reference, so later changes to that same list are what
    /// Write sends.
    /// </summary>
    public List<AquariumChangeBase> AquariumChangeList
    {
      get
      {
        return _AquariumChangeList;
      }
      set
      {
        __isset.AquariumChangeList = true;
        this._AquariumChangeList = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.List) {
                {
                  // A new list replaces any earlier one, so a repeated ID 1 keeps only the last
                  // list.
                  AquariumChangeList = new List<AquariumChangeBase>();
                  // The list header gives the element count, and exactly that many envelopes are
                  // read; a count of 0 leaves an empty list that is still marked set.
                  TList _list28 = ip.ReadListBegin();
                  for( int _i29 = 0; _i29 < _list28.Count; ++_i29)
                  {
                    AquariumChangeBase _elem30;
                    _elem30 = new AquariumChangeBase();
                    _elem30.Read(ip);
                    AquariumChangeList.Add(_elem30);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeNoti");
        op.WriteStructBegin(struc);
        TField field = new TField();
        // Both an empty list and a null one are left out entirely. The reader then sees no ID 1
        // and AquariumChangeList stays null rather than empty, so code consuming this notification
        // must handle null.
        if (AquariumChangeList != null && __isset.AquariumChangeList && AquariumChangeList.Count != 0) {
          if (AquariumChangeList != null && __isset.AquariumChangeList) {
            field.Name = "AquariumChangeList";
            field.Type = TType.List;
            field.ID = 1;
            op.WriteFieldBegin(field);
            {
              // The header records element type Struct and the count, which tells the reader how
              // many envelopes follow.
              op.WriteListBegin(new TList(TType.Struct, AquariumChangeList.Count));
              foreach (AquariumChangeBase _iter31 in AquariumChangeList)
              {
                // Each envelope writes its own fields and stop marker inside the list, in list
                // order.
                _iter31.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        op.WriteFieldStop();
        op.WriteStructEnd();
      }
      finally
      {
        op.DecrementRecursionDepth();
      }
    }

  }

  /// <summary>
  /// Change entry updating one aquarium's state, with its reference, an AquariumState value and a
  /// build time.
  /// </summary>
  public class AquariumChangeState : TBase
  {
    private int _AquariumRef;
    private AquariumState _State;
    /// <summary>
    /// Carried on the wire as DateTime ticks in an I64 field; see the conversions in Read and
    /// Write.
    /// </summary>
    private DateTime _BuildAt;
    private Isset __isset;
    [Serializable]
    private struct Isset {
      public bool AquariumRef;
      public bool State;
      public bool BuildAt;
    }

    public AquariumChangeState() {
    }

    public int AquariumRef
    {
      get
      {
        return _AquariumRef;
      }
      set
      {
        __isset.AquariumRef = true;
        this._AquariumRef = value;
      }
    }

    public AquariumState State
    {
      get
      {
        return _State;
      }
      set
      {
        __isset.State = true;
        this._State = value;
      }
    }

    /// <summary>
    /// Assigning default(DateTime) still marks BuildAt present, so Write then sends 0 ticks.
    /// </summary>
    public DateTime BuildAt
    {
      get
      {
        return _BuildAt;
      }
      set
      {
        __isset.BuildAt = true;
        this._BuildAt = value;
      }
    }


    public void Read (TProtocol ip) {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                AquariumRef = ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32) {
                // AquariumState is cast from the raw int without validation, the same as the
                // Blueprint enums.
                State = (AquariumState)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I64) {
                // Ticks count 100-nanosecond intervals from DateTime.MinValue; for example,
                // 10,000,000 becomes one second past MinValue. The kind is not carried on the
                // wire, so the result is Unspecified. A tick count outside DateTime's range makes
                // the constructor throw, which unwinds through the finally.
                BuildAt = new DateTime(ip.ReadI64());
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AquariumChangeState");
        op.WriteStructBegin(struc);
        TField field = new TField();
        if (__isset.AquariumRef) {
          field.Name = "AquariumRef";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32(AquariumRef);
          op.WriteFieldEnd();
        }
        if (__isset.State) {
          field.Name = "State";
          field.Type = TType.I32;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteI32((int)State);
          op.WriteFieldEnd();
        }
        if (__isset.BuildAt) {
          field.Name = "BuildAt";
          field.Type = TType.I64;
          field.ID = 3;
          op.WriteFieldBegin(field);
          // Only Ticks is written, so a Utc or Local kind is lost and the receiver gets the same
          // tick count with an unspecified kind; both sides must agree on which clock the value
          // refers to.
          op.WriteI64(BuildAt.Ticks);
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

  }

}
