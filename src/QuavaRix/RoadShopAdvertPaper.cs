/*
 * Holds a list of advert paper items and an expiry time, and reads and writes them as a Thrift
 * struct: the item list is field 1 and the expiry ticks are field 2. The property setters flag
 * each field as set. Write emits the expiry only when it is flagged, and the list only when it is
 * flagged, non-null and non-empty. Each item is encoded by its own RoadShopAdvertPaperItem Read or
 * Write, nested inside this struct's recursion-depth bracket.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace QuavaRix
{
    public class RoadShopAdvertPaper : TBase
    {
        private List<RoadShopAdvertPaperItem> _ItemList;
        /// <summary>
        /// Sent as DateTime.Ticks. For example, DateTime.MinValue goes out as 0 and reads back as
        /// MinValue, but the Kind is not carried.
        /// </summary>
        private DateTime _ExpireAt;

        /// <summary>
        /// A flag is raised by the matching setter and stays raised. Assigning a null ItemList
        /// still sets its flag, although Write then skips the null list.
        /// </summary>
        private Isset __isset;
        private struct Isset
        {
            public bool ItemList;
            public bool ExpireAt;
        }


        public List<RoadShopAdvertPaperItem> ItemList
        {
            get
            {
                return _ItemList;
            }
            set
            {
                __isset.ItemList = true;
                this._ItemList = value;
            }
        }


        public DateTime ExpireAt
        {
            get
            {
                return _ExpireAt;
            }
            set
            {
                __isset.ExpireAt = true;
                this._ExpireAt = value;
            }
        }

        /// <summary>
        /// Reads fields until Stop without clearing any existing state, so an absent field keeps
        /// its previous value.
        /// </summary>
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
                            if (field.Type == TType.List)
                            {
                                {
                                    // A new list replaces any earlier one, so a second field 1
                                    // overwrites the first rather than merging with it.
                                    ItemList = new List<RoadShopAdvertPaperItem>();
                                    TList _list102 = ip.ReadListBegin();
                                    // The header count bounds the loop, and each
                                    // RoadShopAdvertPaperItem decodes its own nested struct.
                                    for (int _i103 = 0; _i103 < _list102.Count; ++_i103)
                                    {
                                        RoadShopAdvertPaperItem _elem104;
                                        _elem104 = new RoadShopAdvertPaperItem();
                                        _elem104.Read(ip);
                                        ItemList.Add(_elem104);
                                    }
                                    ip.ReadListEnd();
                                }
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.I64)
                            {
                                // Ticks outside the DateTime range throw
                                // ArgumentOutOfRangeException here and end the read.
                                ExpireAt = new DateTime(ip.ReadI64());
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
        /// Writes the list, then the expiry, then Stop. The order follows the field IDs.
        /// </summary>
        public void Write(TProtocol op)
        {
            op.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("RoadShopAdvertPaper");
                op.WriteStructBegin(struc);
                TField field = new TField();
                // An empty or null ItemList is omitted, so after a round trip a reader finds
                // ItemList null, not an empty list.
                if (ItemList != null && __isset.ItemList)
                {
                    if (ItemList.Count > 0)
                    {
                        field.Name = "ItemList";
                        field.Type = TType.List;
                        field.ID = 1;
                        op.WriteFieldBegin(field);
                        {
                            // The list header declares Struct elements and the current count, and
                            // every element then writes itself in turn.
                            op.WriteListBegin(new TList(TType.Struct, ItemList.Count));
                            foreach (RoadShopAdvertPaperItem _iter105 in ItemList)
                            {
                                _iter105.Write(op);
                            }
                            op.WriteListEnd();
                        }
                        op.WriteFieldEnd();
                    }
                }
                if (__isset.ExpireAt)
                {
                    field.Name = "ExpireAt";
                    field.Type = TType.I64;
                    field.ID = 2;
                    op.WriteFieldBegin(field);
                    op.WriteI64(ExpireAt.Ticks);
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
