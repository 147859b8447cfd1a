/*
 * Holds a result code and three lists of change structs (shop changes, money changes and
 * money-achieve-event changes) and serializes them as a Thrift struct with IDs 1 to 4. Each
 * property setter flags its field in Isset. Write sends the result when it is flagged, and each
 * list only when it is flagged, non-null and holds at least one element. Read loops over the
 * incoming fields until Stop, builds a fresh list for each list field it finds, fills it with
 * elements that decode their own nested structs, and skips any field with an unknown ID or an
 * unexpected wire type.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace QuavaRix
{
    /// <summary>
    /// 增加路边商店容量应答
    /// </summary>
    public class RoadShopCapacityIncreaseAck : AckBase, TBase
    {
        /// <summary>
        /// Carried as an I32 in field 1 via an int cast in both directions.
        /// </summary>
        private RoadShopResult _Result;
        private List<RoadShopChangeBase> _RoadShopChangeList;
        private List<AvatarMoneyChangeBase> _MoneyChangeList;
        private List<MoneyAchieveEventChangeBase> _MoneyAchieveEventChangeList;

        /// <summary>
        /// Each flag is raised by its setter and is never lowered in this class. A flagged null
        /// list is still skipped by Write through its separate null check.
        /// </summary>
        private Isset __isset;
        private struct Isset
        {
            public bool Result;
            public bool RoadShopChangeList;
            public bool MoneyChangeList;
            public bool MoneyAchieveEventChangeList;
        }


        public RoadShopResult Result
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


        public List<RoadShopChangeBase> RoadShopChangeList
        {
            get
            {
                return _RoadShopChangeList;
            }
            set
            {
                __isset.RoadShopChangeList = true;
                this._RoadShopChangeList = value;
            }
        }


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
        /// Decodes into this instance without clearing it, so lists and flags not present in the
        /// stream survive from earlier use.
        /// </summary>
        public void Read(TProtocol ip)
        {
            // Depth is raised for this struct and lowered in finally. Each element read inside the
            // lists nests one level deeper.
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
                            // A field 1 with any wire type other than I32 is skipped, leaving
                            // Result and its flag unchanged.
                            if (field.Type == TType.I32)
                            {
                                // No check against the defined RoadShopResult members is made, so
                                // any int is accepted.
                                Result = (RoadShopResult)ip.ReadI32();
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.List)
                            {
                                {
                                    // A new list replaces any previous one, so a repeated field 2
                                    // keeps only its last occurrence.
                                    RoadShopChangeList = new List<RoadShopChangeBase>();
                                    TList _list106 = ip.ReadListBegin();
                                    // The count in the list header bounds the loop, and each
                                    // RoadShopChangeBase reads its own nested struct.
                                    for (int _i107 = 0; _i107 < _list106.Count; ++_i107)
                                    {
                                        RoadShopChangeBase _elem108;
                                        _elem108 = new RoadShopChangeBase();
                                        _elem108.Read(ip);
                                        RoadShopChangeList.Add(_elem108);
                                    }
                                    ip.ReadListEnd();
                                }
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.List)
                            {
                                {
                                    // Same pattern for field 3: the list is replaced, not appended
                                    // to, and each AvatarMoneyChangeBase decodes itself.
                                    MoneyChangeList = new List<AvatarMoneyChangeBase>();
                                    TList _list109 = ip.ReadListBegin();
                                    for (int _i110 = 0; _i110 < _list109.Count; ++_i110)
                                    {
                                        AvatarMoneyChangeBase _elem111;
                                        _elem111 = new AvatarMoneyChangeBase();
                                        _elem111.Read(ip);
                                        MoneyChangeList.Add(_elem111);
                                    }
                                    ip.ReadListEnd();
                                }
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 4:
                            if (field.Type == TType.List)
                            {
                                {
                                    // Field 4 is handled the same way as fields 2 and 3, with
                                    // MoneyAchieveEventChangeBase elements.
                                    MoneyAchieveEventChangeList = new List<MoneyAchieveEventChangeBase>();
                                    TList _list112 = ip.ReadListBegin();
                                    for (int _i113 = 0; _i113 < _list112.Count; ++_i113)
                                    {
                                        MoneyAchieveEventChangeBase _elem114;
                                        _elem114 = new MoneyAchieveEventChangeBase();
                                        _elem114.Read(ip);
                                        MoneyAchieveEventChangeList.Add(_elem114);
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
                            // An unknown ID is skipped with its whole payload so that the
                            // following field header is read from the right position.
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

        /// <summary>
        /// Writes the result, then the three lists in ID order, then Stop.
        /// </summary>
        public void Write(TProtocol op)
        {
            op.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("RoadShopCapacityIncreaseAck");
                op.WriteStructBegin(struc);
                // One TField is reused, and every block overwrites Name, Type and ID before
                // writing.
                TField field = new TField();
                if (__isset.Result)
                {
                    field.Name = "Result";
                    field.Type = TType.I32;
                    field.ID = 1;
                    op.WriteFieldBegin(field);
                    op.WriteI32((int)Result);
                    op.WriteFieldEnd();
                }
                // For example, a RoadShopChangeList with 0 elements writes nothing for field 2,
                // and the reader leaves RoadShopChangeList null (or at its earlier value if the
                // instance is reused).
                if (RoadShopChangeList != null && __isset.RoadShopChangeList)
                {
                    if (RoadShopChangeList.Count > 0)
                    {
                        field.Name = "RoadShopChangeList";
                        field.Type = TType.List;
                        field.ID = 2;
                        op.WriteFieldBegin(field);
                        {
                            // The header count is read from the list before it is iterated.
                            // Modifying the list during the loop makes List's enumerator throw.
                            op.WriteListBegin(new TList(TType.Struct, RoadShopChangeList.Count));
                            foreach (RoadShopChangeBase _iter115 in RoadShopChangeList)
                            {
                                _iter115.Write(op);
                            }
                            op.WriteListEnd();
                        }
                        op.WriteFieldEnd();
                    }
                }
                // The same three conditions apply: non-null, flagged and non-empty. Otherwise
                // field 3 is absent from the output.
                if (MoneyChangeList != null && __isset.MoneyChangeList)
                {
                    if (MoneyChangeList.Count > 0)
                    {
                        field.Name = "MoneyChangeList";
                        field.Type = TType.List;
                        field.ID = 3;
                        op.WriteFieldBegin(field);
                        {
                            op.WriteListBegin(new TList(TType.Struct, MoneyChangeList.Count));
                            foreach (AvatarMoneyChangeBase _iter116 in MoneyChangeList)
                            {
                                _iter116.Write(op);
                            }
                            op.WriteListEnd();
                        }
                        op.WriteFieldEnd();
                    }
                }
                // An empty event-change list is omitted exactly like the other two lists, so it
                // reads back as null.
                if (MoneyAchieveEventChangeList != null && __isset.MoneyAchieveEventChangeList)
                {
                    if (MoneyAchieveEventChangeList.Count > 0)
                    {
                        field.Name = "MoneyAchieveEventChangeList";
                        field.Type = TType.List;
                        field.ID = 4;
                        op.WriteFieldBegin(field);
                        {
                            op.WriteListBegin(new TList(TType.Struct, MoneyAchieveEventChangeList.Count));
                            foreach (MoneyAchieveEventChangeBase _iter117 in MoneyAchieveEventChangeList)
                            {
                                _iter117.Write(op);
                            }
                            op.WriteListEnd();
                        }
                        op.WriteFieldEnd();
                    }
                }
                // Stop marks the end of the fields for the reader's loop, and WriteStructEnd then
                // closes the struct.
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
