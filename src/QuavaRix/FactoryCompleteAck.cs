/*
 * Carries the response to a factory build completion: a FactoryResult code plus change lists for
 * factories, achievements, main quests and side quests, as Thrift fields 1 to 5. Every property
 * setter sets a matching flag in the private Isset struct. Write sends the result when it is
 * flagged, and each list only when it is flagged, non-null and non-empty, in field ID order. Read
 * walks the fields until the stop marker, dispatches on ID, rebuilds each list element by element,
 * and assigns through the setters so decoded values are flagged for re-encoding.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;

namespace QuavaRix
{
  /// <summary>
  /// 공장 건설 완료 응답
  /// </summary>
  public class FactoryCompleteAck : AckBase, TBase
  {
    /// <summary>
    /// Sent as its integer value in field 1.
    /// </summary>
    private FactoryResult _Result;
    private List<FactoryChangeBase> _FactoryChangeList;
    private List<AchievementChangeBase> _AchievementChangeList;
    private List<MainQuestChangeBase> _MainQuestChangeList;
    private List<SideQuestChangeBase> _SideQuestChangeList;

    /// <summary>
    /// 공장 건설 완료 결과
    /// </summary>
    public FactoryResult Result
    {
      get
      {
        return _Result;
      }
      set
      {
        // Assigning any value, including the default 0, flags Result, so Write sends it.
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
        __isset.FactoryChangeList = true;
        this._FactoryChangeList = value;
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
    /// Records which properties were assigned; Write uses it to decide which fields to send.
    /// </summary>
    private Isset __isset;
    private struct Isset
    {
      public bool Result;
      public bool FactoryChangeList;
      public bool AchievementChangeList;
      public bool MainQuestChangeList;
      public bool SideQuestChangeList;
    }

    /// <summary>
    /// Read does not clear earlier state, so properties whose fields are absent from the input keep
    /// their prior values and flags.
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
          // Each field header supplies the ID and wire type that the switch and type checks below
          // use.
          field = ip.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                // The cast accepts any integer, including values with no FactoryResult member.
                Result = (FactoryResult)ip.ReadI32();
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            case 2:
              // If the wire type does not match, the field is skipped and the property stays as it
              // was.
              if (field.Type == TType.List) {
                {
                  // A new list replaces any earlier one before elements are added, so a repeated
                  // field keeps only its last occurrence.
                  FactoryChangeList = new List<FactoryChangeBase>();
                  // Only the count from the list header drives the loop; the element type it
                  // declares is not checked before each element's own Read runs.
                  TList _list0 = ip.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    FactoryChangeBase _elem2;
                    _elem2 = new FactoryChangeBase();
                    // Each element reads its own struct from the stream, so elements must be read
                    // in order before ReadListEnd.
                    _elem2.Read(ip);
                    FactoryChangeList.Add(_elem2);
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
                  // Achievement changes are field 3 in this message; FactoryCompleteNowAck uses
                  // other IDs for the same kinds of list.
                  AchievementChangeList = new List<AchievementChangeBase>();
                  TList _list3 = ip.ReadListBegin();
                  for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                  {
                    AchievementChangeBase _elem5;
                    _elem5 = new AchievementChangeBase();
                    _elem5.Read(ip);
                    AchievementChangeList.Add(_elem5);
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
                  MainQuestChangeList = new List<MainQuestChangeBase>();
                  TList _list6 = ip.ReadListBegin();
                  for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                  {
                    MainQuestChangeBase _elem8;
                    _elem8 = new MainQuestChangeBase();
                    _elem8.Read(ip);
                    MainQuestChangeList.Add(_elem8);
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
                  SideQuestChangeList = new List<SideQuestChangeBase>();
                  TList _list9 = ip.ReadListBegin();
                  for( int _i10 = 0; _i10 < _list9.Count; ++_i10)
                  {
                    SideQuestChangeBase _elem11;
                    _elem11 = new SideQuestChangeBase();
                    _elem11.Read(ip);
                    SideQuestChangeList.Add(_elem11);
                  }
                  ip.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(ip, field.Type);
              }
              break;
            // Unknown IDs are skipped, so input with extra fields still decodes.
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
        // Lowering the depth in finally keeps the counter balanced even if a nested element's Read
        // throws.
        ip.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol op) {
      op.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("FactoryCompleteAck");
        op.WriteStructBegin(struc);
        // Result is written whenever it was assigned, even if it was assigned its default value.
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
          // Empty lists are dropped: with an empty FactoryChangeList the field is missing from the
          // output, and a reader leaves its list null.
          if (FactoryChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "FactoryChangeList";
            field.Type = TType.List;
            field.ID = 2;
            op.WriteFieldBegin(field);
            {
              // The header declares Struct elements and the count that Read loops over; for
              // example, three entries give a header of (Struct, 3) followed by three element
              // structs.
              op.WriteListBegin(new TList(TType.Struct, FactoryChangeList.Count));
              foreach (FactoryChangeBase _iter12 in FactoryChangeList)
              {
                _iter12.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        // Each remaining list gets the same test: it must be flagged, non-null and non-empty.
        if (__isset.AchievementChangeList && AchievementChangeList != null)
        {
          if (AchievementChangeList.Count > 0)
          {
            TField field = new TField();
            field.Name = "AchievementChangeList";
            field.Type = TType.List;
            // Field IDs must match the peer's definition of this message; here achievement changes
            // are field 3.
            field.ID = 3;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, AchievementChangeList.Count));
              foreach (AchievementChangeBase _iter13 in AchievementChangeList)
              {
                _iter13.Write(op);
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
            field.ID = 4;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, MainQuestChangeList.Count));
              foreach (MainQuestChangeBase _iter14 in MainQuestChangeList)
              {
                _iter14.Write(op);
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
            field.ID = 5;
            op.WriteFieldBegin(field);
            {
              op.WriteListBegin(new TList(TType.Struct, SideQuestChangeList.Count));
              foreach (SideQuestChangeBase _iter15 in SideQuestChangeList)
              {
                _iter15.Write(op);
              }
              op.WriteListEnd();
            }
            op.WriteFieldEnd();
          }
        }
        // Closes the field sequence; Read's loop stops on this marker.
        op.WriteFieldStop();
        op.WriteStructEnd();
      }
      finally
      {
        // Runs in finally so the depth counter is restored even when an element's Write throws.
        op.DecrementRecursionDepth();
      }
    }
  }
}
