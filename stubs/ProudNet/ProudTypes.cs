// Stand-in for ProudNet's (Nettention.Proud) plain value types: HostID, RmiID, ByteArray,
// RmiContext, ErrorType/ErrorInfo, ConnectionState, NetConnectionParam and the P2P member
// online/offline event arguments. They only carry the values that the callers set and read.
using System;

namespace Nettention.Proud
{
    /// <summary>A host on the network: the server, a client, or a P2P group.</summary>
    public enum HostID
    {
        HostID_None = 0,
        HostID_Server = 1,
    }

    /// <summary>The id of a remote method; a proxy writes it first in its message, a stub reads it back.</summary>
    public enum RmiID : ushort
    {
        RmiID_None = 0,
    }

    public class ByteArray
    {
        private readonly byte[] bytes;

        public ByteArray()
        {
            bytes = new byte[0];
        }

        /// <summary>Keeps a copy of the given bytes.</summary>
        public ByteArray(byte[] data)
        {
            bytes = (byte[])data.Clone();
        }

        public int Count
        {
            get
            {
                return bytes.Length;
            }
        }

        public byte[] ToArray()
        {
            return (byte[])bytes.Clone();
        }
    }

    /// <summary>How a message is sent. Every context goes over the one TCP connection, so all are reliable.</summary>
    public class RmiContext
    {
        /// <summary>Messages with the same non-zero uniqueID are one stream: a relaying server may keep only the newest.</summary>
        public long uniqueID;

        /// <summary>When false, a message sent to a group that holds the sender is not sent back to it.</summary>
        public bool enableLoopback = true;

        public static RmiContext ReliableSend
        {
            get
            {
                return new RmiContext();
            }
        }

        public static RmiContext UnreliableSend
        {
            get
            {
                return new RmiContext();
            }
        }
    }

    public enum ErrorType
    {
        Ok = 0,
        Unexpected,
        TCPConnectFailure,
        ProtocolVersionMismatch,
        NotifyServerDeniedConnection,
        DisconnectFromRemote,
        InvalidPacketFormat,
    }

    public class ErrorInfo
    {
        public ErrorType errorType;
        public string comment;

        public ErrorInfo(ErrorType errorType, string comment)
        {
            this.errorType = errorType;
            this.comment = comment;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(comment) ? errorType.ToString() : errorType + ": " + comment;
        }
    }

    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
    }

    public class NetConnectionParam
    {
        public string serverIP;
        public ushort serverPort;
        /// <summary>The server turns the client away when this differs from its own.</summary>
        public Guid protocolVersion;
    }

    /// <summary>Argument of a P2P member going offline; nothing raises it here (no connection recovery).</summary>
    public class RemoteOfflineEventArgs
    {
    }

    /// <summary>Argument of a P2P member coming back online; nothing raises it here (no connection recovery).</summary>
    public class RemoteOnlineEventArgs
    {
    }
}
