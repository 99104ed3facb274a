/*
 * Writes Pipboy values into a ByteBuffer in the layout PipboyUnserializer reads back: counts,
 * indices and ids as 4-byte integers, value types as one byte, and strings as a 4-byte UTF-8
 * length followed by the bytes. Numbers go through BitConverter, so byte order is the platform's.
 * The public Write methods only choose an encoding; callers set the sequence, and it must match
 * the reader's.
 */
using System;
using System.Text;

/// <summary>Serialize values into pipboy</summary>
public class PipboySerializer : PipboySerializerHelper {

    private ByteBuffer _buffer;

    public PipboySerializer(ByteBuffer buffer) {
        _buffer = buffer;
    }

    public void WriteCount(int value) {
        WriteInt(value);
    }

    public void WriteType(PipboyValue.ePipboyValueType value) {
        WriteByte((byte)value);
    }

    public void WriteValueId(uint value) {
        WriteUInt(value);
    }

    public void WriteObjectKey(string value) {
        WriteString(value);
    }

    public void WriteIndex(int value) {
        WriteInt(value);
    }

    /// <summary>
    /// Matches the exact runtime type, so a boxed short or enum is rejected. The tag byte comes
    /// first, so 5 becomes the Int tag followed by 4 bytes. CreatePrimitive reads a value id before
    /// the tag, so WriteValueId has to be called just before this.
    /// </summary>
    public void WritePrimitive(object value) {
        // Get type
        Type t = value.GetType();
        if (t == typeof(int)) {
            WritePrimitiveType(ePrimitiveType.Int);
            WriteInt((int)value);
        } else if (t == typeof(uint)) {
            WritePrimitiveType(ePrimitiveType.UInt);
            WriteUInt((uint)value);
        } else if (t == typeof(long)) {
            WritePrimitiveType(ePrimitiveType.Long);
            WriteLong((long)value);
        } else if (t == typeof(float)) {
            WritePrimitiveType(ePrimitiveType.Float);
            WriteFloat((float)value);
        } else if (t == typeof(double)) {
            WritePrimitiveType(ePrimitiveType.Double);
            WriteDouble((double)value);
        } else if (t == typeof(bool)) {
            WritePrimitiveType(ePrimitiveType.Bool);
            WriteBool((bool)value);
        } else if (t == typeof(string)) {
            WritePrimitiveType(ePrimitiveType.String);
            WriteString((string)value);
        } else {
            // Throw error
            throw new NotSupportedException("Primitive type can't be serialized.");
        }
    }

    private void WritePrimitiveType(ePrimitiveType value) {
        _buffer.Write((byte)value);
    }

    private void WriteInt(int value) {
        _buffer.Write(BitConverter.GetBytes(value));
    }

    private void WriteUInt(uint value) {
        _buffer.Write(BitConverter.GetBytes(value));
    }

    private void WriteLong(long value) {
        _buffer.Write(BitConverter.GetBytes(value));
    }

    private void WriteFloat(float value) {
        _buffer.Write(BitConverter.GetBytes(value));
    }

    private void WriteDouble(double value) {
        _buffer.Write(BitConverter.GetBytes(value));
    }

    /// <summary>
    /// BitConverter gives a single byte for a bool.
    /// </summary>
    private void WriteBool(bool value) {
        _buffer.Write(BitConverter.GetBytes(value));
    }

    private void WriteByte(byte value) {
        _buffer.Write(value);
    }

    private void WriteString(string value) {
        // The length counts encoded bytes, not characters: "hé" writes a length of 3.
        byte[] data = Encoding.UTF8.GetBytes(value);
        WriteInt(data.Length);
        _buffer.Write(data);
    }
}
