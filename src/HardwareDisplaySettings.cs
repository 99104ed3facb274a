using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Where the movie sits on screen for the hardware dock: its scale (height in world units) and its
/// offset from the centre.
/// </summary>
[Serializable]
public class HardwareDisplaySettings : IUnitySerializable
{
    public float Scale;
    public Vector2 Offset;

    public HardwareDisplaySettings()
    {
    }

    public HardwareDisplaySettings(HardwareDisplaySettings other)
    {
        Scale = other.Scale;
        Offset = other.Offset;
    }

    protected internal HardwareDisplaySettings(UIntPtr dummy)
    {
    }

    public virtual void Unity_Serialize(int depth)
    {
        SerializedStateWriter.Instance.WriteSingle(Scale);
        SerializedStateWriter.Instance.WriteSingle(Offset.x);
        SerializedStateWriter.Instance.WriteSingle(Offset.y);
    }

    public virtual void Unity_Deserialize(int depth)
    {
        Scale = SerializedStateReader.Instance.ReadSingle();
        Offset = new Vector2(SerializedStateReader.Instance.ReadSingle(), SerializedStateReader.Instance.ReadSingle());
    }

    public virtual void Unity_RemapPPtrs(int depth)
    {
    }
}
