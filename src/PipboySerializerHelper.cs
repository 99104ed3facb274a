/*
 * Gives derived serializer helpers a shared list of primitive value kinds.
 */
using System;

public abstract class PipboySerializerHelper
{
	protected enum ePrimitiveType
	{
		Int,
		UInt,
		Long,
		Float,
		Double,
		Bool,
		String
	}
}
