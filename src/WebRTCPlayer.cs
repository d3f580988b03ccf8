// The project's WebRTC video player, as a stand-in: no stream can be had here, so it raises connect and disconnect and reports the
// frame size when the player sets them (`call PATH WebRTCPlayer.SetConnected true`, `videosize W H`).
using System;
using UnityEngine;

public class WebRTCPlayer : MonoBehaviour
{
    public enum VideoStatus
    {
        Loading,
        Loaded,
        Disconnected
    }

    public string streamingId;
    public float fRatio = 0.5625f;
    public VideoStatus status;

    public event Action OnVideoConnect = delegate { };
    public event Action OnVideoDissconnect = delegate { };
    public event Action OnScreenSizeChange = delegate { };

    public void SetVideoSize(int width, int height)
    {
        fRatio = (float)height / width;
        OnScreenSizeChange();
    }

    public void SetConnected(bool connected)
    {
        status = connected ? VideoStatus.Loaded : VideoStatus.Disconnected;
        if (connected)
        {
            OnVideoConnect();
            // A video box holding this player counts its video as loaded (VideoBox.VideoLoaded).
            SendMessageUpwards("VideoLoaded", SendMessageOptions.DontRequireReceiver);
        }
        else
            OnVideoDissconnect();
    }
}
