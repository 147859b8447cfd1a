// Stand-in for UnityEngine.WWW: a GET of the address made at once, by real HTTP in the background (file://
// addresses are read from disk), shared with UnityWebRequest. It is done at the start of the next frame, which
// waits there for the reply if it has not come yet; a coroutine yields on it until then.
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly AsyncOperation operation = new AsyncOperation();
        private HttpFetch.Reply reply;

        public WWW(string url)
        {
            this.url = url;
            Task<HttpFetch.Reply> sending = HttpFetch.Start(UnityWebRequest.kHttpVerbGET, url, null, null);
            EngineLoop.CompleteNextFrame(operation, delegate
            {
                reply = sending.GetAwaiter().GetResult();
            });
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return operation.isDone; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>The body read as UTF-8; empty until done.</summary>
        public string text
        {
            get { return HttpFetch.Text(reply != null ? reply.body : null); }
        }

        /// <summary>What went wrong, or null.</summary>
        public string error
        {
            get { return reply != null ? reply.error : null; }
        }
    }
}
