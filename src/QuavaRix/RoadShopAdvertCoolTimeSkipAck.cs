/*
 * Carries a result code, a list of money changes, an advert-available time and a list of
 * money-achieve-event changes, and serializes them as a Thrift struct with field IDs 1 to 4.
 * Assigning any property sets its flag in Isset. Write emits only flagged fields, and it also
 * drops either list when that list is null or empty. Read walks the incoming fields until Stop,
 * decodes IDs 1 to 4 when their wire type matches and skips everything else, assigning through the
 * setters so that received fields count as set.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace QuavaRix
{
    public class RoadShopAdvertCoolTimeSkipAck : AckBase, TBase
    {
        /// <summary>
        /// Sent as its underlying int in field 1 (I32).
        /// </summary>
        private RoadShopResult _Result;
        private List<AvatarMoneyChangeBase> _MoneyChangeList;
        private DateTime _CanAdvertAt;
        private List<MoneyAchieveEventChangeBase> _MoneyAchieveEventChangeList;

        /// <summary>
        /// Flags start false and are set only by the property setters. This class has no path that
        /// clears them.
        /// </summary>
        private Isset __isset;
        private struct Isset
        {
            public bool Result;
            public bool MoneyChangeList;
            public bool CanAdvertAt;
            public bool MoneyAchieveEventChangeList;
        }


        /// <summary>
        /// An enum has no null state, so the flag is the only way Write knows a result was
        /// assigned. An unassigned Result is omitted rather than sent as the enum's zero value.
        /// </summary>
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


        public DateTime CanAdvertAt
        {
            get
            {
                return _CanAdvertAt;
            }
            set
            {
                __isset.CanAdvertAt = true;
                this._CanAdvertAt = value;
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
        /// Decodes into this instance without resetting it, so fields missing from the stream keep
        /// whatever values and flags they already had.
        /// </summary>
        public void Read(TProtocol ip)
        {
            // The finally block undoes this increment on every exit path. The nested element reads
            // below each add one more level while they run.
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
                                // The int is cast without checking that it names a defined
                                // RoadShopResult member, so unknown codes from a peer pass through
                                // as bare numeric enum values.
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
                                    // A new list is created for each occurrence, so a repeated
                                    // field 2 replaces the earlier list instead of appending to
                                    // it.
                                    MoneyChangeList = new List<AvatarMoneyChangeBase>();
                                    TList _list94 = ip.ReadListBegin();
                                    // The header count bounds the loop. Each AvatarMoneyChangeBase
                                    // reads its own nested struct before it is added.
                                    for (int _i95 = 0; _i95 < _list94.Count; ++_i95)
                                    {
                                        AvatarMoneyChangeBase _elem96;
                                        _elem96 = new AvatarMoneyChangeBase();
                                        _elem96.Read(ip);
                                        MoneyChangeList.Add(_elem96);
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
                            if (field.Type == TType.I64)
                            {
                                // Ticks outside the DateTime range make this constructor throw,
                                // which ends the read partway through.
                                CanAdvertAt = new DateTime(ip.ReadI64());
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
                                    // Same replace-on-repeat behaviour as field 2, here for the
                                    // event-change list in field 4.
                                    MoneyAchieveEventChangeList = new List<MoneyAchieveEventChangeBase>();
                                    TList _list97 = ip.ReadListBegin();
                                    for (int _i98 = 0; _i98 < _list97.Count; ++_i98)
                                    {
                                        MoneyAchieveEventChangeBase _elem99;
                                        _elem99 = new MoneyAchieveEventChangeBase();
                                        _elem99.Read(ip);
                                        MoneyAchieveEventChangeList.Add(_elem99);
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
                            // An unknown ID, for example a field 5 from a newer peer, is skipped
                            // along with its full payload so that the next field header lines up.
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
        /// Writes the flagged fields in ID order, then Stop. The struct name passed to
        /// WriteStructBegin carries no field data.
        /// </summary>
        public void Write(TProtocol op)
        {
            op.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("RoadShopAdvertCoolTimeSkipAck");
                op.WriteStructBegin(struc);
                // A single TField is reused, and each block resets Name, Type and ID before
                // writing.
                TField field = new TField();
                if (__isset.Result)
                {
                    field.Name = "Result";
                    field.Type = TType.I32;
                    field.ID = 1;
                    op.WriteFieldBegin(field);
                    // The (int) cast mirrors the I32 read, so any enum value round-trips, whether
                    // or not it is defined.
                    op.WriteI32((int)Result);
                    op.WriteFieldEnd();
                }
                // Non-null, flagged and non-empty are all required. A flagged but empty
                // MoneyChangeList produces no field 2, and the reader then sees null.
                if (MoneyChangeList != null && __isset.MoneyChangeList)
                {
                    if (MoneyChangeList.Count > 0)
                    {
                        field.Name = "MoneyChangeList";
                        field.Type = TType.List;
                        field.ID = 2;
                        op.WriteFieldBegin(field);
                        {
                            // The element count in the header comes from the list as it is now,
                            // and each element then writes its own nested struct.
                            op.WriteListBegin(new TList(TType.Struct, MoneyChangeList.Count));
                            foreach (AvatarMoneyChangeBase _iter100 in MoneyChangeList)
                            {
                                _iter100.Write(op);
                            }
                            op.WriteListEnd();
                        }
                        op.WriteFieldEnd();
                    }
                }
                if (__isset.CanAdvertAt)
                {
                    field.Name = "CanAdvertAt";
                    field.Type = TType.I64;
                    field.ID = 3;
                    op.WriteFieldBegin(field);
                    // Only Ticks is sent, so the Kind of CanAdvertAt is lost in transit.
                    op.WriteI64(CanAdvertAt.Ticks);
                    op.WriteFieldEnd();
                }
                // Both an empty MoneyAchieveEventChangeList and a null one produce no field 4, and
                // a reader sees null in both cases.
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
                            foreach (MoneyAchieveEventChangeBase _iter101 in MoneyAchieveEventChangeList)
                            {
                                _iter101.Write(op);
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

}
