/*
 * Wraps one typed leaf value. Setting Value marks it and its ancestors dirty, and DispatchChanges
 * clears the flag even when paused.
 */
using System;
using System.Text;

public class PipboyPrimitiveValue<T> : PipboyValue
{
	private bool _initialized = false;

	private T _value;
	public T Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
			SetDirty(true);
		}
	}

	public PipboyPrimitiveValue(T aValue) : base(ePipboyValueType.Primitive)
	{
		// Goes through the setter, so the new value starts dirty.
		Value = aValue;
		_initialized = true;
	}

	public override bool DispatchChanges()
	{
		bool dispatchedChanges = base.DispatchChanges();
		SetDirty(false);
		return dispatchedChanges;
	}

	public override string Serialize()
	{
		return "[" + Id + "]" + Value.ToString();
	}


	public override void SerializeFast(PipboySerializer serializer)
	{
		// The base writes the type tag PipboyObject.UnserializeFast switches on, plus the Id.
		base.SerializeFast(serializer); // Do not remove.
		serializer.WritePrimitive(_value);
	}

	/// <summary>
	/// Lets a primitive stand in for T, as GetStatus does for bool. A null wrapper throws here.
	/// </summary>
	public static implicit operator T(PipboyPrimitiveValue<T> primitiveValue)
	{
		return primitiveValue.Value;
	}

	public override void BuildPath(StringBuilder builder, PipboyValue child)
	{
		throw new System.NotSupportedException("Primitive value expected to always be leaves of the data tree.");
	}
}
