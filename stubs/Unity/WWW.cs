// Stand-in for Unity's WWW: real HTTP through HttpClient, POST when a body is given, GET otherwise.
// When baseAddress is set, every request goes to it with its path kept, the way a hosts file would.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public static string baseAddress;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task request;
        byte[] body = new byte[0];
        string failure;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = Task.Run(() => Send(url, postData, headers));
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(url);
                if (baseAddress != null) uri = new Uri(new Uri(baseAddress), uri.PathAndQuery);
                HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null) message.Content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value)) message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using (HttpResponseMessage response = await client.SendAsync(message))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        internal void Wait() { request.Wait(); }

        /// <summary>The response is already released when it is read, so only the body is let go.</summary>
        public void Dispose() { Wait(); body = new byte[0]; }

        public byte[] bytes { get { Wait(); return body; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public string error { get { Wait(); return failure; } }

        /// <summary>The image's size is read from its PNG header.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b.Length < 24) return new Texture2D(8, 8);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }
    }
}
