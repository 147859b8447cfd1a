using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Nettention.Proud;
using QuavaRix;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// A server connection over ProudNet. Requests, acks and notifications travel as user messages:
/// a little-endian int32 message id (MessageHash of the type), an int32 serial, then the Thrift
/// binary body. A request gets a fresh serial and its userData waits under it; the server answers
/// with the same serial (0 for notifications and routes), and the reply reaches the message
/// handler together with that userData. Routes sent to a P2P group go through OnSendRoute, which
/// a derived client may turn into RMI calls.
/// </summary>
public class ProudNetClient : INetClient
{
    protected NetClient conn;

    private readonly TSocketType socketType;
    private readonly bool enableACR;
    private readonly Dictionary<int, Type> messageMap;
    private readonly Core.Action<object, object> messageHandler;
    private readonly Core.Action<SystemResult> exceptionHandler;
    private readonly Core.Action disconnectionHandler;

    private readonly Dictionary<int, object> pendingReplies = new Dictionary<int, object>();
    private int lastSerial;
    private int sentCount;
    private int receivedCount;
    private long sentBytes;
    private long receivedBytes;

    /// <summary>
    /// The server turns away a client whose protocol version differs from its own; it is made from
    /// GameConfig.Version.Protocol.
    /// </summary>
    public static Guid ProtocolVersion
    {
        get
        {
            return new Guid(int.Parse(GameConfig.Version.Protocol), 0, 0, new byte[8]);
        }
    }

    public ProudNetClient(TSocketType socketType, bool enableACR, Dictionary<int, Type> messageMap,
                          Core.Action<object, object> messageHandler,
                          Core.Action<SystemResult> exceptionHandler,
                          Core.Action disconnectionHandler)
    {
        this.socketType = socketType;
        this.enableACR = enableACR;
        this.messageMap = messageMap;
        this.messageHandler = messageHandler;
        this.exceptionHandler = exceptionHandler;
        this.disconnectionHandler = disconnectionHandler;

        conn = new NetClient();
        conn.JoinServerCompleteHandler = OnJoinServerComplete;
        conn.LeaveServerHandler = OnLeaveServer;
        conn.ErrorHandler = OnError;
        conn.P2PMemberJoinHandler = OnP2PMemberJoin;
        conn.P2PMemberLeaveHandler = OnP2PMemberLeave;
        conn.ReceivedUserMessageHandler = OnReceiveUserMessage;
    }

    public void Open(string ip, int port)
    {
        LCon.Log("[{0}] Open {1}:{2}", socketType, ip, port);
        NetConnectionParam param = new NetConnectionParam();
        param.serverIP = ip;
        param.serverPort = (ushort)port;
        param.protocolVersion = ProtocolVersion;
        conn.Connect(param);
    }

    /// <summary>
    /// Replies still awaited are dropped; a closed connection reports no disconnection.
    /// </summary>
    public void Close()
    {
        conn.Disconnect();
        pendingReplies.Clear();
    }

    public void Quit()
    {
        Close();
    }

    public void Update()
    {
        conn.FrameMove();
    }

    /// <summary>
    /// Regaining focus delivers at once what arrived in the background.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            conn.FrameMove();
        }
    }

    public ConnectionState GetConnectionState()
    {
        switch (conn.GetServerConnectionState())
        {
            case Nettention.Proud.ConnectionState.Connected:
                return ConnectionState.Connected;
            case Nettention.Proud.ConnectionState.Connecting:
                return ConnectionState.Connecting;
            default:
                return ConnectionState.Offline;
        }
    }

    public bool IsOffline()
    {
        return GetConnectionState() == ConnectionState.Offline;
    }

    /// <summary>
    /// The connection does not learn its address as the server sees it, so there is none to give.
    /// </summary>
    public bool GetPublicAddress(ref IPEndPoint ipEndPoint)
    {
        return false;
    }

    public int GetLocalHostID()
    {
        return (int)conn.GetLocalHostID();
    }

    public void Send(ReqBase payload, object userData)
    {
        int serial = ++lastSerial;
        byte[] body = Serialize(payload);

        if (conn.SendUserMessage(HostID.HostID_Server, RmiContext.ReliableSend, new ByteArray(Frame(MessageHash.ToId(payload.GetType()), serial, body))) == false)
        {
            DCon.LogWarning("[{0}] Not sent, no connection: {1}", socketType, payload.GetType().Name);
            return;
        }

        pendingReplies[serial] = userData;
        CountSend(payload.GetType(), body.Length);
    }

    /// <summary>
    /// A route for the server itself.
    /// </summary>
    public void SendRoute(RouteBase payload, P2POption p2pOption)
    {
        SendRouteTo((int)HostID.HostID_Server, payload, p2pOption);
    }

    public void SendRouteTo(int groupId, RouteBase payload, P2POption p2pOption)
    {
        byte[] body = Serialize(payload);
        RmiContext rmiCtx = p2pOption == P2POption.UnreliableSend ? RmiContext.UnreliableSend : RmiContext.ReliableSend;

        if (OnSendRoute(groupId, payload, rmiCtx, new ByteArray(body)))
        {
            CountSend(payload.GetType(), body.Length);
        }
    }

    public void PrintStats()
    {
        DevCon.Log("[{0}] {1}, host {2}, ACR {3}: sent {4} ({5} bytes), received {6} ({7} bytes), {8} replies awaited",
                   socketType, GetConnectionState(), GetLocalHostID(), enableACR ? "on" : "off",
                   sentCount, sentBytes, receivedCount, receivedBytes, pendingReplies.Count);
    }

    /// <summary>
    /// Sends the route's bytes as a user message to the group (the server relays it); returns
    /// whether it went out.
    /// </summary>
    protected virtual bool OnSendRoute(int groupId, RouteBase payload, RmiContext rmiCtx, ByteArray data)
    {
        return conn.SendUserMessage((HostID)groupId, rmiCtx, new ByteArray(Frame(MessageHash.ToId(payload.GetType()), 0, data.ToArray())));
    }

    /// <summary>
    /// A route that arrived as an RMI call: its type comes from the call, its bytes are the body.
    /// </summary>
    protected void OnReceiveRmi(HostID remote, RmiContext rmiContext, Type type, ByteArray payload)
    {
        byte[] body = payload.ToArray();
        object message = Deserialize(type, body);

        CountReceive(type, body.Length);
        messageHandler(message, null);
    }

    protected virtual void OnP2PMemberJoin(HostID memberHostId, HostID groupHostId, int memberCount, ByteArray customField)
    {
        LCon.Log("[{0}] P2P join: member {1}, group {2}, {3} members", socketType, memberHostId, groupHostId, memberCount);
    }

    protected virtual void OnP2PMemberLeave(HostID memberHostId, HostID groupHostId, int memberCount)
    {
        LCon.Log("[{0}] P2P leave: member {1}, group {2}, {3} members", socketType, memberHostId, groupHostId, memberCount);
    }

    protected virtual void OnP2PMemberOffline(RemoteOfflineEventArgs args)
    {
        LCon.Log("[{0}] P2P member offline", socketType);
    }

    protected virtual void OnP2PMemberOnline(RemoteOnlineEventArgs args)
    {
        LCon.Log("[{0}] P2P member online", socketType);
    }

    /// <summary>
    /// A failed join is only logged: the connection is then offline, and NetworkManager's
    /// tracking reports it.
    /// </summary>
    private void OnJoinServerComplete(ErrorInfo info, ByteArray replyFromServer)
    {
        if (info.errorType == ErrorType.Ok)
        {
            LCon.Log("[{0}] Connected, host {1}", socketType, conn.GetLocalHostID());
        }
        else
        {
            DCon.LogWarning("[{0}] Connect failed: {1}", socketType, info);
        }
    }

    private void OnLeaveServer(ErrorInfo info)
    {
        DCon.LogWarning("[{0}] Disconnected: {1}", socketType, info);
        pendingReplies.Clear();
        disconnectionHandler();
    }

    private void OnError(ErrorInfo info)
    {
        NCon.LogError("[{0}] {1}", socketType, info);
        exceptionHandler(new SystemResultWithMessage(SystemResultCode.Network_ConnectionFailed, info.ToString()));
    }

    /// <summary>
    /// A reply takes the userData that its request left under the same serial.
    /// </summary>
    private void OnReceiveUserMessage(HostID sender, RmiContext rmiContext, ByteArray payload)
    {
        byte[] bytes = payload.ToArray();
        if (bytes.Length < 8)
        {
            NCon.LogError("[{0}] Message of {1} bytes from {2} has no header", socketType, bytes.Length, sender);
            return;
        }

        int messageId = BinaryPrimitives.ReadInt32LittleEndian(bytes);
        int serial = BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(4));

        Type type;
        if (messageMap.TryGetValue(messageId, out type) == false)
        {
            NCon.LogError("[{0}] Unknown message id {1} from {2}", socketType, messageId, sender);
            return;
        }

        byte[] body = new byte[bytes.Length - 8];
        Buffer.BlockCopy(bytes, 8, body, 0, body.Length);
        object message = Deserialize(type, body);

        object userData = null;
        if (serial != 0 && pendingReplies.TryGetValue(serial, out userData))
        {
            pendingReplies.Remove(serial);
        }

        CountReceive(type, body.Length);
        messageHandler(message, userData);
    }

    private static byte[] Frame(int messageId, int serial, byte[] body)
    {
        byte[] bytes = new byte[8 + body.Length];
        BinaryPrimitives.WriteInt32LittleEndian(bytes, messageId);
        BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(4), serial);
        body.CopyTo(bytes, 8);
        return bytes;
    }

    private static byte[] Serialize(object message)
    {
        MemoryStream stream = new MemoryStream();
        ProtocolSerializerFactory.Create().Serialize(stream, message);
        return stream.ToArray();
    }

    /// <summary>
    /// Reads a message whose type is known only at run time, in the wire format of
    /// ProtocolSerializerFactory.
    /// </summary>
    private static object Deserialize(Type type, byte[] body)
    {
        TBase message = (TBase)Activator.CreateInstance(type);
        message.Read(new TBinaryProtocol(new TStreamTransport(new MemoryStream(body), null)));
        return message;
    }

    private void CountSend(Type type, int size)
    {
        sentCount++;
        sentBytes += size;
        if (GameConfig.EnableNetStats)
        {
            NetStats.LogSend(type, size);
        }
    }

    private void CountReceive(Type type, int size)
    {
        receivedCount++;
        receivedBytes += size;
        if (GameConfig.EnableNetStats)
        {
            NetStats.LogReceive(type, size);
        }
    }
}
