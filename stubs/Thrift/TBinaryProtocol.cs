// Stand-in for Apache Thrift's TBinaryProtocol (old synchronous C# API): the Thrift binary
// encoding, written from the specification. Integers and doubles are big-endian; a field header is
// the type byte and the i16 id; a stop field is a single 0 byte; list and set headers are the
// element type byte and an i32 count; a map header is the key type, the value type and an i32
// count; strings are an i32 byte length and UTF-8; struct begin/end and the *End calls write
// nothing. Message headers (the only place strict/non-strict matters) are not part of it, since no
// caller uses TMessage.
using System;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
    public class TBinaryProtocol : TProtocol
    {
        private readonly byte[] buffer = new byte[8];

        public TBinaryProtocol(TTransport trans) : base(trans)
        {
        }

        public override void WriteStructBegin(TStruct struc)
        {
        }

        public override void WriteStructEnd()
        {
        }

        public override void WriteFieldBegin(TField field)
        {
            WriteByte((sbyte)field.Type);
            WriteI16(field.ID);
        }

        public override void WriteFieldEnd()
        {
        }

        public override void WriteFieldStop()
        {
            WriteByte((sbyte)TType.Stop);
        }

        public override void WriteMapBegin(TMap map)
        {
            WriteByte((sbyte)map.KeyType);
            WriteByte((sbyte)map.ValueType);
            WriteI32(map.Count);
        }

        public override void WriteMapEnd()
        {
        }

        public override void WriteListBegin(TList list)
        {
            WriteByte((sbyte)list.ElementType);
            WriteI32(list.Count);
        }

        public override void WriteListEnd()
        {
        }

        public override void WriteSetBegin(TSet set)
        {
            WriteByte((sbyte)set.ElementType);
            WriteI32(set.Count);
        }

        public override void WriteSetEnd()
        {
        }

        public override void WriteBool(bool b)
        {
            WriteByte(b ? (sbyte)1 : (sbyte)0);
        }

        public override void WriteByte(sbyte b)
        {
            buffer[0] = (byte)b;
            Transport.Write(buffer, 0, 1);
        }

        public override void WriteI16(short i16)
        {
            WriteBigEndian(i16, 2);
        }

        public override void WriteI32(int i32)
        {
            WriteBigEndian(i32, 4);
        }

        public override void WriteI64(long i64)
        {
            WriteBigEndian(i64, 8);
        }

        public override void WriteDouble(double d)
        {
            WriteBigEndian(BitConverter.DoubleToInt64Bits(d), 8);
        }

        public override void WriteString(string s)
        {
            WriteBinary(Encoding.UTF8.GetBytes(s));
        }

        public override void WriteBinary(byte[] b)
        {
            WriteI32(b.Length);
            Transport.Write(b, 0, b.Length);
        }

        public override TStruct ReadStructBegin()
        {
            return new TStruct(string.Empty);
        }

        public override void ReadStructEnd()
        {
        }

        public override TField ReadFieldBegin()
        {
            TType type = (TType)ReadByte();
            short id = type == TType.Stop ? (short)0 : ReadI16();
            return new TField(string.Empty, type, id);
        }

        public override void ReadFieldEnd()
        {
        }

        public override TMap ReadMapBegin()
        {
            TType keyType = (TType)ReadByte();
            TType valueType = (TType)ReadByte();
            return new TMap(keyType, valueType, ReadSize());
        }

        public override void ReadMapEnd()
        {
        }

        public override TList ReadListBegin()
        {
            TType elementType = (TType)ReadByte();
            return new TList(elementType, ReadSize());
        }

        public override void ReadListEnd()
        {
        }

        public override TSet ReadSetBegin()
        {
            TType elementType = (TType)ReadByte();
            return new TSet(elementType, ReadSize());
        }

        public override void ReadSetEnd()
        {
        }

        public override bool ReadBool()
        {
            // Any nonzero byte reads as true here, while Thrift's TBinaryProtocol gives true only
            // for a byte equal to 1, so a byte of 2 reads as true here and as false there.
            return ReadByte() != 0;
        }

        public override sbyte ReadByte()
        {
            Transport.ReadAll(buffer, 0, 1);
            return (sbyte)buffer[0];
        }

        public override short ReadI16()
        {
            return (short)ReadBigEndian(2);
        }

        public override int ReadI32()
        {
            return (int)ReadBigEndian(4);
        }

        public override long ReadI64()
        {
            return ReadBigEndian(8);
        }

        public override double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble(ReadBigEndian(8));
        }

        public override string ReadString()
        {
            return Encoding.UTF8.GetString(ReadBinary());
        }

        public override byte[] ReadBinary()
        {
            byte[] bytes = new byte[ReadSize()];
            Transport.ReadAll(bytes, 0, bytes.Length);
            return bytes;
        }

        private int ReadSize()
        {
            int size = ReadI32();
            if (size < 0)
            {
                throw new TProtocolException("Negative size " + size);
            }
            return size;
        }

        private void WriteBigEndian(long value, int size)
        {
            for (int i = size - 1; i >= 0; i--)
            {
                buffer[i] = (byte)value;
                value >>= 8;
            }
            Transport.Write(buffer, 0, size);
        }

        private long ReadBigEndian(int size)
        {
            Transport.ReadAll(buffer, 0, size);
            long value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | buffer[i];
            }
            return value;
        }
    }
}
