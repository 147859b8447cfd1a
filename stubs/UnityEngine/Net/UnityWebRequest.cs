// Stand-in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestAsyncOperation, DownloadHandler,
// DownloadHandlerBuffer, UploadHandler, UploadHandlerRaw): real HTTP through System.Net.Http.HttpClient, started in
// the background when the request is sent; file:// addresses are read from disk. The operation completes at the
// start of the next frame (EngineLoop), which waits there for the reply if it has not come yet, so a request
// always takes one frame whatever the network's speed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private UnityWebRequestAsyncOperation operation;
        private HttpFetch.Reply reply;

        public UnityWebRequest(string url)
        {
            this.url = url;
            method = kHttpVerbGET;
        }

        public string url { get; set; }

        /// <summary>
        /// Can be changed at any time here, even after sending; Unity throws
        /// InvalidOperationException once the request has been sent.
        /// </summary>
        public string method { get; set; }

        /// <summary>Receives the reply's body; with none set the body is dropped.</summary>
        public DownloadHandler downloadHandler { get; set; }

        /// <summary>Gives the request's body; with none set no body is sent.</summary>
        public UploadHandler uploadHandler { get; set; }

        public bool isDone
        {
            get { return operation != null && operation.isDone; }
        }

        /// <summary>True when no reply came (no connection, bad address, timeout).</summary>
        public bool isNetworkError
        {
            get { return reply != null && reply.networkError; }
        }

        /// <summary>The reply's HTTP status, 0 until one came.</summary>
        public long responseCode
        {
            get { return reply != null ? reply.statusCode : 0; }
        }

        /// <summary>What went wrong ("HTTP/1.1 404 Not Found" for an HTTP error), or null.</summary>
        public string error
        {
            get { return reply != null ? reply.error : null; }
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri);
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            string value;
            if (reply != null && reply.headers.TryGetValue(name, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>Sends the request; sending again gives the same operation.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                return operation;
            }
            operation = new UnityWebRequestAsyncOperation();
            byte[] body = uploadHandler != null ? uploadHandler.payload : null;
            Dictionary<string, string> headers = new Dictionary<string, string>(requestHeaders, StringComparer.OrdinalIgnoreCase);
            Task<HttpFetch.Reply> sending = HttpFetch.Start(method, url, headers, body);
            EngineLoop.CompleteNextFrame(operation, delegate
            {
                reply = sending.GetAwaiter().GetResult();
                if (downloadHandler != null)
                {
                    downloadHandler.received = reply.body;
                }
            });
            return operation;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public class DownloadHandler
    {
        internal byte[] received;

        public byte[] data
        {
            get { return received; }
        }

        /// <summary>The body read as UTF-8, without a leading byte-order mark.</summary>
        public string text
        {
            get { return HttpFetch.Text(received); }
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        internal byte[] payload;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }

    /// <summary>The one HTTP client that web requests and WWW share; not an engine API.</summary>
    internal static class HttpFetch
    {
        /// <summary>
        /// Every request through this client gives up after 60 seconds and reports "Request
        /// timeout" as a network error; Unity's UnityWebRequest.timeout defaults to 0, which never
        /// times out.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        internal sealed class Reply
        {
            public long statusCode;
            public bool networkError;
            public string error;
            public byte[] body;
            public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Starts the request in the background; a file:// address is read at once.</summary>
        internal static Task<Reply> Start(string method, string url, Dictionary<string, string> headers, byte[] body)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return Task.FromResult(Failed("Cannot resolve destination host"));
            }
            if (uri.IsFile)
            {
                return Task.FromResult(ReadFile(uri.LocalPath));
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                return Task.FromResult(Failed("Unsupported protocol"));
            }
            return Task.Run(() => Send(method, uri, headers, body));
        }

        internal static string Text(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            string s = Encoding.UTF8.GetString(bytes);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        private static async Task<Reply> Send(string method, Uri uri, Dictionary<string, string> headers, byte[] body)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri))
            {
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        Reply reply = new Reply();
                        reply.statusCode = (int)response.StatusCode;
                        reply.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            reply.headers[header.Key] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            reply.headers[header.Key] = string.Join(", ", header.Value);
                        }
                        if (reply.statusCode >= 400)
                        {
                            reply.error = "HTTP/1.1 " + reply.statusCode + " " + response.ReasonPhrase;
                        }
                        return reply;
                    }
                }
                catch (TaskCanceledException)
                {
                    return Failed("Request timeout");
                }
                catch (Exception e)
                {
                    return Failed("Cannot connect to destination host: " + e.Message);
                }
            }
        }

        private static Reply ReadFile(string path)
        {
            try
            {
                Reply reply = new Reply();
                reply.statusCode = 200;
                reply.body = File.ReadAllBytes(path);
                return reply;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return Failed("Cannot read file: " + e.Message);
            }
        }

        private static Reply Failed(string message)
        {
            Reply reply = new Reply();
            reply.networkError = true;
            reply.error = message;
            return reply;
        }
    }
}
