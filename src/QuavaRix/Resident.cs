/*
 * Holds ten properties, AvatarId through ShardName, and moves them to and from a Thrift protocol
 * under field IDs 1 to 10 in declaration order. Setters flag each property in Isset, Read assigns
 * through them, and Write emits only flagged fields. Numeric and enum fields go out whenever
 * flagged, zero included. The three strings are dropped when null or empty and Outfit when null,
 * so those come back null after a round trip. Outfit is a nested struct handled by AvatarOutfit's
 * own Read and Write.
 */
#pragma warning disable 0168
#pragma warning disable 1591
namespace QuavaRix {
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public class Resident : TBase
{
  private long _AvatarId;
  /// <summary>
  /// Gender travels on the wire as its 32-bit integer value.
  /// </summary>
  private QuavaRix.Blueprint.Gender _Gender;
  private string _Nickname;
  /// <summary>
  /// LevelPoint, GameFriendCount and FollowerCount are 16-bit, so each holds only -32,768 to
  /// 32,767.
  /// </summary>
  private short _LevelPoint;
  private AvatarOutfit _Outfit;
  private string _Greeting;
  private short _GameFriendCount;
  private short _FollowerCount;
  private int _FameRef;
  private string _ShardName;

  public Resident()
  {
  }

  public long AvatarId
  {
    get
    {
      return _AvatarId;
    }
    set
    {
      __isset.AvatarId = true;
      this._AvatarId = value;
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


  /// <summary>
  /// Flags are raised only by setters, so an object filled by Read writes back exactly the fields
  /// it received, plus any set later.
  /// </summary>
  private Isset __isset;
  private struct Isset
  {
    public bool AvatarId;
    public bool Gender;
    public bool Nickname;
    public bool LevelPoint;
    public bool Outfit;
    public bool Greeting;
    public bool GameFriendCount;
    public bool FollowerCount;
    public bool FameRef;
    public bool ShardName;
  }

  public void Read (TProtocol ip)
  {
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
            if (field.Type == TType.I64) {
              AvatarId = ip.ReadI64();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The cast accepts any int, so a number with no matching Gender member is kept
              // rather than rejected; for example, 7 stays (Gender)7 if the enum defines no 7.
              Gender = (QuavaRix.Blueprint.Gender)ip.ReadI32();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Nickname = ip.ReadString();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I16) {
              LevelPoint = ip.ReadI16();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Struct) {
              // A new AvatarOutfit is created and filled by its own Read, which consumes the
              // nested struct through its stop marker.
              Outfit = new AvatarOutfit();
              Outfit.Read(ip);
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              Greeting = ip.ReadString();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I16) {
              GameFriendCount = ip.ReadI16();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I16) {
              FollowerCount = ip.ReadI16();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.I32) {
              FameRef = ip.ReadI32();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.String) {
              ShardName = ip.ReadString();
            } else { 
              TProtocolUtil.Skip(ip, field.Type);
            }
            break;
          // IDs outside 1 to 10 land here and are skipped.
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
      TStruct struc = new TStruct("Resident");
      op.WriteStructBegin(struc);
      TField field = new TField();
      // AvatarId is written whenever flagged, so an id set to 0 is still sent as 0.
      if (__isset.AvatarId) {
        field.Name = "AvatarId";
        field.Type = TType.I64;
        field.ID = 1;
        op.WriteFieldBegin(field);
        op.WriteI64(AvatarId);
        op.WriteFieldEnd();
      }
      if (__isset.Gender) {
        field.Name = "Gender";
        field.Type = TType.I32;
        field.ID = 2;
        op.WriteFieldBegin(field);
        // Casting back to int sends the enum's underlying number, mirroring the cast in Read.
        op.WriteI32((int)Gender);
        op.WriteFieldEnd();
      }
      // string.IsNullOrEmpty drops both null and zero-length text, so a Nickname set to a
      // zero-length string is not written and reads back as null.
      if (!string.IsNullOrEmpty(Nickname) && __isset.Nickname) {
        field.Name = "Nickname";
        field.Type = TType.String;
        field.ID = 3;
        op.WriteFieldBegin(field);
        op.WriteString(Nickname);
        op.WriteFieldEnd();
      }
      if (__isset.LevelPoint) {
        field.Name = "LevelPoint";
        field.Type = TType.I16;
        field.ID = 4;
        op.WriteFieldBegin(field);
        op.WriteI16(LevelPoint);
        op.WriteFieldEnd();
      }
      // Outfit must be non-null and flagged, and its nested Write adds its own depth level inside
      // this one.
      if (Outfit != null && __isset.Outfit) {
        field.Name = "Outfit";
        field.Type = TType.Struct;
        field.ID = 5;
        op.WriteFieldBegin(field);
        Outfit.Write(op);
        op.WriteFieldEnd();
      }
      if (!string.IsNullOrEmpty(Greeting) && __isset.Greeting) {
        field.Name = "Greeting";
        field.Type = TType.String;
        field.ID = 6;
        op.WriteFieldBegin(field);
        op.WriteString(Greeting);
        op.WriteFieldEnd();
      }
      // Each count is written on its own flag, so one can appear without the other.
      if (__isset.GameFriendCount) {
        field.Name = "GameFriendCount";
        field.Type = TType.I16;
        field.ID = 7;
        op.WriteFieldBegin(field);
        op.WriteI16(GameFriendCount);
        op.WriteFieldEnd();
      }
      if (__isset.FollowerCount) {
        field.Name = "FollowerCount";
        field.Type = TType.I16;
        field.ID = 8;
        op.WriteFieldBegin(field);
        op.WriteI16(FollowerCount);
        op.WriteFieldEnd();
      }
      if (__isset.FameRef) {
        field.Name = "FameRef";
        field.Type = TType.I32;
        field.ID = 9;
        op.WriteFieldBegin(field);
        op.WriteI32(FameRef);
        op.WriteFieldEnd();
      }
      // ShardName follows the same rule as Nickname and Greeting: it must be flagged and
      // non-empty, or it is left out.
      if (!string.IsNullOrEmpty(ShardName) && __isset.ShardName) {
        field.Name = "ShardName";
        field.Type = TType.String;
        field.ID = 10;
        op.WriteFieldBegin(field);
        op.WriteString(ShardName);
        op.WriteFieldEnd();
      }
      // The stop marker closes the struct for the reader's loop.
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
