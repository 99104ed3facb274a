/*
 * Reads a file from the streaming assets folder asynchronously and hands its bytes, with the
 * caller's metadata, to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FileLoader : MonoBehaviour
{
    public FileLoader() { }

    protected internal FileLoader(UIntPtr dummy) : base(dummy) { }

    public static void LoadFile(string filePath, Action<System.Object, byte[]> callback, System.Object metadata)
    {
        // Each call gets its own temporary GameObject to host the coroutine, since a static method
        // cannot start one; Load destroys it after the callback.
        GameObject objectToHoldComponet = new GameObject("FileLoader:" + filePath);
        FileLoader loader = objectToHoldComponet.AddComponent<FileLoader>();
        loader.StartCoroutine(loader.Load(filePath, callback, metadata));
    }

    IEnumerator Load(string filePath, Action<System.Object, byte[]> callback, System.Object metadata)
    {
        WWW www = new WWW("file://" +Application.streamingAssetsPath +"/" +filePath);
        yield return www;
        callback(metadata, www.bytes);
        www.Dispose();
        Destroy(this.gameObject);
    }

}
