/*
 * Holds a road shop's state (a 16-bit capacity, a list of item structs, an advert-available time
 * and a notice text) and converts it to and from a Thrift protocol stream. Each property setter
 * records a flag in the private Isset struct. Write emits only flagged fields, so a field that was
 * never assigned is absent from the output rather than written as its default. Read assigns
 * through the same setters, so every field taken from the stream becomes flagged and is written
 * again by the next Write.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace QuavaRix
{
    /// <summary>
    /// 路边商店
    /// </summary>
    public class RoadShop : TBase
    {
        /// <summary>
        /// Carried on the wire as field 1, an I16, so only values from -32768 to 32767 fit.
        /// </summary>
        private short _Capacity;
        private List<RoadShopItem> _RoadShopItemList;
        /// <summary>
        /// Travels as DateTime.Ticks in field 3. The DateTime Kind is not part of the number sent,
        /// so a UTC or local time reads back with Kind Unspecified.
        /// </summary>
        private DateTime _CanAdvertAt;
        private string _Notice;

        /// <summary>
        /// One flag per field. A flag turns true on the first assignment through its property, and
        /// nothing in this class sets it back to false, so assigning null or zero still counts as
        /// set.
        /// </summary>
        private Isset __isset;
        private struct Isset
        {
            public bool Capacity;
            public bool RoadShopItemList;
            public bool CanAdvertAt;
            public bool Notice;
        }


        /// <summary>
        /// Assigning 0 here still marks the field as set, so Write sends a Capacity of 0 instead of
        /// leaving field 1 out.
        /// </summary>
        public short Capacity
        {
            get
            {
                return _Capacity;
            }
            set
            {
                __isset.Capacity = true;
                this._Capacity = value;
            }
        }


        public List<RoadShopItem> RoadShopItemList
        {
            get
            {
                return _RoadShopItemList;
            }
            set
            {
                __isset.RoadShopItemList = true;
                this._RoadShopItemList = value;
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


        public string Notice
        {
            get
            {
                return _Notice;
            }
            set
            {
                __isset.Notice = true;
                this._Notice = value;
            }
        }

        /// <summary>
        /// Fills this object from the stream field by field until the Stop marker. Nothing is
        /// cleared first, so reading into a used instance keeps the old values and flags of any
        /// field the stream leaves out.
        /// </summary>
        public void Read(TProtocol ip)
        {
            // The increment here and the decrement in finally keep the protocol's nesting count
            // balanced even when a read throws. Each nested RoadShopItem.Read adds its own level
            // inside this one.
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
                    // A field whose ID is unknown, or whose wire type differs from the expected
                    // one, is skipped as a whole, so extra or retyped fields from a peer don't
                    // derail decoding.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.I16)
                            {
                                Capacity = ip.ReadI16();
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
                                    // A fresh list replaces any earlier one, so if field 2 arrives
                                    // twice only the last occurrence survives.
                                    RoadShopItemList = new List<RoadShopItem>();
                                    TList _list89 = ip.ReadListBegin();
                                    // The loop is bounded by the count in the list header. Each
                                    // element is a new RoadShopItem that consumes its own nested
                                    // struct from the stream.
                                    for (int _i90 = 0; _i90 < _list89.Count; ++_i90)
                                    {
                                        RoadShopItem _elem91;
                                        _elem91 = new RoadShopItem();
                                        _elem91.Read(ip);
                                        RoadShopItemList.Add(_elem91);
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
                                // new DateTime(long) throws ArgumentOutOfRangeException for ticks
                                // below zero or above DateTime.MaxValue.Ticks, which aborts the
                                // whole read.
                                CanAdvertAt = new DateTime(ip.ReadI64());
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 4:
                            if (field.Type == TType.String)
                            {
                                Notice = ip.ReadString();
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

        /// <summary>
        /// Emits the flagged fields in ID order 1 to 4, then the Stop marker, inside one
        /// recursion-depth bracket.
        /// </summary>
        public void Write(TProtocol op)
        {
            op.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("RoadShop");
                op.WriteStructBegin(struc);
                // One TField instance is reused. Each block overwrites Name, Type and ID before
                // calling WriteFieldBegin.
                TField field = new TField();
                if (__isset.Capacity)
                {
                    field.Name = "Capacity";
                    field.Type = TType.I16;
                    field.ID = 1;
                    op.WriteFieldBegin(field);
                    op.WriteI16(Capacity);
                    op.WriteFieldEnd();
                }
                // The list goes out only when it is non-null, flagged and non-empty. An empty list
                // is dropped entirely, so after a round trip RoadShopItemList is null rather than
                // an empty list (Count 0 in, null out).
                if (RoadShopItemList != null && __isset.RoadShopItemList)
                {
                    if (RoadShopItemList.Count > 0)
                    {
                        field.Name = "RoadShopItemList";
                        field.Type = TType.List;
                        field.ID = 2;
                        op.WriteFieldBegin(field);
                        {
                            // The header count is taken before the loop. The list must not change
                            // while it is enumerated, or List's enumerator throws.
                            op.WriteListBegin(new TList(TType.Struct, RoadShopItemList.Count));
                            foreach (RoadShopItem _iter92 in RoadShopItemList)
                            {
                                _iter92.Write(op);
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
                    op.WriteI64(CanAdvertAt.Ticks);
                    op.WriteFieldEnd();
                }
                // Text follows the same rule: a null or empty notice is omitted, so an empty
                // string reads back as null.
                if (Notice != null && __isset.Notice)
                {
                    if (Notice.Length > 0)
                    {
                        field.Name = "Notice";
                        field.Type = TType.String;
                        field.ID = 4;
                        op.WriteFieldBegin(field);
                        op.WriteString(Notice);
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
