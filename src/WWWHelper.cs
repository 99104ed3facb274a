/*
 * Loads a streaming asset's bytes and passes them to a callback, reading directly from disk or
 * through a WWW request when the path is a URL.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public static class WWWHelper
{

    public static void GetStreamingAssetData(string filePath, Action<byte[]> callback)
    {
        string fullFilePath = Path.Combine(Application.streamingAssetsPath, filePath);
        // URL paths complete later in a coroutine hosted on the MainThreadDispatcher singleton;
        // local paths invoke the callback before returning.
        if (fullFilePath.Contains("://"))
        {
            ManagerSingleton<MainThreadDispatcher>.Instance.StartCoroutine(DoWWW(fullFilePath, callback));
        }
        else
        {
            callback(UnityEngine.Windows.File.ReadAllBytes(fullFilePath));
        }
    }

    static IEnumerator DoWWW(string fullPath, Action<byte[]> callback)
    {
        WWW www = new WWW(fullPath);
        yield return www;
        callback(www.bytes);
        www.Dispose();
    }
}
