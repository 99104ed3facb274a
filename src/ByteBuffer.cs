/*
 * Collects bytes into a growable array, with Length counting the filled bytes from the start.
 * Single bytes, byte arrays and stream reads are appended at that count, and when the array is too
 * small it is replaced by a larger one that holds the filled bytes. The content is read back as a
 * string, as a copy, or written to a stream. Clear rewinds the count so the same array is reused.
 */
using System;
using System.IO;
using UnityEngine;

public class ByteBuffer
{
    private     string  _name;

    private     byte[]  _data;
    private     int     _offset;


    public ByteBuffer(int capacity, string name = "unnamed")
    {
        if (capacity < 1)
        {
            throw new ArgumentException("ByteBuffer capacity can't be less than 1.");
        }

        _data = new byte[capacity];
        _name = name;
    }

    protected internal ByteBuffer(UIntPtr dummy) { }

    public int Capacity
    {
        get { return _data.Length; }
    }
    public int Length
    {
        get { return _offset; }
    }
    public int Remaining
    {
        get { return Capacity - _offset; }
    }

    /// <summary>
    /// Appends exactly size bytes, looping because Read may return fewer bytes than asked. It
    /// returns false if the stream ends first, and the bytes already read stay counted in Length.
    /// </summary>
    public bool ReadFrom(Stream stream, int size)
    {        
        // With capacity 8, 6 bytes filled and size 5, Remaining is 2, so the array grows by 3 to
        // 11.
        if (size > Remaining)
        {
            ExpandBy(size - Remaining);
        }
        
        int n = 0;
        while (n < size)
        {
            int tn = stream.Read(_data, _offset, size - n);
            if (tn == 0)
            {
                return false;
            }

            n += tn;
            _offset += tn;
        }

        return true;
    }
    public void Write(byte value)
    {
        if (Remaining < 1)
        {
            ExpandBy(1);
        }

        _data[_offset] = value;
        _offset += 1;
    }
    public void Write(byte[] values)
    {
        if (Remaining < values.Length)
        {
            ExpandBy(values.Length - Remaining);         
        }

        Array.Copy(values, 0, _data, _offset, values.Length);
        _offset += values.Length;
    }

    /// <summary>
    /// Keeps the array and its old bytes, and later writes overwrite them.
    /// </summary>
    public void Clear()
    {
        _offset = 0;
    }

    public string GetString()
    {
        return GetString(System.Text.Encoding.UTF8);
    }
    public string GetString(System.Text.Encoding encoding)
    {
        return encoding.GetString(_data, 0, _offset);
    }
    public byte[] GetDataCopy()
    {
        byte[] copy = new byte[_offset];
        Array.Copy(_data, copy, _offset);
        return copy;
    }
    public void CopyDataTo(Stream stream)
    {
        stream.Write(_data, 0, _offset);
    }

    /// <summary>
    /// Grows by exactly the shortfall and copies only the filled bytes into the new array.
    /// </summary>
    private void ExpandBy(int ammount)
    {
        byte[] copy = new byte[Capacity + ammount];

        Array.Copy(_data, copy, _offset);

        _data = copy;

        MainThreadDispatcher.BeginInvoke(delegate()
        {
            Debug.Break();
        });
    }
}
