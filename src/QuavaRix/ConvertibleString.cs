/*
 * Lets Convert.ChangeType build values from one stored string. ToType splits the string on commas
 * and parses Vector3f or Vector2f components with the caller's format provider. Every other
 * target, like each fixed To* method, goes through Convert on the raw string. Convert.ChangeType
 * calls the matching To* method for built-in target types and ToType for the rest, such as the
 * vector types.
 */
using System;

namespace QuavaRix
{
    /// <summary>
    /// Text that Convert.ChangeType turns into a protocol vector ("x,y" or "x,y,z", as
    /// PlayerLocalData writes them) or into any plain value.
    /// </summary>
    public class ConvertibleString : IConvertible
    {
        private readonly string value;

        public ConvertibleString(string value)
        {
            this.value = value;
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // The split is done for every target. "1.5,2,3" as Vector3f gives X 1.5, Y 2 and Z 3,
            // while Vector2f reads only the first two parts of "1,2,3". Fewer parts than needed
            // throws IndexOutOfRangeException.
            string[] parts = value.Split(',');
            if (conversionType == typeof(Vector3f))
            {
                return new Vector3f { X = float.Parse(parts[0], provider), Y = float.Parse(parts[1], provider), Z = float.Parse(parts[2], provider) };
            }
            if (conversionType == typeof(Vector2f))
            {
                return new Vector2f { X = float.Parse(parts[0], provider), Y = float.Parse(parts[1], provider) };
            }
            // Passes the whole unsplit text, so "a,b" converted to string stays "a,b".
            return Convert.ChangeType(value, conversionType, provider);
        }

        public TypeCode GetTypeCode() => TypeCode.Object;
        public bool ToBoolean(IFormatProvider provider) => Convert.ToBoolean(value, provider);
        public byte ToByte(IFormatProvider provider) => Convert.ToByte(value, provider);
        public char ToChar(IFormatProvider provider) => Convert.ToChar(value, provider);
        public DateTime ToDateTime(IFormatProvider provider) => Convert.ToDateTime(value, provider);
        public decimal ToDecimal(IFormatProvider provider) => Convert.ToDecimal(value, provider);
        public double ToDouble(IFormatProvider provider) => Convert.ToDouble(value, provider);
        public short ToInt16(IFormatProvider provider) => Convert.ToInt16(value, provider);
        public int ToInt32(IFormatProvider provider) => Convert.ToInt32(value, provider);
        public long ToInt64(IFormatProvider provider) => Convert.ToInt64(value, provider);
        public sbyte ToSByte(IFormatProvider provider) => Convert.ToSByte(value, provider);
        public float ToSingle(IFormatProvider provider) => Convert.ToSingle(value, provider);
        /// <summary>
        /// Returns the text unchanged; the provider is not applied.
        /// </summary>
        public string ToString(IFormatProvider provider) => value;
        public ushort ToUInt16(IFormatProvider provider) => Convert.ToUInt16(value, provider);
        public uint ToUInt32(IFormatProvider provider) => Convert.ToUInt32(value, provider);
        public ulong ToUInt64(IFormatProvider provider) => Convert.ToUInt64(value, provider);
    }
}
