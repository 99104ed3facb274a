using System;
using System.Text;

[Serializable]
public class Version : UnityEngine.IUnitySerializable
{
    /// <summary>
    /// Segment indices. Count bounds every loop, so at most four segments are parsed, compared,
    /// printed or hashed.
    /// </summary>
    enum VersionFlag { Major, Minor, Development, Compile, Count };

    [UnityEngine.SerializeField]
    protected int[] _supportedVersion;

    /// <summary>
    /// Every segment is int.MaxValue, so this compares greater than or equal to any other version.
    /// </summary>
    public static readonly Version LASTEST = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);

    static readonly char[] VERSION_SEPARATOR = new[] { '.' };

    public Version(params int[] versionSegment) {
        // Keeps the given array as is, at any length. An empty array compares equal to every
        // version, because CompareVersion then checks no segment.
        _supportedVersion = versionSegment;
    }

    public Version(string versionString) {
        // Always four segments here, whatever the string holds, and segments past the fourth are
        // ignored.
        _supportedVersion = new int[4];
        var segments = versionString.Split(VERSION_SEPARATOR);
        // Segments the string leaves out stay 0, so "1.2" reads as 1.2.0.0.
        for (var i = VersionFlag.Major; i < VersionFlag.Count && (int)i < segments.Length; i++) {
            // int.Parse throws FormatException for a segment that is not an integer, for example
            // "1.a".
            _supportedVersion[(int)i] = int.Parse(segments[(int)i]);
        }
    }

    public int CompareVersion(Version secondVersion) {
        for (var i = VersionFlag.Major; i < VersionFlag.Count && (int)i < _supportedVersion.Length && (int)i < secondVersion._supportedVersion.Length; i++) {
            if (_supportedVersion[(int)i] > secondVersion._supportedVersion[(int)i]) {
                return 1;
            }

            if (_supportedVersion[(int)i] < secondVersion._supportedVersion[(int)i]) {
                return -1;
            }
        }

        return 0;
    }

    public override bool Equals(object obj) {
        if (obj is Version) {
            // Delegates to ==, so equality means CompareVersion returns 0.
            return this == (obj as Version);
        }

        return false;
    }

    public override string ToString() {
        var stringBuilder = new StringBuilder();
        for (var i = VersionFlag.Major; i < VersionFlag.Count && (int)i < _supportedVersion.Length; i++) {
            if (i != VersionFlag.Major) {
                stringBuilder.Append(VERSION_SEPARATOR);
            }
            
            stringBuilder.Append(_supportedVersion[(int)i]);
        }

        return stringBuilder.ToString();
    }

    public override int GetHashCode() {
        int hash = 0;
        for (var i = VersionFlag.Major; i < VersionFlag.Count && (int)i < _supportedVersion.Length; i++) {
            // Each segment is ORed into the low bits and then shifted left 8 bits. For 1.2 the
            // steps give 0x1, 0x100, 0x102 and 0x10200.
            hash |= _supportedVersion[(int)i].GetHashCode();
            hash <<= 8;
        }

        return hash;
    }

    public static bool operator >(Version firstVersion, Version secondVersion) {
        return firstVersion.CompareVersion(secondVersion) == 1;
    }

    public static bool operator >=(Version firstVersion, Version secondVersion) {
        return firstVersion > secondVersion || firstVersion == secondVersion;
    }

    public static bool operator <=(Version firstVersion, Version secondVersion) {
        return firstVersion < secondVersion || firstVersion == secondVersion;
    }

    public static bool operator <(Version firstVersion, Version secondVersion) {
        return firstVersion.CompareVersion(secondVersion) == -1;
    }

    public static bool operator ==(Version firstVersion, Version secondVersion) {
        // Exactly one null operand means unequal and two nulls mean equal. object.Equals is used
        // because == here would call this operator again.
        if (object.Equals(firstVersion, null) && !object.Equals(secondVersion, null)) {
            return false;
        }

        if (!object.Equals(firstVersion, null) && object.Equals(secondVersion, null)) {
            return false;
        }
        
        if (object.Equals(firstVersion, null) && object.Equals(secondVersion, null)) {
            return true;
        }

        return firstVersion.CompareVersion(secondVersion) == 0;
    }

    public static bool operator !=(Version firstVersion, Version secondVersion) {
        return !(firstVersion == secondVersion);
    }

    public Version(UnityEngine.IUnitySerializable self) { }
    public virtual void Unity_Serialize(int depth)
    {
        // Past depth 7 nothing is written for this object, and Unity_Deserialize stops at the same
        // depth.
        if (depth > 7)
            return;
        if (_supportedVersion == null)
        {
            // A null array is written as count 0, so it reads back as an empty array.
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
        }
        else
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(_supportedVersion.Length);
            int i = 0;
            while (i < _supportedVersion.Length)
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(_supportedVersion[i]);
                i = i + 1;
            }
        }
    }

    public virtual void Unity_Deserialize(int depth)
    {
        if (depth > 7) return;
        // Reads the count written by Unity_Serialize, then that many segment values in the same
        // order.
        _supportedVersion = new int[UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32()];
        for (int i = 0; i < _supportedVersion.Length; i++)
        {
            _supportedVersion[i] = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
        }
    }

    /// <summary>
    /// Nothing to remap, since the only field is an int array.
    /// </summary>
    public virtual void Unity_RemapPPtrs(int depth) { }

    protected internal Version(System.UIntPtr dummy) { }
    public static unsafe long CompareVersionExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CompareVersion(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args))));
    }

    public static unsafe long EqualsExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Equals(WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
    }

    public static unsafe long HashCodeExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetHashCode());
    }

    public static unsafe long EqualityExport(long instance, long* args)
    {
        // The instance handle is unused here, as in the other operator exports. Both operands come
        // from slots 0 and 1 of args.
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args) == (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1))));
    }

    public static unsafe long GreaterThanExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args) > (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1))));
    }

    public static unsafe long GreaterThanOrEqualExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args) >= (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1))));
    }

    public static unsafe long InequalityExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args) != (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1))));
    }

    public static unsafe long LessThanExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args) < (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1))));
    }

    public static unsafe long LessThanOrEqualExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*args) <= (Version)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1))));
    }

    public static unsafe long ToStringExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ToString());
    }

    /// <summary>
    /// The depth is read as an int from the start of slot 0.
    /// </summary>
    public static unsafe long DeserializeExport(long instance, long* args)
    {
        ((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Deserialize(*((int*)args));
        return -1L;
    }

    public static unsafe long RemapPPtrsExport(long instance, long* args)
    {
        ((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_RemapPPtrs(*((int*)args));
        return -1L;
    }

    public static unsafe long SerializeExport(long instance, long* args)
    {
        ((Version)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Serialize(*((int*)args));
        return -1L;
    }
}
