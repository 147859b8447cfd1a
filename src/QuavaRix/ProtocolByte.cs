/*
 * Defines serializable message structs that move their properties to and from Thrift struct fields
 * through a TProtocol. Each class with fields pairs a private Isset struct with property setters:
 * assigning a property, from caller code or from Read, marks that field as set, and Write emits
 * only marked fields. Read consumes field headers until a Stop header. It matches each header by
 * numeric ID and wire type, and skips unknown IDs and mismatched types, so the IDs and types used
 * in Read and Write must match the peer's. List fields hand each element to that element type's
 * own Read or Write.
 */
using System.Collections.Generic;
using System;

namespace QuavaRix
{
	/// <summary>
	/// Holds one optional list field, ID 1, of OneToOneChatChangeBase structs. Write sends the list
	/// only when it is set, non-null and non-empty, so an empty list written and then read into a
	/// new instance leaves the property null.
	/// </summary>
	public class OneToOneChatChangeNoti : NotiBase, Thrift.Protocol.TBase
	{
		/// <summary>
		/// Stays null until assigned or read. The getter returns this same list object, so adding
		/// to it after assignment changes what Write sends without touching the flag.
		/// </summary>
		private List<OneToOneChatChangeBase> _OneToOneChatChangeList;
		
		public List<OneToOneChatChangeBase> OneToOneChatChangeList {
			get {
				return this._OneToOneChatChangeList;
			}
			set {
				// The flag is raised before the value is stored, so assigning null still counts as
				// set. Write's null check is what keeps a null list off the wire.
				this.__isset.OneToOneChatChangeList = true;
				this._OneToOneChatChangeList = value;
			}
		}
		
		
		/// <summary>
		/// The default struct value leaves the flag false, so a freshly constructed instance writes
		/// only the struct header and the Stop marker.
		/// </summary>
		private Isset __isset;
		private struct Isset {
			public bool OneToOneChatChangeList;
		}
		
		/// <summary>
		/// Fills this instance from the struct at the protocol's current position. A field absent
		/// from the input keeps its earlier value, so reading into a reused instance does not clear
		/// old data.
		/// </summary>
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			// Depth is raised before any read and lowered in the finally block. This keeps the
			// protocol's nesting count balanced even when a nested element's Read throws partway
			// through.
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				// The loop exits only on a Stop header. Every other header, known or unknown, is
				// consumed together with its value, which keeps the stream aligned for the next
				// field.
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							// The list is taken only when the header's type is List. Any other
							// wire type under ID 1 is skipped rather than misread as list data.
							if (field.Type == Thrift.Protocol.TType.List) {
								{
									// A new list replaces any earlier one and goes through the
									// setter, so the flag is raised even when the incoming count
									// is zero.
									OneToOneChatChangeList = new List<OneToOneChatChangeBase>();
									Thrift.Protocol.TList _list0 = ip.ReadListBegin();
									// The iteration count comes from the list header. Each pass
									// builds a fresh element and lets its Read consume exactly one
									// nested struct before the element is appended.
									for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
									{
										OneToOneChatChangeBase _elem2 = new OneToOneChatChangeBase();
										_elem2 = new OneToOneChatChangeBase();
										_elem2.Read(ip);
										OneToOneChatChangeList.Add(_elem2);
									}
									ip.ReadListEnd();
								}
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							break;
					}
					// Closes each field after its value has been read or skipped, pairing with the
					// ReadFieldBegin at the top of the loop.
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
		/// Writes the struct header, then each emitted field in ascending ID order, and finally the
		/// Stop marker that ends the reader's loop.
		/// </summary>
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatChangeNoti");
				op.WriteStructBegin(struc);
				// One TField object is reused for every field. Each branch sets Name, Type and ID
				// before WriteFieldBegin, so nothing carries over from an earlier field.
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				// There are three gates: the flag is set, the list is non-null, and the list is
				// non-empty. For example, a set but empty list writes nothing, and the reader
				// receives a struct containing only Stop.
				if (__isset.OneToOneChatChangeList) {
					if (OneToOneChatChangeList != null) {
						if (OneToOneChatChangeList.Count != 0) {
							field.Name = "OneToOneChatChangeList";
							field.Type = Thrift.Protocol.TType.List;
							field.ID = 1;
							op.WriteFieldBegin(field);
							{
								// The list header declares Struct elements and the current Count.
								// The list must not change during the foreach; a List enumerator
								// throws InvalidOperationException if it is modified mid-loop.
								op.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, OneToOneChatChangeList.Count));
								foreach (OneToOneChatChangeBase _iter3 in OneToOneChatChangeList)
								{
									_iter3.Write(op);
								}
								op.WriteListEnd();
							}
							op.WriteFieldEnd();
						}
					}
				}
				// Stop must come before WriteStructEnd. Without it, the reader's field loop would
				// not know the struct had ended.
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
	/// Three optional fields: ID 1 is an I64 id, ID 2 is a string, and ID 3 is a DateTime carried
	/// as an I64 tick count. Only TBase is implemented here, with no base message class.
	/// </summary>
	public class OneToOneChatChangePropose : Thrift.Protocol.TBase
	{
		private long _ProposerId;
		private string _Nickname;
		private DateTime _ProposeExpireAt;
		
		public long ProposerId {
			get {
				return this._ProposerId;
			}
			set {
				// For value-type fields the flag is the only way to tell an explicit zero from a
				// value never assigned. Setting ProposerId to 0 still sends field 1.
				this.__isset.ProposerId = true;
				this._ProposerId = value;
			}
		}
		
		public string Nickname {
			get {
				return this._Nickname;
			}
			set {
				this.__isset.Nickname = true;
				this._Nickname = value;
			}
		}
		
		public DateTime ProposeExpireAt {
			get {
				return this._ProposeExpireAt;
			}
			set {
				this.__isset.ProposeExpireAt = true;
				this._ProposeExpireAt = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool ProposerId;
			public bool Nickname;
			public bool ProposeExpireAt;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							// The value is accepted only under ID 1 with type I64. An I32 arriving
							// under the same ID is skipped, and ProposerId keeps its previous
							// value.
							if (field.Type == Thrift.Protocol.TType.I64) {
								ProposerId = ip.ReadI64();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 2:
							if (field.Type == Thrift.Protocol.TType.String) {
								Nickname = ip.ReadString();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 3:
							if (field.Type == Thrift.Protocol.TType.I64) {
								// The I64 is read as DateTime ticks. For example, 10,000,000
								// becomes DateTime.MinValue plus one second. The Kind comes back
								// Unspecified, and a tick count outside DateTime's range makes the
								// constructor throw ArgumentOutOfRangeException, which ends Read
								// after the finally block runs.
								ProposeExpireAt = new DateTime(ip.ReadI64());
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatChangePropose");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				// Field 1 is written whenever its flag is set, with no check on the value, so
				// negative ids pass through unchanged.
				if (__isset.ProposerId) {
					field.Name = "ProposerId";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI64(ProposerId);
					op.WriteFieldEnd();
				}
				if (__isset.Nickname) {
					// Nickname needs both the flag and a non-null, non-empty value. When it is
					// omitted, a reader using a fresh instance sees Nickname as null.
					if (!string.IsNullOrEmpty(Nickname)) {
						field.Name = "Nickname";
						field.Type = Thrift.Protocol.TType.String;
						field.ID = 2;
						op.WriteFieldBegin(field);
						op.WriteString(Nickname);
						op.WriteFieldEnd();
					}
				}
				if (__isset.ProposeExpireAt) {
					field.Name = "ProposeExpireAt";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 3;
					op.WriteFieldBegin(field);
					// Only Ticks are sent. A UTC value and a local value with equal ticks produce
					// identical bytes, so the time zone kind does not survive a round trip.
					op.WriteI64(ProposeExpireAt.Ticks);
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
	/// Two optional fields: ID 1 is an I64 id, and ID 2 is a OneToOneChatReplyType sent as an I32.
	/// </summary>
	public class OneToOneChatChangeProposeReply : Thrift.Protocol.TBase
	{
		private long _ReplierId;
		private OneToOneChatReplyType _Type;
		
		public long ReplierId {
			get {
				return this._ReplierId;
			}
			set {
				this.__isset.ReplierId = true;
				this._ReplierId = value;
			}
		}
		
		public OneToOneChatReplyType Type {
			get {
				return this._Type;
			}
			set {
				this.__isset.Type = true;
				this._Type = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool ReplierId;
			public bool Type;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I64) {
								ReplierId = ip.ReadI64();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 2:
							if (field.Type == Thrift.Protocol.TType.I32) {
								// The I32 is cast with no range check. A number the enum does not
								// name, such as 7, is stored as is and written back unchanged.
								Type = (OneToOneChatReplyType)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatChangeProposeReply");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.ReplierId) {
					field.Name = "ReplierId";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI64(ReplierId);
					op.WriteFieldEnd();
				}
				if (__isset.Type) {
					field.Name = "Type";
					field.Type = Thrift.Protocol.TType.I32;
					field.ID = 2;
					op.WriteFieldBegin(field);
					// The enum travels as its underlying int. Renumbering enum members therefore
					// changes what a peer decodes, even though the names stay the same.
					op.WriteI32((int)Type);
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
	/// Carries one optional field, Result, as an I32 under ID 1. Read and Write here handle only
	/// Result and touch nothing inherited from AckBase.
	/// </summary>
	public class OneToOneChatCloseAck : AckBase, Thrift.Protocol.TBase
	{
		private OneToOneChatResult _Result;
		
		public OneToOneChatResult Result {
			get {
				return this._Result;
			}
			set {
				this.__isset.Result = true;
				this._Result = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool Result;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I32) {
								// Same unchecked cast as the other enum reads: any I32 becomes a
								// OneToOneChatResult, whether or not the enum defines that value.
								Result = (OneToOneChatResult)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatCloseAck");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.Result) {
					field.Name = "Result";
					field.Type = Thrift.Protocol.TType.I32;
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
	/// Has no fields of its own. Read consumes and discards every field up to Stop, and Write sends
	/// a struct holding only the Stop marker.
	/// </summary>
	public class OneToOneChatCloseReq : ReqBase, Thrift.Protocol.TBase
	{
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						// With no case labels, every incoming field is skipped whatever its ID, so
						// extra data from a peer is tolerated and dropped.
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatCloseReq");
				op.WriteStructBegin(struc);
				// No TField is built, because nothing precedes the Stop marker.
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
	/// Two optional fields: an I64 sender id under ID 1 and a string under ID 2. The string follows
	/// the same non-empty rule as Nickname.
	/// </summary>
	public class OneToOneChatMessage : Thrift.Protocol.TBase
	{
		private long _SenderId;
		private string _SendMessage;
		
		public long SenderId {
			get {
				return this._SenderId;
			}
			set {
				this.__isset.SenderId = true;
				this._SenderId = value;
			}
		}
		
		public string SendMessage {
			get {
				return this._SendMessage;
			}
			set {
				this.__isset.SendMessage = true;
				this._SendMessage = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool SenderId;
			public bool SendMessage;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I64) {
								SenderId = ip.ReadI64();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 2:
							if (field.Type == Thrift.Protocol.TType.String) {
								// The setter raises the flag even when the received text is empty,
								// but Write would then leave the field out.
								SendMessage = ip.ReadString();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatMessage");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.SenderId) {
					field.Name = "SenderId";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI64(SenderId);
					op.WriteFieldEnd();
				}
				if (__isset.SendMessage) {
					// An empty or null message omits field 2 entirely while SenderId may still be
					// sent, so a reader can get an id with no text.
					if (!string.IsNullOrEmpty(SendMessage)) {
						field.Name = "SendMessage";
						field.Type = Thrift.Protocol.TType.String;
						field.ID = 2;
						op.WriteFieldBegin(field);
						op.WriteString(SendMessage);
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
	/// Result is sent as an I32 under ID 1 and ProposeExpireAt as I64 ticks under ID 2. The tick
	/// field uses ID 3 in OneToOneChatChangePropose, so the two layouts are not interchangeable.
	/// </summary>
	public class OneToOneChatProposeAck : AckBase, Thrift.Protocol.TBase
	{
		private OneToOneChatResult _Result;
		private DateTime _ProposeExpireAt;
		
		public OneToOneChatResult Result {
			get {
				return this._Result;
			}
			set {
				this.__isset.Result = true;
				this._Result = value;
			}
		}
		
		public DateTime ProposeExpireAt {
			get {
				return this._ProposeExpireAt;
			}
			set {
				this.__isset.ProposeExpireAt = true;
				this._ProposeExpireAt = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool Result;
			public bool ProposeExpireAt;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I32) {
								Result = (OneToOneChatResult)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 2:
							if (field.Type == Thrift.Protocol.TType.I64) {
								// Ticks become a DateTime with Kind Unspecified. A value outside
								// DateTime's range throws before ReadFieldEnd, and the depth count
								// is still restored in the finally block.
								ProposeExpireAt = new DateTime(ip.ReadI64());
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatProposeAck");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.Result) {
					field.Name = "Result";
					field.Type = Thrift.Protocol.TType.I32;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI32((int)Result);
					op.WriteFieldEnd();
				}
				if (__isset.ProposeExpireAt) {
					field.Name = "ProposeExpireAt";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 2;
					op.WriteFieldBegin(field);
					// Ticks carry 100-nanosecond units, so one minute is written as 600,000,000
					// more than the same time without it.
					op.WriteI64(ProposeExpireAt.Ticks);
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
	/// Carries only Result, an I32 under ID 1. Read skips any other field it meets.
	/// </summary>
	public class OneToOneChatProposeReplyAck : AckBase, Thrift.Protocol.TBase
	{
		private OneToOneChatResult _Result;
		
		public OneToOneChatResult Result {
			get {
				return this._Result;
			}
			set {
				this.__isset.Result = true;
				this._Result = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool Result;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I32) {
								Result = (OneToOneChatResult)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatProposeReplyAck");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.Result) {
					field.Name = "Result";
					field.Type = Thrift.Protocol.TType.I32;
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
	/// Two optional fields: ProposerId as I64 under ID 1 and Type as I32 under ID 2. This is the
	/// same wire layout as OneToOneChatChangeProposeReply, whose first field is named ReplierId.
	/// </summary>
	public class OneToOneChatProposeReplyReq : ReqBase, Thrift.Protocol.TBase
	{
		private long _ProposerId;
		private OneToOneChatReplyType _Type;
		
		public long ProposerId {
			get {
				return this._ProposerId;
			}
			set {
				this.__isset.ProposerId = true;
				this._ProposerId = value;
			}
		}
		
		public OneToOneChatReplyType Type {
			get {
				return this._Type;
			}
			set {
				this.__isset.Type = true;
				this._Type = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool ProposerId;
			public bool Type;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I64) {
								ProposerId = ip.ReadI64();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 2:
							if (field.Type == Thrift.Protocol.TType.I32) {
								// An unknown reply value is kept as its raw number, in the same
								// way as the other enum fields.
								Type = (OneToOneChatReplyType)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatProposeReplyReq");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				// Each field is guarded only by its own flag, so either field can be sent alone. A
				// reader then sees the other field unset.
				if (__isset.ProposerId) {
					field.Name = "ProposerId";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI64(ProposerId);
					op.WriteFieldEnd();
				}
				if (__isset.Type) {
					field.Name = "Type";
					field.Type = Thrift.Protocol.TType.I32;
					field.ID = 2;
					op.WriteFieldBegin(field);
					op.WriteI32((int)Type);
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
	/// Carries one optional I64, TargetAvatarId, under ID 1.
	/// </summary>
	public class OneToOneChatProposeReq : ReqBase, Thrift.Protocol.TBase
	{
		private long _TargetAvatarId;
		
		public long TargetAvatarId {
			get {
				return this._TargetAvatarId;
			}
			set {
				this.__isset.TargetAvatarId = true;
				this._TargetAvatarId = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool TargetAvatarId;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I64) {
								TargetAvatarId = ip.ReadI64();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatProposeReq");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				// When the id was never assigned, the struct goes out with no fields at all, and
				// the reader's property stays at its default of 0.
				if (__isset.TargetAvatarId) {
					field.Name = "TargetAvatarId";
					field.Type = Thrift.Protocol.TType.I64;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI64(TargetAvatarId);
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
	/// Carries one optional enum Result as an I32 under ID 1.
	/// </summary>
	public class OneToOneChatSendAck : AckBase, Thrift.Protocol.TBase
	{
		private OneToOneChatResult _Result;
		
		public OneToOneChatResult Result {
			get {
				return this._Result;
			}
			set {
				this.__isset.Result = true;
				this._Result = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool Result;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I32) {
								Result = (OneToOneChatResult)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatSendAck");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.Result) {
					field.Name = "Result";
					field.Type = Thrift.Protocol.TType.I32;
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
	/// Carries one optional string under ID 1. Here the message text is field 1, whereas
	/// OneToOneChatMessage puts it under ID 2.
	/// </summary>
	public class OneToOneChatSendReq : ReqBase, Thrift.Protocol.TBase
	{
		private string _SendMessage;
		
		public string SendMessage {
			get {
				return this._SendMessage;
			}
			set {
				this.__isset.SendMessage = true;
				this._SendMessage = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool SendMessage;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.String) {
								// Accepted only with wire type String. Any other type under ID 1
								// is skipped, and the property keeps its prior value.
								SendMessage = ip.ReadString();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OneToOneChatSendReq");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.SendMessage) {
					// A null or empty message yields a struct with no fields, so the receiver sees
					// SendMessage as never set.
					if (!string.IsNullOrEmpty(SendMessage)) {
						field.Name = "SendMessage";
						field.Type = Thrift.Protocol.TType.String;
						field.ID = 1;
						op.WriteFieldBegin(field);
						op.WriteString(SendMessage);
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
	/// Two optional fields: Result, an OutfitResult sent as I32 under ID 1, and a list of
	/// OutfitChangeBase structs under ID 2.
	/// </summary>
	public class OutfitAddAck : AckBase, Thrift.Protocol.TBase
	{
		private OutfitResult _Result;
		private List<OutfitChangeBase> _OutfitChangeList;
		
		public OutfitResult Result {
			get {
				return this._Result;
			}
			set {
				this.__isset.Result = true;
				this._Result = value;
			}
		}
		
		public List<OutfitChangeBase> OutfitChangeList {
			get {
				return this._OutfitChangeList;
			}
			set {
				this.__isset.OutfitChangeList = true;
				this._OutfitChangeList = value;
			}
		}
		
		
		private Isset __isset;
		private struct Isset {
			public bool Result;
			public bool OutfitChangeList;
		}
		
		public void Read (Thrift.Protocol.TProtocol ip)
		{
			ip.IncrementRecursionDepth();
			try
			{
				ip.ReadStructBegin();
				while (true)
				{
					Thrift.Protocol.TField field = ip.ReadFieldBegin();
					if (field.Type == Thrift.Protocol.TType.Stop) { 
						break;
					}
					switch (field.ID)
					{
						case 1:
							if (field.Type == Thrift.Protocol.TType.I32) {
								// Any I32 is cast to OutfitResult without checking it against the
								// enum's defined members.
								Result = (OutfitResult)ip.ReadI32();
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						case 2:
							if (field.Type == Thrift.Protocol.TType.List) {
								{
									// Replaces any earlier list through the setter, then fills it
									// with one OutfitChangeBase per counted entry, each consuming
									// its own nested struct.
									OutfitChangeList = new List<OutfitChangeBase>();
									Thrift.Protocol.TList _list4 = ip.ReadListBegin();
									for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
									{
										OutfitChangeBase _elem6 = new OutfitChangeBase();
										_elem6 = new OutfitChangeBase();
										_elem6.Read(ip);
										OutfitChangeList.Add(_elem6);
									}
									ip.ReadListEnd();
								}
							} else { 
								Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
							}
							break;
						default: 
							Thrift.Protocol.TProtocolUtil.Skip(ip, field.Type);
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
		
		public void Write(Thrift.Protocol.TProtocol op)
		{
			op.IncrementRecursionDepth();
			try
			{
				Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("OutfitAddAck");
				op.WriteStructBegin(struc);
				Thrift.Protocol.TField field = new Thrift.Protocol.TField();
				if (__isset.Result) {
					field.Name = "Result";
					field.Type = Thrift.Protocol.TType.I32;
					field.ID = 1;
					op.WriteFieldBegin(field);
					op.WriteI32((int)Result);
					op.WriteFieldEnd();
				}
				// Uses the same three gates as the change list: the flag is set, the list is
				// non-null, and it is non-empty. Result can still be sent when the list is left
				// out.
				if (__isset.OutfitChangeList) {
					if (OutfitChangeList != null) {
						if (OutfitChangeList.Count != 0) {
							field.Name = "OutfitChangeList";
							field.Type = Thrift.Protocol.TType.List;
							field.ID = 2;
							op.WriteFieldBegin(field);
							{
								// The header count is taken before iterating, so the list must
								// stay unchanged until WriteListEnd for the count to match the
								// elements written.
								op.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, OutfitChangeList.Count));
								foreach (OutfitChangeBase _iter7 in OutfitChangeList)
								{
									_iter7.Write(op);
								}
								op.WriteListEnd();
							}
							op.WriteFieldEnd();
						}
					}
				}
				// The Stop marker closes the struct after both optional fields, whether either
				// field was written or not.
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
