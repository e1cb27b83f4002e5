// Stand-in for Everyplay (a screen-recording and sharing service): recording state and metadata;
// playing and sharing log what they would show.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);

    private static ReadyForRecordingDelegate readyHandlers;
    private static bool recording;
    private static bool hasRecording;
    private static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    // The service is ready at once, so each new listener is told so as it subscribes.
    public static event ReadyForRecordingDelegate ReadyForRecording
    {
        add { readyHandlers += value; value(IsRecordingSupported()); }
        remove { readyHandlers -= value; }
    }

    public static bool IsRecordingSupported() { return true; }

    public static bool IsRecording() { return recording; }

    public static void StartRecording()
    {
        recording = true;
        metadata.Clear();
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        if (recording) hasRecording = true;
        recording = false;
        Debug.Log("Everyplay: recording stopped");
    }

    public static void SetMetadata(string key, object val)
    {
        metadata[key] = val;
    }

    public static void PlayLastRecording()
    {
        Debug.Log("Everyplay: playing last recording" + (hasRecording ? "" : " (none)") + Describe());
    }

    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay: sharing last recording" + (hasRecording ? "" : " (none)") + Describe());
    }

    private static string Describe()
    {
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, object> kv in metadata) parts.Add(kv.Key + "=" + kv.Value);
        return " [" + string.Join(", ", parts) + "]";
    }
}
