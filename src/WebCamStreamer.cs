/*
 * Wraps each webcam found at construction in a RemoteWebCamDevice and starts or stops streams by
 * device name. The list never changes after construction. Devices returns a new array on each
 * call. OnDisconnect stops every device.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebCamStreamer
{
    private List<RemoteWebCamDevice> devices = new List<RemoteWebCamDevice>();

    public WebCamStreamer()
    {
        foreach (WebCamDevice device in WebCamTexture.devices)
            devices.Add(new RemoteWebCamDevice(device));
    }

    public RemoteWebCamDevice[] Devices
    {
        get
        {
            return devices.ToArray();
        }
    }

    /// <summary>
    /// Linear search by name. With duplicate names, the first match wins. Returns null when no
    /// device has that name.
    /// </summary>
    private RemoteWebCamDevice GetDevice(string deviceName)
    {
        foreach (RemoteWebCamDevice device in devices)
            if (device.name == deviceName)
                return device;
        return null;
    }

    /// <summary>
    /// Returns false only when the name is unknown. Otherwise it starts the stream and returns
    /// true.
    /// </summary>
    public bool StartStream(string deviceName, int width, int height, int fps)
    {
        RemoteWebCamDevice device = GetDevice(deviceName);
        if (device == null)
            return false;
        device.StartStream(width, height, fps);
        return true;
    }

    /// <summary>
    /// Unknown names are ignored.
    /// </summary>
    public void StopStream(string deviceName)
    {
        RemoteWebCamDevice device = GetDevice(deviceName);
        if (device == null)
            return;
        device.StopStream();
    }

    public void OnDisconnect()
    {
        foreach (RemoteWebCamDevice device in devices)
            device.StopStream();
    }

};
