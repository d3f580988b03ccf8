// Stand-in for UnityEngine.WWW, the legacy web download: a GET started at construction, yieldable until it is done.
using System.Collections;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : IEnumerator, System.IDisposable
    {
        private readonly UnityWebRequest request;
        private Texture2D image;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public bool isDone => request.isDone;
        public string error => !isDone ? null : request.result == UnityWebRequest.Result.ProtocolError ? request.error.Substring(request.error.IndexOf(' ') + 1) : request.error;
        public string text => isDone ? request.downloadHandler.text : "";
        public Texture2D texture => isDone ? image ??= Texture2D.FromImage(request.downloadHandler.data ?? new byte[0]) : null;

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !isDone;
        void IEnumerator.Reset() { }
        public void Dispose() => request.Dispose();
    }
}
