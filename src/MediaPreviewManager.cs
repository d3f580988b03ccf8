/*
 * A singleton that, once its static instance is created, listens for OnMediaPreview replies,
 * downloads each URL as a texture and raises OnTextureDownloaded with the item index. Requests go
 * out through SendRequest. GetImage only sends a request and returns null, and the image arrives
 * later through the event.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;


public class MediaPreviewManager
{

    public static readonly MediaPreviewManager instance = new MediaPreviewManager();

    /// <summary>
    /// Starts with an empty handler so the event can be raised without a null check even when
    /// nobody listens.
    /// </summary>
    public static event Action<int, Texture> OnTextureDownloaded = (a, b) => { };

    public int currentIndex;

    private MediaPreviewManager()
    {

        // Subscribed once when the singleton is built; the class has no matching unsubscribe.
        SmartfoxPublicMessages.OnMediaPreview += MediaPreview;
    }

    public static MediaPreviewManager Instance
    {
        get
        {
            return instance;
        }
    }

    public Texture GetImage(int index)
    {
        SendRequest(index);
        return null;
    }

    public void SendRequest(int index)
    {
        SmartfoxManager.instance.sfsPublicMessages.SendMeadiaRequest(index, 0);
    }

    public void MediaPreview(int index, string url)
    {
        Debug.Log("TextutreDownloaded data ");
        LoadTexture(index, url);
    }

    async void LoadTexture(int index, string url)
    {
        using (var uwr = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(url))
        {
            await uwr.SendWebRequest();

            // Failures are only logged and raise no event, so listeners never hear about that
            // index.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log("preview image" + uwr.error);
            }
            else
            {

                var texure = UnityEngine.Networking.DownloadHandlerTexture.GetContent(uwr);
                OnTextureDownloaded(index, texure);
            }
        }
    }
}
