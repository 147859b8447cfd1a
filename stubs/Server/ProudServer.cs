// Stand-in for the game's dispatch and town servers' transport: a TCP listener on 127.0.0.1 that
// speaks the frame format of the ProudNet stand-in (documented at the top of
// stubs/ProudNet/NetClient.cs). It answers Hello with Welcome (or Reject when the protocol version
// differs from the client's own), reads user messages sent to the server (int32 message id,
// int32 serial, Thrift binary body, as ProudNetClient frames them) and sends back the reply that
// Replies.Answer makes, under the request's serial. Messages to P2P groups and RMI calls (the
// routes of other players' moves) are logged and dropped: there are no other players, but the
// visitors that Replies.AnswerRoute names answer a spawn with their own (RMI calls to the client).
// The notifications that a reply leaves (Replies.TakePushes) follow it after their delays.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Nettention.Proud;
using QuavaRix;

public class ProudServer
{
    private const byte FrameHello = 1;
    private const byte FrameWelcome = 2;
    private const byte FrameReject = 3;
    private const byte FrameUserMessage = 4;
    private const byte FrameRmi = 5;
    private const byte FrameBye = 8;

    private static int lastHostID = 1;

    private readonly string name;
    private readonly int port;

    public ProudServer(string name, int port)
    {
        this.name = name;
        this.port = port;
    }

    public void Start()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Program.Log(name, "listening on 127.0.0.1:" + port);
        Thread thread = new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread reader = new Thread(() => Run(client));
                reader.IsBackground = true;
                reader.Start();
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>One client connection, until it says Bye or drops.</summary>
    private void Run(TcpClient client)
    {
        NetworkStream stream = client.GetStream();
        BinaryReader reader = new BinaryReader(stream);
        int hostID = 0;
        try
        {
            while (true)
            {
                int length = reader.ReadInt32();
                if (length < 1)
                {
                    throw new InvalidDataException("bad frame length " + length);
                }
                byte[] frame = reader.ReadBytes(length);
                if (frame.Length < length)
                {
                    throw new EndOfStreamException();
                }
                BinaryReader r = new BinaryReader(new MemoryStream(frame, 1, length - 1));
                switch (frame[0])
                {
                    case FrameHello:
                        Guid version = new Guid(r.ReadBytes(16));
                        if (version != ProudNetClient.ProtocolVersion)
                        {
                            Program.Log(name, "Hello with protocol " + version + " -> Reject");
                            Send(stream, FrameReject, Concat(Int(new[] { (int)ErrorType.ProtocolVersionMismatch }), Str("protocol version " + ProudNetClient.ProtocolVersion + " expected")));
                            return;
                        }
                        hostID = Interlocked.Increment(ref lastHostID);
                        Program.Log(name, "Hello -> Welcome, host " + hostID);
                        Send(stream, FrameWelcome, Int(new[] { hostID }));
                        break;
                    case FrameUserMessage:
                    case FrameRmi:
                        r.ReadInt64();
                        r.ReadByte();
                        int[] targets = new int[r.ReadInt32()];
                        for (int i = 0; i < targets.Length; i++)
                        {
                            targets[i] = r.ReadInt32();
                        }
                        byte[] payload = r.ReadBytes(length);
                        if (frame[0] == FrameUserMessage && targets.Length == 1 && targets[0] == (int)HostID.HostID_Server)
                        {
                            OnRequest(stream, hostID, payload);
                        }
                        else
                        {
                            Program.Log(name, "host " + hostID + ": " + (frame[0] == FrameRmi ? "RMI" : "message") + " of " + payload.Length + " bytes to " + string.Join(",", targets) + " dropped (no other players) " + Replies.DescribeRoute(payload));
                            foreach (byte[] call in Replies.AnswerRoute(targets, payload))
                            {
                                Send(stream, FrameRmi, call);
                                Program.Log(name, "host " + hostID + ": RMI from host " + BinaryPrimitives.ReadInt32LittleEndian(call) + " " + Replies.DescribeRoute(call.AsSpan(4).ToArray()));
                            }
                        }
                        break;
                    case FrameBye:
                        Program.Log(name, "host " + hostID + ": Bye");
                        return;
                    default:
                        throw new InvalidDataException("unexpected frame kind " + frame[0]);
                }
            }
        }
        catch (Exception e)
        {
            Program.Log(name, "host " + hostID + ": connection ended (" + e.GetType().Name + ": " + e.Message + ")");
        }
        finally
        {
            client.Close();
        }
    }

    private void OnRequest(NetworkStream stream, int hostID, byte[] payload)
    {
        int messageId = BinaryPrimitives.ReadInt32LittleEndian(payload);
        int serial = BinaryPrimitives.ReadInt32LittleEndian(payload.AsSpan(4));
        Type type = Replies.RequestType(messageId);
        if (type == null)
        {
            Program.Log(name, "host " + hostID + " #" + serial + ": unknown message id " + messageId + ", dropped");
            return;
        }
        string line = "host " + hostID + " #" + serial + " ";
        object ack;
        try
        {
            ReqBase req = (ReqBase)Activator.CreateInstance(type);
            ((Thrift.Protocol.TBase)req).Read(new Thrift.Protocol.TBinaryProtocol(new Thrift.Transport.TStreamTransport(new MemoryStream(payload, 8, payload.Length - 8), null)));
            line += Replies.Describe(req);
            ack = Replies.Answer(req);
        }
        catch (Exception e)
        {
            Program.Log(name, line + type.Name + " failed: " + e);
            return;
        }
        if (ack == null)
        {
            Program.Log(name, line + " -> no reply");
            return;
        }
        Program.Log(name, line + " -> " + Reply(stream, ack, serial));
        foreach (KeyValuePair<TimeSpan, object> push in Replies.TakePushes())
        {
            Task.Delay(push.Key).ContinueWith(_ => Program.Log(name, "host " + hostID + " <- " + Reply(stream, push.Value, 0)));
        }
    }

    /// <summary>Sends a reply under the request's serial (0: a notification); says what it sent.</summary>
    private static string Reply(NetworkStream stream, object message, int serial)
    {
        MemoryStream body = new MemoryStream();
        ProtocolSerializerFactory.Create().Serialize(body, message);
        byte[] header = Int(new[] { (int)HostID.HostID_Server, MessageHash.ToId(message.GetType()), serial });
        Send(stream, FrameUserMessage, Concat(header, body.ToArray()));
        return Replies.Describe(message) + " (" + body.Length + " bytes)";
    }

    private static void Send(NetworkStream stream, byte kind, byte[] body)
    {
        byte[] frame = new byte[5 + body.Length];
        BinaryPrimitives.WriteInt32LittleEndian(frame, 1 + body.Length);
        frame[4] = kind;
        body.CopyTo(frame, 5);
        lock (stream)
        {
            stream.Write(frame, 0, frame.Length);
        }
    }

    private static byte[] Int(int[] values)
    {
        byte[] bytes = new byte[4 * values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(4 * i), values[i]);
        }
        return bytes;
    }

    private static byte[] Str(string text)
    {
        byte[] utf8 = Encoding.UTF8.GetBytes(text);
        return Concat(Int(new[] { utf8.Length }), utf8);
    }

    private static byte[] Concat(byte[] a, byte[] b)
    {
        byte[] bytes = new byte[a.Length + b.Length];
        a.CopyTo(bytes, 0);
        b.CopyTo(bytes, a.Length);
        return bytes;
    }
}
