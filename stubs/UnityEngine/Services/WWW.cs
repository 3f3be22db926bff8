// Stand-in for the Unity engine: UnityEngine.WWW, a real HTTP GET that only reaches this machine (see StandIn.WebSettings).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly Task request;
        private byte[] data = new byte[0];
        private string failure;

        public WWW(string url)
        {
            this.url = url;
            Uri target = StandIn.WebSettings.Resolve(url);
            // Addresses off this machine are not fetched; the request completes at once with that
            // error.
            request = target == null ? Fail("Cannot resolve destination host") : Fetch(target);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public float progress
        {
            // Only 0 or 1 here; Unity reports the fraction downloaded so far.
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? data : new byte[0]; }
        }

        public int bytesDownloaded
        {
            get { return bytes.Length; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A blank texture standing for the downloaded image (nothing is decoded).</summary>
        public Texture2D texture
        {
            get { return isDone && failure == null ? new Texture2D(2, 2) { name = url } : null; }
        }

        /// <summary>
        /// Empty: a running request is not aborted, as Unity's Dispose would do.
        /// </summary>
        public void Dispose()
        {
        }

        private Task Fail(string message)
        {
            failure = message;
            return Task.FromResult(0);
        }

        private async Task Fetch(Uri target)
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(target).ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.GetBaseException().Message;
            }
        }
    }
}
