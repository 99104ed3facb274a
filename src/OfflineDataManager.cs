/*
 * Keeps one downloaded data blob in a file under Application.persistentDataPath and records its
 * platform, version, language and an availability flag in PlayerPrefs. SaveOfflineData writes the
 * file first and sets the flag last, and ClearOfflineData turns off only the flag. Demo data comes
 * from streaming assets through a callback instead. The Export methods read arguments from 64-bit
 * slots behind the args pointer and call the matching member. They return a GC handle to the
 * result, or -1 when there is none.
 */
using System;
using System.IO;
using UnityEngine;

public static class OfflineDataManager
{
    static readonly string IS_OFFLINE_DATA_AVAILABLE_KEY = "IsOfflineDataAvailable";
    static readonly string OFFLINE_DATA_VERSION_KEY = "OfflineDataVersion";
    static readonly string OFFLINE_DATA_PLATFORM_KEY = "OfflineDataPlatform";
    static readonly string OFFLINE_DATA_LANGUAGE_KEY = "OfflineDataLanguage";
    static readonly string OFFLINE_DATA_FILE_NAME = "OfflineData.bin";
    static readonly string DEMO_MODE_DATA_FILE_PATH = "DemoMode/DemoMode.bin";

    public static bool IsDataAvailable {
        // Stored as an int where 0 means false, and a missing key reads as 0.
        get { return PlayerPrefs.GetInt(IS_OFFLINE_DATA_AVAILABLE_KEY, 0) != 0; }
        set { PlayerPrefs.SetInt(IS_OFFLINE_DATA_AVAILABLE_KEY, value ? 1 : 0); }
    }

    public static Version OfflineDataVersion {
        // Parsed with the Version string constructor, so the stored text must be dot-separated
        // integers, as written by Version.ToString in the setter.
        get { return new Version(PlayerPrefs.GetString(OFFLINE_DATA_VERSION_KEY)); }
        set { PlayerPrefs.SetString(OFFLINE_DATA_VERSION_KEY, value.ToString()); }
    }

    public static ePlatform OfflineDataPlatform {
        get { return (ePlatform)PlayerPrefs.GetInt(OFFLINE_DATA_PLATFORM_KEY); }
        set { PlayerPrefs.SetInt(OFFLINE_DATA_PLATFORM_KEY, (int)value); }
    }

    public static eLanguage OfflineDataLanguage {
        // Kept as the language code string and turned back into an eLanguage by
        // GetLanguageFromCode.
        get { return eLanguage.GetLanguageFromCode(PlayerPrefs.GetString(OFFLINE_DATA_LANGUAGE_KEY)); }
        set { PlayerPrefs.SetString(OFFLINE_DATA_LANGUAGE_KEY, value.Code); }
    }

    public static Stream OpenOfflineDataStream() {
        var dataFilePath = Path.Combine(Application.persistentDataPath, OFFLINE_DATA_FILE_NAME);
        // FileShare.None locks the file while the caller holds the returned stream, and the caller
        // must dispose it. FileMode.Open throws if no file was saved.
        return new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
    }

    public static void SaveOfflineData(ByteBuffer data, ePlatform platform, Version version, eLanguage language) {
        var dataFilePath = Path.Combine(Application.persistentDataPath, OFFLINE_DATA_FILE_NAME);

        // FileMode.Create replaces any earlier file, and the using block closes it before the
        // metadata is written.
        using (Stream stream = new FileStream(dataFilePath, FileMode.Create, FileAccess.Write, FileShare.None)) {
            data.CopyDataTo(stream);
        }

        OfflineDataPlatform = platform;
        OfflineDataVersion = version;
        OfflineDataLanguage = language;

        // Set only after the file and metadata are stored, because an exception above returns
        // before this line.
        IsDataAvailable = true;
    }

    public static void ClearOfflineData() {
        // Only the flag is reset. The file and the other keys stay until a later SaveOfflineData
        // overwrites them.
        IsDataAvailable = false;
    }

    public static void OpenDemoModeDataStream(Action<Stream> callback) {
        // The callback receives a MemoryStream wrapping the bytes WWWHelper hands back, so it runs
        // whenever that helper delivers them.
        WWWHelper.GetStreamingAssetData(DEMO_MODE_DATA_FILE_PATH, (data) => callback(new MemoryStream(data)));
    }
    public static unsafe long ClearOfflineDataExport(long instance, long* args)
    {
        OfflineDataManager.ClearOfflineData();
        return -1L;
    }

    public static unsafe long GetIsDataAvailableExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(OfflineDataManager.IsDataAvailable);
    }

    public static unsafe long GetOfflineDataLanguageExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(OfflineDataManager.OfflineDataLanguage);
    }

    public static unsafe long GetOfflineDataPlatformExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(OfflineDataManager.OfflineDataPlatform);
    }

    public static unsafe long GetOfflineDataVersionExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(OfflineDataManager.OfflineDataVersion);
    }

    public static unsafe long OpenDemoModeDataStreamExport(long instance, long* args)
    {
        OfflineDataManager.OpenDemoModeDataStream((Action<System.IO.Stream>)WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
        return -1L;
    }

    public static unsafe long OpenOfflineDataStreamExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(OfflineDataManager.OpenOfflineDataStream());
    }

    public static unsafe long SaveOfflineDataExport(long instance, long* args)
    {
        // Each argument takes one 8-byte slot. The ByteBuffer handle is in slot 0, the platform
        // int is at int offset 2 (the start of slot 1), the Version handle is in slot 2 and the
        // language handle is in slot 3.
        OfflineDataManager.SaveOfflineData(
            (ByteBuffer)WinRTBridge.GCHandledObjects.GCHandleToObject(*args),
            (ePlatform)(*((int*)args + 2)),
            (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*((long*)args + 2)),
            (eLanguage)WinRTBridge.GCHandledObjects.GCHandleToObject(*((long*)args + 3))
        );
        return -1L;
    }

    public static unsafe long SetIsDataAvailableExport(long instance, long* args)
    {
        // The bool is read from the first byte of slot 0, and any nonzero byte means true.
        OfflineDataManager.IsDataAvailable = *((sbyte*)args) != 0;
        return -1L;
    }

    public static unsafe long SetOfflineDataLanguageExport(long instance, long* args)
    {
        OfflineDataManager.OfflineDataLanguage = (eLanguage)WinRTBridge.GCHandledObjects.GCHandleToObject(*args);
        return -1L;
    }

    public static unsafe long SetOfflineDataPlatformExport(long instance, long* args)
    {
        OfflineDataManager.OfflineDataPlatform = (ePlatform)(*((int*)args));
        return -1L;
    }

    public static unsafe long SetOfflineDataVersionExport(long instance, long* args)
    {
        OfflineDataManager.OfflineDataVersion = (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args);
        return -1L;
    }
}
