// Stand-in for UnityEngine.WWW, Unity's legacy web request: a GET handed on to .NET's HttpClient,
// polled through isDone; the response headers are keyed in upper case, as Unity gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private volatile bool m_isDone;

        public WWW(string url)
        {
            Task.Run(() => Get(url));
        }

        public bool isDone { get { return m_isDone; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        private async Task Get(string _url)
        {
            responseHeaders = new Dictionary<string, string>();
            try
            {
                using (var response = await s_client.GetAsync(_url, m_cancel.Token))
                {
                    // Unity's WWW also lists the response status line under a STATUS key, which
                    // this stub never adds.
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                        responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_isDone = true;
        }

        public void Dispose()
        {
            m_cancel.Cancel();
        }
    }
}
