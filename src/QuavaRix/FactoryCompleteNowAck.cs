/*
 * Carries the response to an instant-build request as Thrift fields 1 to 7. Field 1 is a
 * FactoryResult code, and the other six are change lists for factories, avatar money,
 * achievements, main quests, side quests and money-achievement events. Each property setter flags
 * its field in the private Isset struct. Write sends the result when it is flagged, and each list
 * only when it is flagged, non-null and non-empty, in ID order. Read loops over fields until the
 * stop marker, rebuilds each list element by element, and assigns through the setters, so a
 * decoded message re-encodes the same fields. Both methods track recursion depth on the protocol.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 즉시 건설 응답
  /// </summary>
  public class FactoryCompleteNowAck : AckBase, TBase
  {
    /// <summary>
    /// Travels as its integer value in field 1.
    /// </summary>
    private FactoryResult _Result;
    private List<FactoryChangeBase> _FactoryChangeList;
    /// <summary>
    /// Field 3 here; the remaining lists take IDs 4 to 7, which differ from FactoryCompleteAck,
    /// where achievement changes are field 3.
    /// </summary>
    private List<AvatarMoneyChangeBase> _MoneyChangeList;
    private List<AchievementChangeBase> _AchievementChangeList;
    private List<MainQuestChangeBase> _MainQuestChangeList;
    private List<SideQuestChangeBase> _SideQuestChangeList;
    /// <summary>
    /// The last field, ID 7.
    /// </summary>
    private List<MoneyAchieveEventChangeBase> _MoneyAchieveEventChangeList;

    /// <summary>
    /// 즉시 건설 결과
    /// </summary>
    public FactoryResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        // Any assignment, including the default 0, flags Result so that Write sends it.
        __isset.Result = true;
        this._Result = value;
      }
    }

    /// <summary>
    /// 공장 변경 리스트
    /// </summary>
    public List<FactoryChangeBase> FactoryChangeList
    {
      get
      {
        return _FactoryChangeList;
      }
      set
      {
        // Assigning null still sets the flag, but Write skips a null list.
        __isset.FactoryChangeList = true;
        this._FactoryChangeList = value;
      }
    }

    /// <summary>
    /// 재화 변경 리스트
    /// </summary>
    public List<AvatarMoneyChangeBase> MoneyChangeList
    {
      get
      {
        return _MoneyChangeList;
      }
      set
      {
        __isset.MoneyChangeList = true;
        this._MoneyChangeList = value;
      }
    }

    /// <summary>
    /// 업적 변경 리스트
    /// </summary>
    public List<AchievementChangeBase> AchievementChangeList
    {
      get
      {
        return _AchievementChangeList;
      }
      set
      {
        __isset.AchievementChangeList = true;
        this._AchievementChangeList = value;
      }
    }

    /// <summary>
    /// 메인 퀘스트 변경 리스트
    /// </summary>
    public List<MainQuestChangeBase> MainQuestChangeList
    {
      get
      {
        return _MainQuestChangeList;
      }
      set
      {
        __isset.MainQuestChangeList = true;
        this._MainQuestChangeList = value;
      }
    }

    /// <summary>
    /// 사이드 퀘스트 변경 리스트
    /// </summary>
    public List<SideQuestChangeBase> SideQuestChangeList
    {
      get
      {
        return _SideQuestChangeList;
      }
      set
      {
        __isset.SideQuestChangeList = true;
        this._SideQuestChangeList = value;
      }
    }

    /// <summary>
    /// 재화 업적 이벤트 변경 리스트
    /// </summary>
    public List<MoneyAchieveEventChangeBase> MoneyAchieveEventChangeList
    {
      get
      {
        return _MoneyAchieveEventChangeList;
      }
      set
      {
        __isset.MoneyAchieveEventChangeList = true;
        this._MoneyAchieveEventChangeList = value;
      }
    }


    /// <summary>
    /// One flag per property, all false on a new instance, so a fresh object writes only the stop
    /// marker.
    /// </summary>
    private Isset __isset;
    private struct Isset
    {
      public bool Result;
      public bool FactoryChangeList;
      public bool MoneyChangeList;
      public bool AchievementChangeList;
      public bool MainQuestChangeList;
      public bool SideQuestChangeList;
      public bool MoneyAchieveEventChangeList;
    }

    /// <summary>
    /// Read does not reset existing properties, so any field missing from the input leaves its
    /// earlier value and flag in place.
    /// </summary>
    public void Read (TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        TField field;
        ip.ReadStructBegin();
        while (true)
        {
          // The header gives the field ID for the switch and the wire type for the checks in each
          // case.
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                // The cast does not validate, so an integer with no FactoryResult member is kept
                // as is.
                Result = (FactoryResult)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              // A list field with any other wire type is skipped whole, and MoneyChangeList and
              // the rest stay untouched.
              if (field.Type == TType.List) {
                {
                  // Replaces any earlier list, so a field that appears twice keeps only its second
                  // contents.
                  FactoryChangeList = new List<FactoryChangeBase>();
                  // The header count sets how many element structs are read; for example, a count
                  // of 2 reads exactly two FactoryChangeBase structs before ReadListEnd.
                  TList _list29 = ip.ReadListBegin();
                  for( int _i30 = 0; _i30 < _list29.Count; ++_i30)
                  {
                    FactoryChangeBase _elem31;
                    _elem31 = new FactoryChangeBase();
                    // Each element consumes its own struct from the stream, so the reads must stay
                    // in order and be complete before the list end is read.
                    _elem31.Read(ip);
                    FactoryChangeList.Add(_elem31);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.List) {
                {
                  // Money changes are read into AvatarMoneyChangeBase elements in the same
                  // element-by-element way.
                  MoneyChangeList = new List<AvatarMoneyChangeBase>();
                  TList _list32 = ip.ReadListBegin();
                  for( int _i33 = 0; _i33 < _list32.Count; ++_i33)
                  {
                    AvatarMoneyChangeBase _elem34;
                    _elem34 = new AvatarMoneyChangeBase();
                    _elem34.Read(ip);
                    MoneyChangeList.Add(_elem34);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.List) {
                {
                  AchievementChangeList = new List<AchievementChangeBase>();
                  TList _list35 = ip.ReadListBegin();
                  for( int _i36 = 0; _i36 < _list35.Count; ++_i36)
                  {
                    AchievementChangeBase _elem37;
                    _elem37 = new AchievementChangeBase();
                    _elem37.Read(ip);
                    AchievementChangeList.Add(_elem37);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.List) {
                {
                  // Main quest changes are field 5 here.
                  MainQuestChangeList = new List<MainQuestChangeBase>();
                  TList _list38 = ip.ReadListBegin();
                  for( int _i39 = 0; _i39 < _list38.Count; ++_i39)
                  {
                    MainQuestChangeBase _elem40;
                    _elem40 = new MainQuestChangeBase();
                    _elem40.Read(ip);
                    MainQuestChangeList.Add(_elem40);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.List) {
                {
                  // Side quest changes are field 6 here.
                  SideQuestChangeList = new List<SideQuestChangeBase>();
                  TList _list41 = ip.ReadListBegin();
                  for( int _i42 = 0; _i42 < _list41.Count; ++_i42)
                  {
                    SideQuestChangeBase _elem43;
                    _elem43 = new SideQuestChangeBase();
                    _elem43.Read(ip);
                    SideQuestChangeList.Add(_elem43);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.List) {
                {
                  // Money-achievement event changes are field 7, the highest ID this reader knows.
                  MoneyAchieveEventChangeList = new List<MoneyAchieveEventChangeBase>();
                  TList _list44 = ip.ReadListBegin();
                  for( int _i45 = 0; _i45 < _list44.Count; ++_i45)
                  {
                    MoneyAchieveEventChangeBase _elem46;
                    _elem46 = new MoneyAchieveEventChangeBase();
                    _elem46.Read(ip);
                    MoneyAchieveEventChangeList.Add(_elem46);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Any ID above 7, or any unknown ID, is skipped, so input with extra fields still
            // decodes.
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
        // Lowering the depth in finally keeps the counter balanced when a nested element throws
        // during reading.
        ip.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("FactoryCompleteNowAck");
        op.WriteStructBegin(struc);
        // Result is written whenever it has been assigned, whatever its value.
        if (__isset.Result)
        {
          {
            TField field = new TField();
            field.Name = "Result";
            field.Type = TType.I32;
            field.ID = 1;
            op.WriteFieldBegin(field);
            op.WriteI32((int)Result);
            op.WriteFieldEnd();
          }
        }
        if (__isset.FactoryChangeList && FactoryChangeList != null)
        {
          // Empty lists are left out, so a reader of this output leaves its FactoryChangeList null
          // and does not create an empty list.
          if (FactoryChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "FactoryChangeList";
            field.Type = TType.List;
            field.ID = 2;
            op.WriteFieldBegin(field);
            {
              // Writes Struct as the element type and the current count, which the reading loop
              // relies on.
              op.WriteListBegin(new TList(TType.Struct, FactoryChangeList.Count));
              foreach (FactoryChangeBase _iter47 in FactoryChangeList)
              {
                _iter47.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        // Each list is tested separately, so any mix of the six lists can be sent.
        if (__isset.MoneyChangeList && MoneyChangeList != null)
        {
          if (MoneyChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "MoneyChangeList";
            field.Type = TType.List;
            // The ID must match Read's case 3, or a reader would treat the money list as another
            // field or skip it.
            field.ID = 3;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, MoneyChangeList.Count));
              foreach (AvatarMoneyChangeBase _iter48 in MoneyChangeList)
              {
                _iter48.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        if (__isset.AchievementChangeList && AchievementChangeList != null)
        {
          if (AchievementChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "AchievementChangeList";
            field.Type = TType.List;
            // Achievement changes are field 4 in this message, unlike field 3 in
            // FactoryCompleteAck.
            field.ID = 4;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, AchievementChangeList.Count));
              foreach (AchievementChangeBase _iter49 in AchievementChangeList)
              {
                _iter49.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        if (__isset.MainQuestChangeList && MainQuestChangeList != null)
        {
          if (MainQuestChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "MainQuestChangeList";
            field.Type = TType.List;
            field.ID = 5;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, MainQuestChangeList.Count));
              foreach (MainQuestChangeBase _iter50 in MainQuestChangeList)
              {
                _iter50.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        if (__isset.SideQuestChangeList && SideQuestChangeList != null)
        {
          if (SideQuestChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "SideQuestChangeList";
            field.Type = TType.List;
            field.ID = 6;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, SideQuestChangeList.Count));
              foreach (SideQuestChangeBase _iter51 in SideQuestChangeList)
              {
                _iter51.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        // The last list follows the same rule: it is written only when flagged, non-null and
        // non-empty.
        if (__isset.MoneyAchieveEventChangeList && MoneyAchieveEventChangeList != null)
        {
          if (MoneyAchieveEventChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "MoneyAchieveEventChangeList";
            field.Type = TType.List;
            // Field 7 matches Read's case 7.
            field.ID = 7;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, MoneyAchieveEventChangeList.Count));
              foreach (MoneyAchieveEventChangeBase _iter52 in MoneyAchieveEventChangeList)
              {
                _iter52.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        // The stop marker ends Read's field loop; without it a reader would run past the struct.
        op.WriteFieldStop();
        op.WriteStructEnd();
      }
      finally
      {
        // Runs in finally so the depth counter is restored even if an element's Write throws.
        op.DecrementRecursionDepth();
      }
    }
  }
}
