/*
 * Reads Pipboy values from a stream in the layout PipboySerializer writes. Every read fills the
 * shared work buffer from index 0 and decodes it at once, so each value must be taken out before
 * the next read overwrites it, and one instance suits only one reader at a time. Multi-byte
 * numbers go through BitConverter, so both ends need the same byte order.
 */
using System;
using System.IO;
using System.Text;

/// <summary>Unserialize values from pipboy</summary>
public class PipboyUnserializer : PipboySerializerHelper {

    private Stream _reader;
    private byte[] _workBuffer;

    public PipboyUnserializer(Stream stream) {
        _reader = stream;
        _workBuffer = new byte[50000]; // Unserializer only supports 50K of data per value id!
    }

    // Read items without tokens
    public int ReadCount() { return ReadInt(); }
    /// <summary>
    /// The byte is cast without a check, so an unknown value still yields an enum value rather than
    /// an error.
    /// </summary>
    public PipboyValue.ePipboyValueType ReadType() { return (PipboyValue.ePipboyValueType)ReadByte(); }
    public uint ReadValueId() { return ReadUInt(); }
    public string ReadObjectKey() { return ReadString(); }
    public int ReadIndex() { return ReadInt(); }

    /// <summary>
    /// Expects the value id, then a one-byte primitive tag, then the payload. For example, id 7,
    /// the Int tag and 4 bytes holding 42 give PipboyPrimitiveValue&lt;int&gt;(42) with id set to
    /// 7.
    /// </summary>
    public PipboyValue CreatePrimitive(out uint id) {
        // Get type
        id = ReadValueId();
        ePrimitiveType type = ReadPrimitiveType();

        switch (type) {
            case ePrimitiveType.Int: return new PipboyPrimitiveValue<int>(ReadInt());
            case ePrimitiveType.UInt: return new PipboyPrimitiveValue<uint>(ReadUInt());
            case ePrimitiveType.Float: return new PipboyPrimitiveValue<float>(ReadFloat());
            case ePrimitiveType.Double: return new PipboyPrimitiveValue<double>(ReadDouble());
            case ePrimitiveType.Long: return new PipboyPrimitiveValue<long>(ReadLong());
            case ePrimitiveType.Bool: return new PipboyPrimitiveValue<bool>(ReadBool());
            case ePrimitiveType.String: return new PipboyPrimitiveValue<string>(ReadString());
        }
        // Reached only for a tag that no case matches; the id has already been consumed, so the
        // stream sits just past the tag.
        throw new NotSupportedException("Primitive type can't be deserialized: " + type);
    }

    private ePrimitiveType ReadPrimitiveType() {
        return (ePrimitiveType)ReadByte();
    }

    private int ReadInt() {
        ReadBytes(4);
        return BitConverter.ToInt32(_workBuffer, 0);
    }

    private uint ReadUInt() {
        ReadBytes(4);
        return BitConverter.ToUInt32(_workBuffer, 0);
    }

    private long ReadLong() {
        ReadBytes(8);
        return BitConverter.ToInt64(_workBuffer, 0);
    }

    private float ReadFloat() {
        ReadBytes(4);
        return BitConverter.ToSingle(_workBuffer, 0);
    }

    private double ReadDouble() {
        ReadBytes(8);
        return BitConverter.ToDouble(_workBuffer, 0);
    }

    private bool ReadBool() {
        ReadBytes(1);
        // Any nonzero byte reads as true.
        return BitConverter.ToBoolean(_workBuffer, 0);
    }

    private byte ReadByte() {
        ReadBytes(1);
        return _workBuffer[0];
    }

    private string ReadString() {
        int length = ReadInt();
        ReadBytes(length);
        // A zero length skips the read loop and gives an empty string.
        return Encoding.UTF8.GetString(_workBuffer, 0, length);
    }

    // A read may return fewer bytes than asked for, so it is repeated until all have arrived; a
    // stream that ends first is an error rather than a value made of older bytes.
    private void ReadBytes(int count) {
        int offset = 0;
        while (offset < count) {
            int read = _reader.Read(_workBuffer, offset, count - offset);
            if (read == 0) {
                throw new EndOfStreamException();
            }
            offset += read;
        }
    }
}
