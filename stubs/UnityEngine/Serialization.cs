// Stand-in for the Unity engine's serialization hooks (UnityEngine.dll): the attributes, the
// IUnitySerializable interface and the state reader, writer and remapper that the engine glue's
// Unity_Serialize / Unity_Deserialize / Unity_RemapPPtrs overrides call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public interface IUnitySerializable
    {
        void Unity_Serialize(int depth);

        void Unity_Deserialize(int depth);

        void Unity_RemapPPtrs(int depth);
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }

    /// <summary>
    /// Holds the values written by Unity_Serialize in order, so that a reader over the same state
    /// reads them back.
    /// </summary>
    public sealed class SerializedState
    {
        internal readonly List<object> Values = new List<object>();
        internal int Position;
    }

    public sealed class SerializedStateWriter
    {
        public static SerializedStateWriter Instance { get; set; } = new SerializedStateWriter();

        public SerializedState State { get; set; } = new SerializedState();

        private void Write(object value)
        {
            State.Values.Add(value);
        }

        public void WriteInt32(int value) { Write(value); }
        public void WriteSingle(float value) { Write(value); }
        public void WriteBoolean(bool value) { Write(value); }
        public void WriteString(string value) { Write(value); }
        public void WriteUnityEngineObject(object value) { Write(value); }
        public void Align() { }
    }

    public sealed class SerializedStateReader
    {
        public static SerializedStateReader Instance { get; set; } = new SerializedStateReader();

        public SerializedState State { get; set; } = new SerializedState();

        private object Read()
        {
            return State.Values[State.Position++];
        }

        public int ReadInt32() { return (int)Read(); }
        public float ReadSingle() { return (float)Read(); }
        public bool ReadBoolean() { return (bool)Read(); }
        public string ReadString() { return (string)Read(); }
        public object ReadUnityEngineObject() { return Read(); }
        public void Align() { }
    }

    /// <summary>
    /// Maps an object reference to the instance that replaces it; unmapped ones stay.
    /// </summary>
    public sealed class PPtrRemapper
    {
        public static PPtrRemapper Instance { get; set; } = new PPtrRemapper();

        public Dictionary<object, object> Replacements { get; } = new Dictionary<object, object>();

        public object GetNewInstanceToReplaceOldInstance(object value)
        {
            object replacement;
            return value != null && Replacements.TryGetValue(value, out replacement) ? replacement : value;
        }
    }
}

namespace UnityEngine.Internal
{
    /// <summary>
    /// The base of the engine glue's type handles: creates an instance of the type it stands for.
    /// </summary>
    public abstract class InteropTypeBase
    {
        public virtual object CreateInstance()
        {
            return null;
        }
    }

    public abstract class UnityTypeBase : InteropTypeBase
    {
    }
}
