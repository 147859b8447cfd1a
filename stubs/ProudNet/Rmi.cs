// Stand-in for ProudNet's (Nettention.Proud) RMI pieces: Message (the bytes of one remote call),
// Marshaler (writes and reads call arguments), the RmiProxy and RmiStub bases that generated RMI
// code derives from, and ReceivedMessage, which a stub is handed. Integers are little-endian; an
// RmiID is 2 bytes; a ByteArray is an int32 length and its bytes.
using System.IO;

namespace Nettention.Proud
{
    public class Message
    {
        private readonly MemoryStream stream;

        public Message()
        {
            stream = new MemoryStream();
        }

        internal Message(byte[] data)
        {
            stream = new MemoryStream(data, false);
        }

        public void Write(RmiID id)
        {
            ushort v = (ushort)id;
            stream.WriteByte((byte)v);
            stream.WriteByte((byte)(v >> 8));
        }

        public bool Read(out RmiID id)
        {
            byte[] b;
            id = RmiID.RmiID_None;
            if (!ReadBytes(2, out b))
            {
                return false;
            }
            id = (RmiID)(b[0] | (b[1] << 8));
            return true;
        }

        internal void WriteInt32(int v)
        {
            for (int i = 0; i < 4; i++)
            {
                stream.WriteByte((byte)(v >> (8 * i)));
            }
        }

        internal bool ReadInt32(out int v)
        {
            byte[] b;
            v = 0;
            if (!ReadBytes(4, out b))
            {
                return false;
            }
            v = b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24);
            return true;
        }

        internal void WriteBytes(byte[] b)
        {
            stream.Write(b, 0, b.Length);
        }

        internal bool ReadBytes(int count, out byte[] b)
        {
            b = null;
            if (count < 0 || stream.Length - stream.Position < count)
            {
                return false;
            }
            b = new byte[count];
            stream.Read(b, 0, count);
            return true;
        }

        internal byte[] ToArray()
        {
            return stream.ToArray();
        }
    }

    public class Marshaler
    {
        public static void Write(Message msg, ByteArray b)
        {
            byte[] bytes = b == null ? new byte[0] : b.ToArray();
            msg.WriteInt32(bytes.Length);
            msg.WriteBytes(bytes);
        }

        public static bool Read(Message msg, out ByteArray b)
        {
            int count;
            byte[] bytes;
            b = null;
            if (!msg.ReadInt32(out count) || !msg.ReadBytes(count, out bytes))
            {
                return false;
            }
            b = new ByteArray(bytes);
            return true;
        }
    }

    /// <summary>Base of generated proxies: a proxy method writes its RmiID and arguments into a Message and calls RmiSend.</summary>
    public abstract class RmiProxy
    {
        internal NetClient core;

        /// <summary>Sends the call to the given hosts (the server relays to clients and groups); false when not attached or not connected.</summary>
        protected bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg)
        {
            return core != null && core.Send(NetClient.FrameRmi, remotes, rmiContext, msg.ToArray());
        }
    }

    /// <summary>A received remote call: who sent it and its Message, read from the start.</summary>
    public class ReceivedMessage
    {
        public HostID RemoteHostID;
        public Message ReadOnlyMessage;
    }

    /// <summary>Base of generated stubs: reads the RmiID and arguments and calls the matching delegate.</summary>
    public abstract class RmiStub
    {
        /// <summary>Returns false when the call is not one of this stub's, so the next stub gets it.</summary>
        public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);
    }
}
