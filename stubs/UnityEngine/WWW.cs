// Stand-in for the Unity engine: WWW, a real HTTP GET limited to this machine's loopback addresses.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task request;
        bool polled;

        public byte[] bytes { get; private set; } = Array.Empty<byte>();
        public string error { get; private set; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public bool isDone => request.IsCompleted;

        public WWW(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                error = "Malformed URL: " + url;
                request = Task.CompletedTask;
            }
            else if (!IsLoopback(uri))
            {
                // This stub refuses every host outside this machine's loopback addresses, while
                // Unity's WWW sends the request to any host it can resolve.
                error = "Cannot resolve destination host (only this machine is reachable): " + uri.Host;
                request = Task.CompletedTask;
            }
            else request = Task.Run(() => Get(uri));
        }

        static bool IsLoopback(Uri uri) =>
            uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip));

        async Task Get(Uri uri)
        {
            try
            {
                using HttpResponseMessage r = await client.GetAsync(uri).ConfigureAwait(false);
                bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) error = $"{(int)r.StatusCode} {r.ReasonPhrase}";
            }
            catch (Exception e)
            {
                bytes = Array.Empty<byte>();
                error = e.Message;
            }
        }

        // A frame always passes; after that the frame waits for the (local, quick) answer, so a run
        // of frames never outpaces the download.
        public override bool keepWaiting
        {
            get
            {
                if (!polled) { polled = true; return true; }
                // Unity's WWW never blocks the caller here; its keepWaiting only reports whether
                // the download is still running.
                request.Wait();
                return false;
            }
        }

        public void Dispose() { }
    }
}
