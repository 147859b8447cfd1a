/*
 * Describes one advert-paper entry (a stuff reference, a 16-bit count, an int price, a 64-bit
 * seller id, a nickname and a FriendState) and serializes it as a Thrift struct. Field IDs run
 * from 1 to 5 and then jump to 7. No field uses ID 6, so an incoming field 6 falls to the default
 * branch and is skipped. Each property setter flags its field. Write emits the flagged fields in
 * ID order, and it also drops the nickname when that is null or empty.
 */
using System;
using Thrift.Protocol;

namespace QuavaRix
{
    public class RoadShopAdvertPaperItem : TBase
    {
        private int _StuffRef;
        /// <summary>
        /// Sent as an I16, so a count above 32767 cannot be represented on the wire.
        /// </summary>
        private short _Count;
        private int _Price;
        /// <summary>
        /// Sent as a full I64 in field 4, so the whole long range round-trips unchanged.
        /// </summary>
        private long _SellerId;
        private string _Nickname;
        private FriendState _State;

        /// <summary>
        /// Value fields have no null state, so these flags are what separate "not assigned" from 0.
        /// An item whose Price was never assigned omits field 3, while Price = 0 sends field 3 with
        /// the value 0.
        /// </summary>
        private Isset __isset;
        private struct Isset
        {
            public bool StuffRef;
            public bool Count;
            public bool Price;
            public bool SellerId;
            public bool Nickname;
            public bool State;
        }


        public int StuffRef
        {
            get
            {
                return _StuffRef;
            }
            set
            {
                __isset.StuffRef = true;
                this._StuffRef = value;
            }
        }


        public short Count
        {
            get
            {
                return _Count;
            }
            set
            {
                __isset.Count = true;
                this._Count = value;
            }
        }


        public int Price
        {
            get
            {
                return _Price;
            }
            set
            {
                __isset.Price = true;
                this._Price = value;
            }
        }


        public long SellerId
        {
            get
            {
                return _SellerId;
            }
            set
            {
                __isset.SellerId = true;
                this._SellerId = value;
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


        public FriendState State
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
        /// Reads into this instance until Stop. Values for fields absent from the stream are kept
        /// as they were, not reset.
        /// </summary>
        public void Read(TProtocol ip)
        {
            // Every nested item read adds one level to the protocol's depth count, and the finally
            // block removes that level even on failure.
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
                    // Dispatch is by field ID. For each known ID, a mismatched wire type is
                    // skipped rather than converted.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.I32)
                            {
                                StuffRef = ip.ReadI32();
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.I16)
                            {
                                Count = ip.ReadI16();
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.I32)
                            {
                                Price = ip.ReadI32();
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 4:
                            if (field.Type == TType.I64)
                            {
                                SellerId = ip.ReadI64();
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        case 5:
                            if (field.Type == TType.String)
                            {
                                Nickname = ip.ReadString();
                            }
                            else
                            {
                                TProtocolUtil.Skip(ip, field.Type);
                            }
                            break;
                        // ID 7 follows 5 directly, so a field 6 from a peer reaches the default
                        // branch.
                        case 7:
                            if (field.Type == TType.I32)
                            {
                                // The int becomes a FriendState without any range check, so
                                // undefined values are kept as raw numbers.
                                State = (FriendState)ip.ReadI32();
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
        /// Writes the flagged fields in ID order (1, 2, 3, 4, 5, 7), then the Stop marker.
        /// </summary>
        public void Write(TProtocol op)
        {
            op.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("RoadShopAdvertPaperItem");
                op.WriteStructBegin(struc);
                // One TField is reused, and each block sets Name, Type and ID again before
                // WriteFieldBegin.
                TField field = new TField();
                if (__isset.StuffRef)
                {
                    field.Name = "StuffRef";
                    field.Type = TType.I32;
                    field.ID = 1;
                    op.WriteFieldBegin(field);
                    op.WriteI32(StuffRef);
                    op.WriteFieldEnd();
                }
                if (__isset.Count)
                {
                    field.Name = "Count";
                    field.Type = TType.I16;
                    field.ID = 2;
                    op.WriteFieldBegin(field);
                    op.WriteI16(Count);
                    op.WriteFieldEnd();
                }
                if (__isset.Price)
                {
                    field.Name = "Price";
                    field.Type = TType.I32;
                    field.ID = 3;
                    op.WriteFieldBegin(field);
                    op.WriteI32(Price);
                    op.WriteFieldEnd();
                }
                if (__isset.SellerId)
                {
                    field.Name = "SellerId";
                    field.Type = TType.I64;
                    field.ID = 4;
                    op.WriteFieldBegin(field);
                    op.WriteI64(SellerId);
                    op.WriteFieldEnd();
                }
                // A null or empty nickname is left out, so an item sent with Nickname = "" reads
                // back with Nickname null.
                if (Nickname != null && __isset.Nickname)
                {
                    if (Nickname.Length > 0)
                    {
                        field.Name = "Nickname";
                        field.Type = TType.String;
                        field.ID = 5;
                        op.WriteFieldBegin(field);
                        op.WriteString(Nickname);
                        op.WriteFieldEnd();
                    }
                }
                // State is written as its int value whenever it is flagged, including a zero
                // value.
                if (__isset.State)
                {
                    field.Name = "State";
                    field.Type = TType.I32;
                    field.ID = 7;
                    op.WriteFieldBegin(field);
                    op.WriteI32((int)State);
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
