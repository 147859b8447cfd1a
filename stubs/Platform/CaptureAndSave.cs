// Stand-in for the "Capture and Save" screenshot plug-in (CaptureAndSave and CaptureAndSaveEventListener): the
// game's ScreenCapture reads its file-name prefix and its camera-roll call; there is no camera roll on this host,
// so a transfer reports an error through the plug-in's events.
using System;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
    public string FILENAME_PREFIX = "Screenshot";

    public void TransferToCameraRoll(string path)
    {
        CaptureAndSaveEventListener.RaiseError("no camera roll on this host: " + path);
    }
}

public static class CaptureAndSaveEventListener
{
    public static event Action<string> onError;
    public static event Action<string> onSuccess;
    public static event Action<Texture2D> onScreenShotInvoker;

    internal static void RaiseError(string message)
    {
        if (onError != null)
        {
            onError(message);
        }
    }
}
