/*
 * Checks how EntryPointClient handles the entry server's reply. Each case stands up a one-shot
 * HTTP server on loopback and runs the client's coroutine on a host GameObject until it ends. The
 * server reads one ESEntryPointReq, answers with the ack the test builds and tags the response
 * with an X-MessageId header. The second test sets that header to another id to see a reply
 * refused.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Core.Utility;
using QuavaRix;
using UnityEngine;
using Xunit;

public class EntryPointTests
{
    /// <summary>
    /// StartCoroutine is an instance method of MonoBehaviour, so this empty component exists only
    /// to be added to a GameObject and run the client's coroutine.
    /// </summary>
    class CoroutineHost : MonoBehaviour
    {
    }

    // A loopback entry server: reads one request and answers with the ack that respond makes.
    static SystemResult RequestEntry(Func<ESEntryPointReq, ESEntryPointAck> respond, int? messageId = null)
    {
        var listener = new HttpListener();
        // The port is spread over 20000 to 39999 by process id, so processes running side by side
        // pick different ports; for example, id 45123 gives 20000 + 5123 = 25123.
        int port = 20000 + Environment.ProcessId % 20000;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var server = new Thread(() =>
        {
            // GetContext is called once, so this thread answers exactly one request and then ends.
            var context = listener.GetContext();
            ISerializer serializer = ProtocolSerializerFactory.Create();
            var req = serializer.Deserialize<ESEntryPointReq>(context.Request.InputStream);
            var body = new MemoryStream();
            serializer.Serialize(body, respond(req));
            // With no messageId given, the header carries the id MessageHash.ToId derives for
            // ESEntryPointAck, the id a valid ack is sent with.
            context.Response.AddHeader("X-MessageId", (messageId ?? MessageHash.ToId(typeof(ESEntryPointAck))).ToString());
            context.Response.OutputStream.Write(body.ToArray(), 0, (int)body.Length);
            context.Response.Close();
        });
        server.Start();
        try
        {
            var client = new EntryPointClient();
            var host = new GameObject("host").AddComponent<CoroutineHost>();
            bool done = false;
            // Run chains a callback after the client's coroutine, so done turns true only once
            // RequestEntryServer has run to its end.
            host.StartCoroutine(Run(client.RequestEntryServer("http://127.0.0.1:" + port + "/", 0), () => done = true));
            // The flag must be set within RunUntil's limit of 300, or the test fails here before
            // any result is read.
            Assert.True(EngineLoop.RunUntil(() => done, 300));
            return client.GetResult();
        }
        finally
        {
            // The join is bounded so the test cannot hang on a server thread that never received a
            // request; the listener is stopped only after that wait.
            server.Join(5000);
            listener.Stop();
        }
    }

    static System.Collections.IEnumerator Run(System.Collections.IEnumerator inner, Action then)
    {
        // Yielding a nested IEnumerator makes Unity run it to completion before this coroutine
        // resumes.
        yield return inner;
        then();
    }

    [Fact]
    public void TheEntryServerHandsOnTheDispatchServer()
    {
        var result = RequestEntry(req => new ESEntryPointAck
        {
            Result = ESEntryPointResult.Success,
            DispatchServerIp = "127.0.0.1",
            DispatchServerPort = 7001,
            ImageServerUrl = "http://127.0.0.1/img/",
            ImageDownloadUrl = "http://127.0.0.1/img/",
            AvatarId = req.AvatarId,
            GlobalSessionKey = 99,
        });

        // A successful entry stores the dispatch address, port and global session key in
        // GameManager.Connection, where they are read back.
        Assert.Equal(SystemResultCode.Success, result.resultCode);
        Assert.Equal("127.0.0.1", GameManager.Connection.DispatchUrl);
        Assert.Equal(7001, GameManager.Connection.DispatchPort);
        Assert.Equal(99, GameManager.Connection.GlobalSessionKey);
    }

    [Fact]
    public void AFailedEntryAndAForeignReplyAreReported()
    {
        Assert.Equal(SystemResultCode.EntryPoint_BadClientVer,
            RequestEntry(req => new ESEntryPointAck { Result = ESEntryPointResult.BadClientVersion }).resultCode);
        // A Success body sent under an X-MessageId of 1, in place of the ack's own id, is still
        // reported as EntryPoint_Exception, so the header is checked as well as the body.
        Assert.Equal(SystemResultCode.EntryPoint_Exception,
            RequestEntry(req => new ESEntryPointAck { Result = ESEntryPointResult.Success }, messageId: 1).resultCode);
    }
}
