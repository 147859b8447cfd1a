// Stand-in for ProudNet's (Nettention.Proud) NetClient: a client connection to a server over plain
// TCP, in a frame format of its own (below), so that a stand-in server can be written to it. A
// background thread connects and reads frames; FrameMove delivers what arrived (join result,
// leave, P2P member join/leave, user messages, RMI calls to the attached stubs) on the caller's
// thread. Sending writes at once on the caller's thread.
//
// Frame format. Every integer is little-endian. A string is an int32 byte count and UTF-8 bytes.
//   frame  = int32 length (bytes that follow, at least 1), byte kind, body
//   kind 1 Hello          client -> server  16 bytes: protocol version (System.Guid.ToByteArray order)
//   kind 2 Welcome        server -> client  int32 HostID assigned to the client (2 or more)
//   kind 3 Reject         server -> client  int32 ErrorType, string comment; the server then closes
//   kind 4 UserMessage    client -> server  int64 uniqueID, byte flags (bit 0: enableLoopback),
//                                           int32 n, n x int32 target HostID (server, client or
//                                           P2P group: the server relays), then the payload bytes
//                         server -> client  int32 sender HostID, then the payload bytes
//   kind 5 Rmi            the same layout as UserMessage; the payload is an RMI Message: uint16
//                         RmiID, then the arguments (a ByteArray is int32 length and its bytes)
//   kind 6 P2PMemberJoin  server -> client  int32 member HostID, int32 group HostID,
//                                           int32 member count, int32 n, n bytes custom field
//   kind 7 P2PMemberLeave server -> client  int32 member HostID, int32 group HostID, int32 member count
//   kind 8 Bye            either way        string comment; the sender then closes
// Handshake: the client connects and sends Hello; the server answers Welcome (the client is then
// Connected and JoinServerCompleteHandler gets Ok) or Reject (JoinServerCompleteHandler gets the
// error). Any other frame before Welcome is a protocol error.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Nettention.Proud
{
    public class NetClient
    {
        internal const byte FrameHello = 1;
        internal const byte FrameWelcome = 2;
        internal const byte FrameReject = 3;
        internal const byte FrameUserMessage = 4;
        internal const byte FrameRmi = 5;
        internal const byte FrameP2PMemberJoin = 6;
        internal const byte FrameP2PMemberLeave = 7;
        internal const byte FrameBye = 8;

        private const int MaxFrameLength = 64 * 1024 * 1024;

        private readonly List<RmiStub> stubs = new List<RmiStub>();
        private Session session;
        private ConnectionState state = ConnectionState.Disconnected;
        private HostID localHostID = HostID.HostID_None;

        public Action<ErrorInfo, ByteArray> JoinServerCompleteHandler;
        public Action<ErrorInfo> LeaveServerHandler;
        public Action<ErrorInfo> ErrorHandler;
        public Action<HostID, HostID, int, ByteArray> P2PMemberJoinHandler;
        public Action<HostID, HostID, int> P2PMemberLeaveHandler;
        public Action<HostID, RmiContext, ByteArray> ReceivedUserMessageHandler;

        public void AttachProxy(RmiProxy proxy)
        {
            proxy.core = this;
        }

        public void AttachStub(RmiStub stub)
        {
            stubs.Add(stub);
        }

        /// <summary>Starts connecting in the background; false when a connection is already open or opening.</summary>
        public bool Connect(NetConnectionParam param)
        {
            if (state != ConnectionState.Disconnected)
            {
                return false;
            }
            state = ConnectionState.Connecting;
            session = new Session();
            Session s = session;
            Thread thread = new Thread(() => Run(s, param.serverIP, param.serverPort, param.protocolVersion));
            thread.IsBackground = true;
            thread.Name = "NetClient " + param.serverIP + ":" + param.serverPort;
            thread.Start();
            return true;
        }

        /// <summary>Says Bye to the server when connected and closes; events not yet delivered are dropped.</summary>
        public void Disconnect()
        {
            if (session == null)
            {
                return;
            }
            if (state == ConnectionState.Connected)
            {
                SendFrame(session, FrameBye, StringBytes("Disconnect"));
            }
            session.Close();
            session = null;
            state = ConnectionState.Disconnected;
            localHostID = HostID.HostID_None;
        }

        /// <summary>Delivers, on the caller's thread, everything that arrived since the last call.</summary>
        public void FrameMove()
        {
            Session s = session;
            Action action;
            while (s != null && s == session && s.Events.TryDequeue(out action))
            {
                action();
            }
        }

        public ConnectionState GetServerConnectionState()
        {
            return state;
        }

        public HostID GetLocalHostID()
        {
            return localHostID;
        }

        public bool SendUserMessage(HostID remote, RmiContext rmiContext, ByteArray payload)
        {
            return Send(FrameUserMessage, new HostID[] { remote }, rmiContext, payload.ToArray());
        }

        internal bool Send(byte kind, HostID[] remotes, RmiContext rmiContext, byte[] payload)
        {
            if (state != ConnectionState.Connected)
            {
                return false;
            }
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            w.Write(rmiContext.uniqueID);
            w.Write((byte)(rmiContext.enableLoopback ? 1 : 0));
            w.Write(remotes.Length);
            foreach (HostID remote in remotes)
            {
                w.Write((int)remote);
            }
            w.Write(payload);
            return SendFrame(session, kind, body.ToArray());
        }

        private static bool SendFrame(Session s, byte kind, byte[] body)
        {
            byte[] frame = new byte[5 + body.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, 1 + body.Length);
            frame[4] = kind;
            Buffer.BlockCopy(body, 0, frame, 5, body.Length);
            try
            {
                lock (s)
                {
                    s.Stream.Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception)
            {
                // The reader thread sees the broken connection and reports the leave.
                s.Close();
                return false;
            }
        }

        private static byte[] StringBytes(string text)
        {
            byte[] utf8 = Encoding.UTF8.GetBytes(text);
            byte[] bytes = new byte[4 + utf8.Length];
            BinaryPrimitives.WriteInt32LittleEndian(bytes, utf8.Length);
            Buffer.BlockCopy(utf8, 0, bytes, 4, utf8.Length);
            return bytes;
        }

        private static string ReadString(BinaryReader r)
        {
            return Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32()));
        }

        /// <summary>The background thread of one connection: connect, Hello, then read frames until it ends.</summary>
        private void Run(Session s, string host, int port, Guid protocolVersion)
        {
            try
            {
                s.Client.Connect(host, port);
                s.Stream = s.Client.GetStream();
            }
            catch (Exception e)
            {
                s.Events.Enqueue(() => JoinFailed(new ErrorInfo(ErrorType.TCPConnectFailure, e.Message)));
                return;
            }
            SendFrame(s, FrameHello, protocolVersion.ToByteArray());

            bool joined = false;
            BinaryReader reader = new BinaryReader(s.Stream);
            try
            {
                while (true)
                {
                    int length = reader.ReadInt32();
                    if (length < 1 || length > MaxFrameLength)
                    {
                        throw new InvalidDataException("Bad frame length " + length);
                    }
                    byte[] frame = reader.ReadBytes(length);
                    if (frame.Length < length)
                    {
                        throw new EndOfStreamException();
                    }
                    BinaryReader r = new BinaryReader(new MemoryStream(frame, 1, length - 1));
                    byte kind = frame[0];
                    if (!joined && kind != FrameWelcome && kind != FrameReject)
                    {
                        throw new InvalidDataException("Frame " + kind + " before Welcome");
                    }
                    switch (kind)
                    {
                        case FrameWelcome:
                            HostID id = (HostID)r.ReadInt32();
                            joined = true;
                            s.Events.Enqueue(() => Joined(id));
                            break;
                        case FrameReject:
                            ErrorInfo rejected = new ErrorInfo((ErrorType)r.ReadInt32(), ReadString(r));
                            s.Events.Enqueue(() => JoinFailed(rejected));
                            s.Close();
                            return;
                        case FrameUserMessage:
                        case FrameRmi:
                            HostID sender = (HostID)r.ReadInt32();
                            byte[] payload = r.ReadBytes(length - 5);
                            if (kind == FrameRmi)
                            {
                                s.Events.Enqueue(() => DeliverRmi(sender, payload));
                            }
                            else
                            {
                                s.Events.Enqueue(() => ReceivedUserMessageHandler?.Invoke(sender, RmiContext.ReliableSend, new ByteArray(payload)));
                            }
                            break;
                        case FrameP2PMemberJoin:
                            HostID member = (HostID)r.ReadInt32();
                            HostID group = (HostID)r.ReadInt32();
                            int count = r.ReadInt32();
                            ByteArray customField = new ByteArray(r.ReadBytes(r.ReadInt32()));
                            s.Events.Enqueue(() => P2PMemberJoinHandler?.Invoke(member, group, count, customField));
                            break;
                        case FrameP2PMemberLeave:
                            HostID leftMember = (HostID)r.ReadInt32();
                            HostID leftGroup = (HostID)r.ReadInt32();
                            int leftCount = r.ReadInt32();
                            s.Events.Enqueue(() => P2PMemberLeaveHandler?.Invoke(leftMember, leftGroup, leftCount));
                            break;
                        case FrameBye:
                            ErrorInfo bye = new ErrorInfo(ErrorType.DisconnectFromRemote, ReadString(r));
                            s.Events.Enqueue(() => Left(bye));
                            s.Close();
                            return;
                        default:
                            throw new InvalidDataException("Unknown frame kind " + kind);
                    }
                }
            }
            catch (Exception e)
            {
                bool badData = e is InvalidDataException;
                ErrorInfo info = new ErrorInfo(badData ? ErrorType.InvalidPacketFormat : ErrorType.DisconnectFromRemote, e.Message);
                if (badData)
                {
                    s.Events.Enqueue(() => ErrorHandler?.Invoke(info));
                }
                if (joined)
                {
                    s.Events.Enqueue(() => Left(info));
                }
                else
                {
                    s.Events.Enqueue(() => JoinFailed(info));
                }
                s.Close();
            }
        }

        private void Joined(HostID id)
        {
            localHostID = id;
            state = ConnectionState.Connected;
            JoinServerCompleteHandler?.Invoke(new ErrorInfo(ErrorType.Ok, null), new ByteArray());
        }

        private void JoinFailed(ErrorInfo info)
        {
            session = null;
            state = ConnectionState.Disconnected;
            JoinServerCompleteHandler?.Invoke(info, null);
        }

        private void Left(ErrorInfo info)
        {
            session = null;
            state = ConnectionState.Disconnected;
            localHostID = HostID.HostID_None;
            LeaveServerHandler?.Invoke(info);
        }

        /// <summary>Offers the call to each attached stub, each reading from the start, until one takes it.</summary>
        private void DeliverRmi(HostID sender, byte[] payload)
        {
            foreach (RmiStub stub in stubs)
            {
                ReceivedMessage received = new ReceivedMessage();
                received.RemoteHostID = sender;
                received.ReadOnlyMessage = new Message(payload);
                if (stub.ProcessReceivedMessage(received, null))
                {
                    return;
                }
            }
            ErrorHandler?.Invoke(new ErrorInfo(ErrorType.Unexpected, "No stub took the RMI from " + sender));
        }

        /// <summary>One connection: its socket and the events its reader thread queued for FrameMove.</summary>
        private class Session
        {
            public readonly TcpClient Client = new TcpClient();
            public readonly ConcurrentQueue<Action> Events = new ConcurrentQueue<Action>();
            public NetworkStream Stream;

            public void Close()
            {
                Client.Close();
            }
        }
    }
}
