/*
 * Carries avatar data over Thrift: outfit references, pond-fishing token state, contest reward
 * values, preference toggles with their update request and acknowledgement, and an avatar preview
 * with its acknowledgement. Each class keeps private backing fields and a private Isset struct
 * whose flags are raised only by the property setters. Write emits a field only when its flag is
 * raised; strings, lists and nested structs must also be non-empty or non-null. Read loops over
 * incoming field headers, assigns matching ID and type pairs through the setters, and skips the
 * rest. Nested values are read and written by calling the inner type's own Read and Write on the
 * same protocol, inside a recursion-depth counter that is released in a finally block.
 */
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
  #region File containing serializable classes

  /// <summary>
  /// Seven integer references, sent as I32 fields with IDs 1 through 7 in the order the properties
  /// are declared. Read and Write must agree on every ID and wire type, or values are silently
  /// skipped on the receiving side.
  /// </summary>
  public class AvatarOutfit : TBase
  {
    /// <summary>
    /// Backing fields start at 0. A property left at its default is never sent, because Write
    /// checks the matching Isset flag and not the value.
    /// </summary>
    private int _HairRef;
    private int _FaceRef;
    private int _BodyRef;
    private int _HeadAccRef;
    private int _BodyAccRef;
    private int _HairColorRef;
    private int _SkinColorRef;

    #region Isset class

    /// <summary>
    /// The struct's flags all start false. Each property setter raises one flag and nothing in this
    /// class lowers it again. Reading a field also passes through the setter, so a deserialized
    /// instance re-sends exactly the fields it received plus any assigned afterwards.
    /// </summary>
    private Isset __isset;

    private struct Isset
    {
      public bool HairRef;
      public bool FaceRef;
      public bool BodyRef;
      public bool HeadAccRef;
      public bool BodyAccRef;
      public bool HairColorRef;
      public bool SkinColorRef;
    }
    #endregion Isset class

    #region Properties

    public int HairRef
    {
      get
      {
        return _HairRef;
      }
      set
      {
        // The flag is raised on every assignment, even when the value equals the default. For
        // example, setting HairRef = 0 makes Write emit field 1 with value 0, while never setting
        // it emits nothing.
        __isset.HairRef = true;
        this._HairRef = value;
      }
    }

    public int FaceRef
    {
      get
      {
        return _FaceRef;
      }
      set
      {
        __isset.FaceRef = true;
        this._FaceRef = value;
      }
    }

    public int BodyRef
    {
      get
      {
        return _BodyRef;
      }
      set
      {
        __isset.BodyRef = true;
        this._BodyRef = value;
      }
    }

    public int HeadAccRef
    {
      get
      {
        return _HeadAccRef;
      }
      set
      {
        __isset.HeadAccRef = true;
        this._HeadAccRef = value;
      }
    }

    public int BodyAccRef
    {
      get
      {
        return _BodyAccRef;
      }
      set
      {
        __isset.BodyAccRef = true;
        this._BodyAccRef = value;
      }
    }

    public int HairColorRef
    {
      get
      {
        return _HairColorRef;
      }
      set
      {
        __isset.HairColorRef = true;
        this._HairColorRef = value;
      }
    }

    public int SkinColorRef
    {
      get
      {
        return _SkinColorRef;
      }
      set
      {
        __isset.SkinColorRef = true;
        this._SkinColorRef = value;
      }
    }
    #endregion Properties

    public AvatarOutfit()
    {
    }

    /// <summary>
    /// Reads one struct from the protocol, accepting fields in any order. Fields absent from the
    /// stream leave the current values and flags untouched, so reusing an instance for a second
    /// Read keeps earlier values that the new message does not overwrite.
    /// </summary>
    public void Read(TProtocol ip)
    {
      // Thrift protocols track nesting against a configured limit. The increment is paired with
      // the decrement in the finally block, so a failed read does not leave the counter raised.
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        // The loop has no fixed iteration count; it ends only when a Stop field header arrives, as
        // written by WriteFieldStop on the sending side.
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          // A field is accepted only when both its ID and its wire type match. If the same ID
          // appears twice, the later value overwrites the earlier one.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32)
              {
                HairRef = ip.ReadI32();
              }
              else
              {
                // Skip consumes the whole value of the unexpected type, keeping the stream
                // positioned at the next field header. Without it the next ReadFieldBegin would
                // parse value bytes as a header.
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32)
              {
                FaceRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I32)
              {
                BodyRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.I32)
              {
                HeadAccRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.I32)
              {
                BodyAccRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.I32)
              {
                HairColorRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.I32)
              {
                SkinColorRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown IDs are consumed and dropped, so a sender with extra fields still decodes
            // here.
            default:
              TProtocolUtil.Skip(ip, field.Type);
              break;
          }
          // Every accepted or skipped field is closed before the next header is read, matching the
          // WriteFieldEnd the sender issued.
          ip.ReadFieldEnd();
        }
        ip.ReadStructEnd();
      }
      finally
      {
        // Runs on both normal completion and exceptions from the protocol, keeping the depth
        // counter balanced.
        ip.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes the struct header, then each flagged field in ascending ID order, then the Stop
    /// marker and the struct end. The order of these steps is what Read's loop expects.
    /// </summary>
    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        // The struct name is passed to the protocol. Read ignores it and matches only on field IDs
        // and types.
        TStruct struc = new TStruct("AvatarOutfit");
        op.WriteStructBegin(struc);
        // Example: after setting only HairRef and SkinColorRef, this method writes fields 1 and 7
        // and then Stop. The other five fields stay off the wire, and a receiver keeps its own
        // values for them.
        if (__isset.HairRef)
        {
          TField field = new TField();
          field.Name = "HairRef";
          field.Type = TType.I32;
          // This ID pairs with case 1 in Read. Changing it on one side alone makes the other side
          // skip the value.
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32(HairRef);
          op.WriteFieldEnd();
        }
        if (__isset.FaceRef)
        {
          TField field = new TField();
          field.Name = "FaceRef";
          field.Type = TType.I32;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteI32(FaceRef);
          op.WriteFieldEnd();
        }
        if (__isset.BodyRef)
        {
          TField field = new TField();
          field.Name = "BodyRef";
          field.Type = TType.I32;
          field.ID = 3;
          op.WriteFieldBegin(field);
          op.WriteI32(BodyRef);
          op.WriteFieldEnd();
        }
        if (__isset.HeadAccRef)
        {
          TField field = new TField();
          field.Name = "HeadAccRef";
          field.Type = TType.I32;
          field.ID = 4;
          op.WriteFieldBegin(field);
          op.WriteI32(HeadAccRef);
          op.WriteFieldEnd();
        }
        if (__isset.BodyAccRef)
        {
          TField field = new TField();
          field.Name = "BodyAccRef";
          field.Type = TType.I32;
          field.ID = 5;
          op.WriteFieldBegin(field);
          op.WriteI32(BodyAccRef);
          op.WriteFieldEnd();
        }
        if (__isset.HairColorRef)
        {
          TField field = new TField();
          field.Name = "HairColorRef";
          field.Type = TType.I32;
          field.ID = 6;
          op.WriteFieldBegin(field);
          op.WriteI32(HairColorRef);
          op.WriteFieldEnd();
        }
        if (__isset.SkinColorRef)
        {
          TField field = new TField();
          field.Name = "SkinColorRef";
          field.Type = TType.I32;
          field.ID = 7;
          op.WriteFieldBegin(field);
          op.WriteI32(SkinColorRef);
          op.WriteFieldEnd();
        }
        // The Stop marker is what ends the receiver's read loop. Omitting it would make the reader
        // consume whatever bytes follow as further field headers.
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
  /// Token state with two fields: an I16 count (ID 1) and a timestamp carried as a 64-bit tick
  /// count (ID 2).
  /// </summary>
  public class AvatarPondFishing : TBase
  {
    private short _TokenCount;
    /// <summary>
    /// Stored as a DateTime but sent as its Ticks value. Any DateTimeKind information does not
    /// travel.
    /// </summary>
    private System.DateTime _TokenLastUpdateAt;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool TokenCount;
      public bool TokenLastUpdateAt;
    }
    #endregion Isset class

    #region Properties

    public short TokenCount
    {
      get
      {
        return _TokenCount;
      }
      set
      {
        __isset.TokenCount = true;
        this._TokenCount = value;
      }
    }

    public System.DateTime TokenLastUpdateAt
    {
      get
      {
        return _TokenLastUpdateAt;
      }
      set
      {
        __isset.TokenLastUpdateAt = true;
        this._TokenLastUpdateAt = value;
      }
    }
    #endregion Properties

    public AvatarPondFishing()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I16)
              {
                // I16 limits the count to -32768 through 32767.
                TokenCount = ip.ReadI16();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I64)
              {
                // The DateTime(long) constructor rebuilds the value from ticks with Kind
                // Unspecified, and throws ArgumentOutOfRangeException for ticks below 0 or above
                // DateTime.MaxValue.Ticks. A tick value of 0 yields DateTime.MinValue.
                TokenLastUpdateAt = new System.DateTime(ip.ReadI64());
              }
              else
              {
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPondFishing");
        op.WriteStructBegin(struc);
        if (__isset.TokenCount)
        {
          TField field = new TField();
          field.Name = "TokenCount";
          field.Type = TType.I16;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI16(TokenCount);
          op.WriteFieldEnd();
        }
        if (__isset.TokenLastUpdateAt)
        {
          TField field = new TField();
          field.Name = "TokenLastUpdateAt";
          field.Type = TType.I64;
          field.ID = 2;
          op.WriteFieldBegin(field);
          // Only Ticks are written. A local time and a UTC time with the same clock reading
          // produce identical bytes, so both ends must agree on the time basis.
          op.WriteI64(TokenLastUpdateAt.Ticks);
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
  /// Reward entry pairing an I16 rank (ID 1) with two I32 amounts (IDs 2 and 3). Any subset may be
  /// present.
  /// </summary>
  public class AvatarPondFishingContestReward : TBase
  {
    private short _Rank;
    private int _RewardFame;
    private int _RewardExp;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool Rank;
      public bool RewardFame;
      public bool RewardExp;
    }
    #endregion Isset class

    #region Properties

    public short Rank
    {
      get
      {
        return _Rank;
      }
      set
      {
        __isset.Rank = true;
        this._Rank = value;
      }
    }

    public int RewardFame
    {
      get
      {
        return _RewardFame;
      }
      set
      {
        __isset.RewardFame = true;
        this._RewardFame = value;
      }
    }

    public int RewardExp
    {
      get
      {
        return _RewardExp;
      }
      set
      {
        __isset.RewardExp = true;
        this._RewardExp = value;
      }
    }
    #endregion Properties

    public AvatarPondFishingContestReward()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          switch (field.ID)
          {
            case 1:
              // Rank uses I16 here; a sender writing it as I32 would have it skipped by the type
              // check, leaving Rank unset.
              if (field.Type == TType.I16)
              {
                Rank = ip.ReadI16();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32)
              {
                RewardFame = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I32)
              {
                RewardExp = ip.ReadI32();
              }
              else
              {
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPondFishingContestReward");
        op.WriteStructBegin(struc);
        if (__isset.Rank)
        {
          TField field = new TField();
          field.Name = "Rank";
          field.Type = TType.I16;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI16(Rank);
          op.WriteFieldEnd();
        }
        if (__isset.RewardFame)
        {
          TField field = new TField();
          field.Name = "RewardFame";
          field.Type = TType.I32;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteI32(RewardFame);
          op.WriteFieldEnd();
        }
        if (__isset.RewardExp)
        {
          TField field = new TField();
          field.Name = "RewardExp";
          field.Type = TType.I32;
          field.ID = 3;
          op.WriteFieldBegin(field);
          op.WriteI32(RewardExp);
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
  /// A single preference: an enum type sent as I32 (ID 1) and a Bool flag (ID 2). These are the
  /// elements of AvatarPreferenceUpdateReq's list.
  /// </summary>
  public class AvatarPreference : TBase
  {
    /// <summary>
    /// Enum defined elsewhere in the Blueprint namespace; on the wire it is its underlying integer.
    /// </summary>
    private QuavaRix.Blueprint.AvatarPreferenceType _Type;
    private bool _Active;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool Type;
      public bool Active;
    }

    #endregion Isset class

    #region Properties

    public QuavaRix.Blueprint.AvatarPreferenceType Type
    {
      get
      {
        return _Type;
      }
      set
      {
        __isset.Type = true;
        this._Type = value;
      }
    }

    public bool Active
    {
      get
      {
        return _Active;
      }
      set
      {
        __isset.Active = true;
        this._Active = value;
      }
    }

    #endregion Properties

    public AvatarPreference()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;

          switch (field.ID)
          {
            case 1:
              // The cast accepts any 32-bit integer, including ones with no named enum member, so
              // callers should not assume Type holds a defined value.
              if (field.Type == TType.I32)
                Type = (QuavaRix.Blueprint.AvatarPreferenceType)ip.ReadI32();
              else
                TProtocolUtil.Skip(ip, field.Type);
              break;

            case 2:
              // Active must arrive as Bool; an integer-encoded flag would be skipped and leave
              // Active and its Isset flag unchanged.
              if (field.Type == TType.Bool)
                Active = ip.ReadBool();
              else
                TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPreference");
        op.WriteStructBegin(struc);

        if (__isset.Type)
        {
          TField field = new TField();
          field.Name = "Type";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          // Sends the enum's integer value; renumbering the enum changes what receivers see.
          op.WriteI32((int)Type);
          op.WriteFieldEnd();
        }

        if (__isset.Active)
        {
          TField field = new TField();
          field.Name = "Active";
          field.Type = TType.Bool;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteBool(Active);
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
  /// Acknowledgement carrying one enum result as I32 field 1. An unset Result produces an empty
  /// struct containing only the Stop marker.
  /// </summary>
  public class AvatarPreferenceUpdateAck : AckBase, TBase
  {
    private AvatarPreferenceResult _Result;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool Result;
    }

    #endregion Isset class

    #region Properties

    public AvatarPreferenceResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        __isset.Result = true;
        this._Result = value;
      }
    }

    #endregion Properties

    public AvatarPreferenceUpdateAck()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;

          switch (field.ID)
          {
            case 1:
              // As with the other enum fields, an undefined integer is stored as-is by the cast.
              if (field.Type == TType.I32)
                Result = (AvatarPreferenceResult)ip.ReadI32();
              else
                TProtocolUtil.Skip(ip, field.Type);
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPreferenceUpdateAck");
        op.WriteStructBegin(struc);

        if (__isset.Result)
        {
          TField field = new TField();
          field.Name = "Result";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32((int)Result);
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
  /// Request carrying a list of AvatarPreference structs as field 1.
  /// </summary>
  public class AvatarPreferenceUpdateReq : ReqBase, TBase
  {
    /// <summary>
    /// Null until assigned or read. A received message without field 1 leaves it null, not empty.
    /// </summary>
    private System.Collections.Generic.List<AvatarPreference> _AvatarPreferenceList;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool AvatarPreferenceList;
    }

    #endregion Isset class

    #region Properties

    public System.Collections.Generic.List<AvatarPreference> AvatarPreferenceList
    {
      get
      {
        return _AvatarPreferenceList;
      }
      set
      {
        __isset.AvatarPreferenceList = true;
        this._AvatarPreferenceList = value;
      }
    }

    #endregion Properties

    public AvatarPreferenceUpdateReq()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;

          switch (field.ID)
          {
            case 1:
              // Only a List-typed field 1 is parsed; anything else under ID 1 is skipped and the
              // property keeps its prior value.
              if (field.Type == TType.List)
              {
                {
                  // A fresh list replaces any previous one, so a repeated field 1 or a reused
                  // instance does not merge entries. Assigning through the property also raises
                  // the flag.
                  AvatarPreferenceList = new System.Collections.Generic.List<AvatarPreference>();
                  // The header's count drives the loop. Each element is read as an
                  // AvatarPreference struct regardless of the element type the header declares.
                  TList _list8 = ip.ReadListBegin();
                  for (int _i9 = 0; _i9 < _list8.Count; ++_i9)
                  {
                    AvatarPreference _elem10;
                    _elem10 = new AvatarPreference();
                    // The nested Read raises the recursion depth again, so each element counts one
                    // level deeper than this request.
                    _elem10.Read(ip);
                    AvatarPreferenceList.Add(_elem10);
                  }
                  ip.ReadListEnd();
                }
              }
              else
              {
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPreferenceUpdateReq");
        op.WriteStructBegin(struc);

        // Three conditions gate the field: the flag, a non-null list and a non-zero count. For
        // example, setting AvatarPreferenceList to an empty list writes no field 1, and the
        // receiver's property stays null rather than becoming an empty list.
        if (__isset.AvatarPreferenceList)
        {
          if (AvatarPreferenceList != null)
            if (AvatarPreferenceList.Count != 0)
            {
              TField field = new TField();
              field.Name = "AvatarPreferenceList";
              field.Type = TType.List;
              field.ID = 1;
              op.WriteFieldBegin(field);
              {
                // The list header declares Struct elements and the exact count, which the reader's
                // loop uses for its iteration bound.
                op.WriteListBegin(new TList(TType.Struct, AvatarPreferenceList.Count));
                foreach (AvatarPreference _iter11 in AvatarPreferenceList)
                {
                  // Every element must be non-null; a null entry would throw here after the field
                  // and list headers were already written, leaving the output incomplete.
                  _iter11.Write(op);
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
  /// Profile preview with eleven fields, IDs 1 to 11: short counters, strings, a gender enum, a
  /// nested AvatarOutfit, a long town id, a relation enum and a fame reference.
  /// </summary>
  public class AvatarPreview : TBase
  {
    private short _LevelPoint;
    private string _Nickname;
    private QuavaRix.Blueprint.Gender _Gender;
    /// <summary>
    /// Nested struct, sent as field 4 through AvatarOutfit's own Write and read with a newly
    /// created instance.
    /// </summary>
    private AvatarOutfit _Outfit;
    private string _Greeting;
    private long _TownId;
    private short _GameFriendCount;
    private short _FollowerCount;
    /// <summary>
    /// Enum carried as I32 field 9; the cast in Read keeps any integer.
    /// </summary>
    private AvatarRelation _Relation;
    private int _FameRef;
    private string _ShardName;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool LevelPoint;
      public bool Nickname;
      public bool Gender;
      public bool Outfit;
      public bool Greeting;
      public bool TownId;
      public bool GameFriendCount;
      public bool FollowerCount;
      public bool Relation;
      public bool FameRef;
      public bool ShardName;
    }
    #endregion Isset class

    #region Properties

    public short LevelPoint
    {
      get
      {
        return _LevelPoint;
      }
      set
      {
        __isset.LevelPoint = true;
        this._LevelPoint = value;
      }
    }

    public string Nickname
    {
      get
      {
        return _Nickname;
      }
      set
      {
        __isset.Nickname = true;
        this._Nickname = value;
      }
    }

    public QuavaRix.Blueprint.Gender Gender
    {
      get
      {
        return _Gender;
      }
      set
      {
        __isset.Gender = true;
        this._Gender = value;
      }
    }

    public AvatarOutfit Outfit
    {
      get
      {
        return _Outfit;
      }
      set
      {
        __isset.Outfit = true;
        this._Outfit = value;
      }
    }

    public string Greeting
    {
      get
      {
        return _Greeting;
      }
      set
      {
        __isset.Greeting = true;
        this._Greeting = value;
      }
    }

    public long TownId
    {
      get
      {
        return _TownId;
      }
      set
      {
        __isset.TownId = true;
        this._TownId = value;
      }
    }

    public short GameFriendCount
    {
      get
      {
        return _GameFriendCount;
      }
      set
      {
        __isset.GameFriendCount = true;
        this._GameFriendCount = value;
      }
    }

    public short FollowerCount
    {
      get
      {
        return _FollowerCount;
      }
      set
      {
        __isset.FollowerCount = true;
        this._FollowerCount = value;
      }
    }

    public AvatarRelation Relation
    {
      get
      {
        return _Relation;
      }
      set
      {
        __isset.Relation = true;
        this._Relation = value;
      }
    }

    public int FameRef
    {
      get
      {
        return _FameRef;
      }
      set
      {
        __isset.FameRef = true;
        this._FameRef = value;
      }
    }

    public string ShardName
    {
      get
      {
        return _ShardName;
      }
      set
      {
        __isset.ShardName = true;
        this._ShardName = value;
      }
    }
    #endregion Properties

    public AvatarPreview()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I16)
              {
                LevelPoint = ip.ReadI16();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Nickname = ip.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I32)
              {
                Gender = (QuavaRix.Blueprint.Gender)ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                // A new instance is created before reading, so a repeated field 4 replaces the
                // outfit entirely instead of merging fields into the previous one.
                Outfit = new AvatarOutfit();
                Outfit.Read(ip);
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.String)
              {
                Greeting = ip.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.I64)
              {
                TownId = ip.ReadI64();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.I16)
              {
                GameFriendCount = ip.ReadI16();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.I16)
              {
                FollowerCount = ip.ReadI16();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 9:
              if (field.Type == TType.I32)
              {
                // Undefined integers pass through the cast unchanged, as for Gender in case 3.
                Relation = (AvatarRelation)ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.I32)
              {
                FameRef = ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.String)
              {
                ShardName = ip.ReadString();
              }
              else
              {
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPreview");
        op.WriteStructBegin(struc);
        if (__isset.LevelPoint)
        {
          TField field = new TField();
          field.Name = "LevelPoint";
          field.Type = TType.I16;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI16(LevelPoint);
          op.WriteFieldEnd();
        }
        // Strings need both the flag and a non-empty value. For example, setting Nickname = ""
        // raises the flag but writes nothing, so the receiver's Nickname stays null. The same rule
        // applies to Greeting and ShardName below.
        if (__isset.Nickname && !string.IsNullOrEmpty(Nickname))
        {
          TField field = new TField();
          field.Name = "Nickname";
          field.Type = TType.String;
          field.ID = 2;
          op.WriteFieldBegin(field);
          op.WriteString(Nickname);
          op.WriteFieldEnd();
        }
        if (__isset.Gender)
        {
          TField field = new TField();
          field.Name = "Gender";
          field.Type = TType.I32;
          field.ID = 3;
          op.WriteFieldBegin(field);
          op.WriteI32((int)Gender);
          op.WriteFieldEnd();
        }
        // The null check comes first, so an Outfit explicitly set to null is omitted instead of
        // throwing inside Write.
        if (Outfit != null && __isset.Outfit)
        {
          TField field = new TField();
          field.Name = "Outfit";
          field.Type = TType.Struct;
          field.ID = 4;
          op.WriteFieldBegin(field);
          Outfit.Write(op);
          op.WriteFieldEnd();
        }
        if (__isset.Greeting && !string.IsNullOrEmpty(Greeting))
        {
          TField field = new TField();
          field.Name = "Greeting";
          field.Type = TType.String;
          field.ID = 5;
          op.WriteFieldBegin(field);
          op.WriteString(Greeting);
          op.WriteFieldEnd();
        }
        // Numeric fields are written whenever flagged, including zero and negative values, unlike
        // the string fields that drop empty text.
        if (__isset.TownId)
        {
          TField field = new TField();
          field.Name = "TownId";
          field.Type = TType.I64;
          field.ID = 6;
          op.WriteFieldBegin(field);
          op.WriteI64(TownId);
          op.WriteFieldEnd();
        }
        if (__isset.GameFriendCount)
        {
          TField field = new TField();
          field.Name = "GameFriendCount";
          field.Type = TType.I16;
          field.ID = 7;
          op.WriteFieldBegin(field);
          op.WriteI16(GameFriendCount);
          op.WriteFieldEnd();
        }
        if (__isset.FollowerCount)
        {
          TField field = new TField();
          field.Name = "FollowerCount";
          field.Type = TType.I16;
          field.ID = 8;
          op.WriteFieldBegin(field);
          op.WriteI16(FollowerCount);
          op.WriteFieldEnd();
        }
        if (__isset.Relation)
        {
          TField field = new TField();
          field.Name = "Relation";
          field.Type = TType.I32;
          field.ID = 9;
          op.WriteFieldBegin(field);
          op.WriteI32((int)Relation);
          op.WriteFieldEnd();
        }
        if (__isset.FameRef)
        {
          TField field = new TField();
          field.Name = "FameRef";
          field.Type = TType.I32;
          field.ID = 10;
          op.WriteFieldBegin(field);
          op.WriteI32(FameRef);
          op.WriteFieldEnd();
        }
        if (__isset.ShardName && !string.IsNullOrEmpty(ShardName))
        {
          TField field = new TField();
          field.Name = "ShardName";
          field.Type = TType.String;
          field.ID = 11;
          op.WriteFieldBegin(field);
          op.WriteString(ShardName);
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
  /// Acknowledgement pairing a PreviewResult enum (field 1) with an optional AvatarPreview (field
  /// 2).
  /// </summary>
  public class AvatarPreviewAck : AckBase, TBase
  {
    private PreviewResult _Result;
    private AvatarPreview _Preview;

    #region Isset class

    private Isset __isset;

    private struct Isset
    {
      public bool Result;
      public bool Preview;
    }
    #endregion Isset class

    #region Properties

    public PreviewResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        __isset.Result = true;
        this._Result = value;
      }
    }

    public AvatarPreview Preview
    {
      get
      {
        return _Preview;
      }
      set
      {
        __isset.Preview = true;
        this._Preview = value;
      }
    }
    #endregion Properties

    public AvatarPreviewAck()
    {
    }

    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32)
              {
                Result = (PreviewResult)ip.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                // A fresh AvatarPreview is built for each occurrence of field 2. Its own Read
                // nests AvatarOutfit, so the recursion depth reaches three levels for a full
                // preview.
                Preview = new AvatarPreview();
                Preview.Read(ip);
              }
              else
              {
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

    public void Write(TProtocol op)
    {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AvatarPreviewAck");
        op.WriteStructBegin(struc);
        if (__isset.Result)
        {
          TField field = new TField();
          field.Name = "Result";
          field.Type = TType.I32;
          field.ID = 1;
          op.WriteFieldBegin(field);
          op.WriteI32((int)Result);
          op.WriteFieldEnd();
        }
        // Preview is written only when non-null and flagged; a null Preview yields an
        // acknowledgement with just the result.
        if (Preview != null && __isset.Preview)
        {
          TField field = new TField();
          field.Name = "Preview";
          field.Type = TType.Struct;
          field.ID = 2;
          op.WriteFieldBegin(field);
          Preview.Write(op);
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
#endregion File containing serializable classes
}
