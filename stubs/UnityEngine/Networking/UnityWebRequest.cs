// Stand-in for UnityEngine.Networking (UnityWebRequest, download handlers, UnityWebRequestTexture): real HTTP GETs over one shared HttpClient;
// file:// addresses are read from the disk.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        private static readonly HttpClient Client = new HttpClient();

        private readonly string url;
        private readonly string method;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone => operation != null && operation.isDone;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>
        /// Unlike Unity, nothing stops a second call: each call starts another fetch and replaces
        /// the operation that isDone reports, where Unity throws once a request has been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(Fetch).ContinueWith(_ =>
            {
                if (context != null)
                {
                    context.Post(__ => operation.Complete(), null);
                }
                else
                {
                    operation.Complete();
                }
            });
            return operation;
        }

        private async Task Fetch()
        {
            try
            {
                // A file:// address is read from the disk.
                if (new Uri(url).IsFile)
                {
                    downloadHandler?.Receive(await System.IO.File.ReadAllBytesAsync(new Uri(url).LocalPath));
                    result = Result.Success;
                    return;
                }
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                using HttpResponseMessage response = await Client.SendAsync(message);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                downloadHandler?.Receive(body);
                if (response.IsSuccessStatusCode)
                {
                    result = Result.Success;
                }
                else
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/{response.Version} {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e switch
                {
                    HttpRequestException h when h.HttpRequestError == HttpRequestError.NameResolutionError => "Cannot resolve destination host",
                    HttpRequestException => "Cannot connect to destination host",
                    TaskCanceledException => "Request timeout",
                    _ => e.Message,
                };
            }
        }

        /// <summary>
        /// Empty in this stub, so disposing neither stops a fetch that is running nor drops the
        /// downloaded data, while Unity's Dispose releases the request's resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);

        internal virtual void Receive(byte[] body) => data = body;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D image;

        // Made on first use, on the frame loop's thread, where objects are registered (the body arrives on a worker thread).
        public Texture2D texture => data == null ? null : image ??= Texture2D.FromImage(data);

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
