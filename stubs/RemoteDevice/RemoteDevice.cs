// Stand-in for the remote-device plug-in (a phone streaming input and camera images to an editor):
// its message type enum and its webcam device wrapper, as PacketWriter and WebCamStreamer use them.
using UnityEngine;

/// <summary>The type byte of a framed remote message; Invalid means no message is open.</summary>
public enum RemoteMessage : byte
{
    Invalid
}

/// <summary>
/// A webcam offered to the remote side. Headless there are no cameras, so none is made by the
/// game; one made by hand keeps whether it streams and at what size, and logs it.
/// </summary>
public class RemoteWebCamDevice
{
    public string name;

    private bool isStreaming;
    private int width;
    private int height;
    private int fps;

    public RemoteWebCamDevice(WebCamDevice device)
    {
        name = device.name;
    }

    public void StartStream(int width, int height, int fps)
    {
        this.width = width;
        this.height = height;
        this.fps = fps;
        isStreaming = true;
        Debug.Log("RemoteWebCamDevice " + name + ": stream " + width + "x" + height + " at " + fps + " fps");
    }

    public void StopStream()
    {
        if (!isStreaming)
            return;
        isStreaming = false;
        Debug.Log("RemoteWebCamDevice " + name + ": stream stopped");
    }
}
