/*
 * Decodes a byte buffer of value records and reports each value through a typed callback.
 * ParseCommand walks the buffer. ParseNodeChange reads each record's one-byte type and four-byte
 * id, then passes the value bytes to the matching reader and reports the result with the id. Every
 * reader returns how many bytes it consumed, and these counts advance the offset to the next
 * record. Array and object records fill two static lists that are cleared and refilled for each
 * such record.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class DataProtocolParser
{
	/// <summary>
	/// Declaration order gives the wire type byte: BOOL is 0 up to OBJECT at 8.
	/// </summary>
	private enum eValueType
	{
		BOOL,
		INT_8,
		UINT_8,
		INT_32,
		UINT_32,
		FLOAT,
		STRING,
		ARRAY,
		OBJECT
	}
	
	/// <summary>
	/// These lists are handed to the array and object callbacks and are overwritten by the next
	/// such record, so a callback that keeps one must copy it first.
	/// </summary>
	private static List<uint> _pipboyIds = new List<uint>();
	private static List<KeyValuePair<string, uint>> _addedValues = new List<KeyValuePair<string, uint>>();
	
	public static void ParseCommand(byte[] updateCommand,
		Action<bool, uint> OnBoolParse,
		Action<int, uint> OnIntParse,
		Action<uint, uint> OnUIntParse,
		Action<float, uint> OnFloatParse,
		Action<string, uint> OnStringParse,
		Action<List<uint>, uint> OnArrayParse,
		Action<List<KeyValuePair<string, uint>>, List<uint>, uint> OnObjectParse)
	{
		try
		{
			int offset = 0;
			
			// A truncated or malformed buffer makes a reader index past the end and throw. The
			// empty catch stops parsing there, and records already reported stay reported.
			while (offset < updateCommand.Length)
			{
				offset += ParseNodeChange(updateCommand, offset, OnBoolParse, OnIntParse, OnUIntParse, OnFloatParse, OnStringParse, OnArrayParse, OnObjectParse);
			}
		}
		catch (Exception)
		{
		}
	}

	private static int ParseNodeChange(byte[] updateCommand, int offset, 
		Action<bool, uint> OnBoolParse,
		Action<int, uint> OnIntParse,
		Action<uint, uint> OnUIntParse,
		Action<float, uint> OnFloatParse,
		Action<string, uint> OnStringParse,
		Action<List<uint>, uint> OnArrayParse,
		Action<List<KeyValuePair<string, uint>>, List<uint>, uint> OnObjectParse)
	{
		// A record is a type byte, a four-byte id and a value, so a BOOL record takes 1 + 4 + 1 =
		// 6 bytes.
		int currOffset = 0;
		
		byte valueType;
		currOffset += ParseByte(updateCommand, offset + currOffset, out valueType);
		uint packageId;
		currOffset += ParseUInt32(updateCommand, offset + currOffset, out packageId);

		// A type byte outside the enum matches no case, so only the five header bytes are
		// consumed.
		switch ((eValueType)valueType)
		{
			case eValueType.BOOL: 
				bool bValue;
				currOffset += ParseBool(updateCommand, offset + currOffset, out bValue);
				OnBoolParse(bValue, packageId);
				break;
			// Eight-bit values are widened and share the callbacks of their 32-bit counterparts.
			case eValueType.INT_8: 
				sbyte isValue;
				currOffset += ParseSByte(updateCommand, offset + currOffset, out isValue);
				OnIntParse(isValue, packageId);
				break;
			case eValueType.UINT_8: 
				byte byValue;
				currOffset += ParseByte(updateCommand, offset + currOffset, out byValue);
				OnUIntParse(byValue, packageId);
				break;
			case eValueType.INT_32: 
				int iValue;
				currOffset += ParseInt32(updateCommand, offset + currOffset, out iValue);
				OnIntParse(iValue, packageId);
				break;
			case eValueType.UINT_32: 
				uint uiValue;
				currOffset += ParseUInt32(updateCommand, offset + currOffset, out uiValue);
				OnUIntParse(uiValue, packageId);
				break;
			case eValueType.FLOAT: 
				float fValue;
				currOffset += ParseFloat(updateCommand, offset + currOffset, out fValue);
				OnFloatParse(fValue, packageId);
				break;
			case eValueType.STRING:
				string sValue;
				currOffset += ParseString(updateCommand, offset + currOffset, out sValue);
				OnStringParse(sValue, packageId);
				break;
			case eValueType.ARRAY: 
				_pipboyIds.Clear();
				currOffset += ParseArray(updateCommand, offset + currOffset, _pipboyIds);
				OnArrayParse(_pipboyIds, packageId);
				break;
			case eValueType.OBJECT:
				_addedValues.Clear();
				_pipboyIds.Clear();
				currOffset += ParseObject(updateCommand, offset + currOffset, _addedValues, _pipboyIds);
				OnObjectParse(_addedValues, _pipboyIds, packageId);
				break;
		}
		
		return currOffset;
	}

	private static int ParseBool(byte[] updateCommand, int offset, out bool value)
	{
		value = updateCommand[offset] != 0;
		return sizeof(bool);
	}
	
	private static int ParseByte(byte[] updateCommand, int offset, out byte value)
	{
		value = updateCommand[offset];
		return sizeof(byte);
	}
	
	private static int ParseSByte(byte[] updateCommand, int offset, out sbyte value)
	{
		value = (sbyte)updateCommand[offset];
		return sizeof(sbyte);
	}
	
	private static int ParseUInt16(byte[] updateCommand, int offset, out UInt16 value)
	{
		// BitConverter reads in the platform's byte order, so the buffer's order must match it.
		value = BitConverter.ToUInt16(updateCommand, offset);		
		return sizeof(UInt16);
	}
	
	private static int ParseInt32(byte[] updateCommand, int offset, out Int32 value)
	{
		value = BitConverter.ToInt32(updateCommand, offset);		
		return sizeof(Int32);
	}
	
	private static int ParseUInt32(byte[] updateCommand, int offset, out UInt32 value)
	{
		value = BitConverter.ToUInt32(updateCommand, offset);		
		return sizeof(UInt32);
	}
	
	private static int ParseFloat(byte[] updateCommand, int offset, out float value)
	{
		value = BitConverter.ToSingle(updateCommand, offset);
		return sizeof(Single);
	}
	
	private static int ParseString(byte[] updateCommand, int offset, out string value)
	{
		// The string ends at the first zero byte, and the terminator counts as consumed: "ab\0"
		// gives "ab" and returns 3. Without a zero byte the scan runs past the end and throws.
		int length = 0;
		while (updateCommand[offset+length] != 0)
			length++;
		
		value = Encoding.UTF8.GetString(updateCommand, offset, length);

		return length + 1;
	}
	
	/// <summary>
	/// A two-byte count is followed by that many four-byte ids, so a count of 3 consumes 2 + 12 =
	/// 14 bytes.
	/// </summary>
	private static int ParseArray(byte[] updateCommand, int offset, List<uint> pipboyIDs)
	{
		int currOffset = 0;
		UInt16 size;
		currOffset+= ParseUInt16(updateCommand, offset + currOffset, out size);
		
		for (int i = 0; i < size; i++)
		{
			uint id;
			currOffset += ParseUInt32(updateCommand, offset + currOffset, out id);
			pipboyIDs.Add(id);
		}
		
		return currOffset;
	}
	
	/// <summary>
	/// Reads a count of added entries, each a four-byte id and a zero-terminated key, then a second
	/// count of removed four-byte ids. One entry keyed "hp" and no removals take 2 + 4 + 3 + 2 = 11
	/// bytes.
	/// </summary>
	private static int ParseObject(byte[] updateCommand, int offset, List<KeyValuePair<string, uint>> addedValueID, List<uint> removedID)
	{
		int currOffset = 0;
		UInt16 size;
		currOffset+= ParseUInt16(updateCommand, offset + currOffset, out size);
		
		for (int i = 0; i < size; i++)
		{
			uint id;
			currOffset += ParseUInt32(updateCommand, offset + currOffset, out id);
			
			string key;
			currOffset += ParseString(updateCommand, offset + currOffset, out key);
			
			addedValueID.Add(new KeyValuePair<string, uint>(key, id));
		}
		
		currOffset+= ParseUInt16(updateCommand, offset + currOffset, out size);
		
		for (int i = 0; i < size; i++)
		{
			uint id;
			currOffset += ParseUInt32(updateCommand, offset + currOffset, out id);
			removedID.Add(id);
		}
		
		return currOffset;
	}
}
