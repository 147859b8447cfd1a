/*
 * Writes TBase messages as Thrift binary protocol into the caller's stream and reads them back.
 * Each call uses a new stream transport that has only the needed side set. Create hands out a new
 * serializer each time, and a serializer keeps no state between calls.
 */
using System;
using System.IO;
using Core.Utility;
using Thrift.Protocol;
using Thrift.Transport;

namespace QuavaRix
{
    /// <summary>
    /// Makes the serializer of protocol messages: Thrift's binary protocol over the given stream.
    /// </summary>
    public static class ProtocolSerializerFactory
    {
        public static ISerializer Create()
        {
            return new ThriftBinarySerializer();
        }

        private class ThriftBinarySerializer : ISerializer
        {
            public void Serialize(Stream stream, object message)
            {
                ((TBase)message).Write(new TBinaryProtocol(new TStreamTransport(null, stream)));
            }

            public T Deserialize<T>(Stream stream)
            {
                // T must have a parameterless constructor and be a TBase, or the cast on the next
                // line fails.
                T message = Activator.CreateInstance<T>();
                ((TBase)message).Read(new TBinaryProtocol(new TStreamTransport(stream, null)));
                return message;
            }
        }
    }
}
