/*
 * Holds a keyed node of the Pipboy value tree, indexing child values both by key and by numeric
 * Id, so that updates can add members by name and remove them by Id. Adding or removing a member
 * marks this node dirty, and SetDirty carries that up through the parents. DispatchChanges fires
 * this node's OnChanges, then walks every member before clearing the flag. Children are parented
 * here when added and disposed when replaced, removed or cleared. The same member map drives text
 * serialization, the binary SerializeFast/UnserializeFast pair and the key segment of a child's
 * dotted path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class PipboyObject : PipboyValue
{
	/// <summary>
	/// Keys are stored exactly as passed to AddMember.
	/// </summary>
	private Dictionary<string, PipboyValue> _memberMapByKey = new Dictionary<string, PipboyValue>();
	/// <summary>
	/// Reverse index from a child's Id to its key, kept in step with the key map by AddMember and
	/// both RemoveMember overloads.
	/// </summary>
	private Dictionary<long, string> _memberKeyById = new Dictionary<long, string>();

	public PipboyObject()
		: base(ePipboyValueType.Object)
	{
	}

	public T GetMember<T>(string name, bool tolerateAbsentValue = false) where T : PipboyValue
	{
		PipboyValue value = null;
		// The name is lowercased first, so only members stored under a lowercase key can match.
		// With tolerateAbsentValue set, a missing member leaves value null and the cast returns
		// null instead of throwing.
		if (!_memberMapByKey.TryGetValue(name.ToLower(), out value) && !tolerateAbsentValue)
		{
			throw new PipboyValue.ExpectedDataMissingException();
		}

		try
		{
			// A member of another type fails the cast and is reported as missing data.
			return (T)value;
		}
		catch (System.InvalidCastException)
		{
			throw new PipboyValue.ExpectedDataMissingException();
		}
	}

	public PipboyPrimitiveValue<T> GetPrimitiveMember<T>(string name, bool tolerateAbsentValue = false)
	{
		PipboyValue value = null;
		// Unlike GetMember, the name is looked up exactly as given.
		if (!_memberMapByKey.TryGetValue(name, out value) && !tolerateAbsentValue)
		{
			throw new PipboyValue.ExpectedDataMissingException();
		}

		try
		{
			return (PipboyPrimitiveValue<T>)value;
		}
		catch (System.InvalidCastException)
		{
			throw new PipboyValue.ExpectedDataMissingException();
		}
	}

	private void RemoveMember(string name)
	{
		if (_memberMapByKey.ContainsKey(name))
		{
			// The Id entry is dropped while the child is still reachable through the key map.
			_memberKeyById.Remove(_memberMapByKey[name].Id);
		}
		RemoveAndDisposeMember(name);
	}

	private void RemoveMember(long id)
	{
		if (_memberKeyById.ContainsKey(id))
		{
			RemoveAndDisposeMember(_memberKeyById[id]);
		}
		// Runs even for an unknown Id, where it does nothing.
		_memberKeyById.Remove(id);
	}

	private bool RemoveAndDisposeMember(string lowerCaseName)
	{
		PipboyValue child;
		if (!_memberMapByKey.TryGetValue(lowerCaseName, out child))
		{
			return false;
		}

		// Disposing nulls the child's OnChanges, so its subscribers hear nothing more.
		child.Dispose();
		SetDirty(true);
		return _memberMapByKey.Remove(lowerCaseName);
	}

	public void Clear()
	{
		foreach (KeyValuePair<string, PipboyValue> member in _memberMapByKey)
		{
			member.Value.Dispose();
		}
		if (_memberMapByKey.Count > 0)
		{
			SetDirty(true);
		}
		_memberMapByKey.Clear();
		_memberKeyById.Clear();
	}

	public override bool DispatchChanges()
	{
		// The base reports true only when this node is dirty and not paused, so a clean or paused
		// object skips its whole subtree and, when paused, stays dirty until updates resume.
		bool dispatchedChanges = base.DispatchChanges();
		if (dispatchedChanges)
		{
			// Members are made dirty only if something has changed a leaf value.
			foreach (KeyValuePair<string, PipboyValue> member in _memberMapByKey)
			{
				member.Value.DispatchChanges();
			}
			SetDirty(false);
		}
		return dispatchedChanges;
	}

	private void AddMember(string name, PipboyValue member)
	{
		// Replacing an existing key disposes the old child and removes its Id entry first.
		RemoveMember(name);
		_memberMapByKey[name] = member;
		_memberKeyById[member.Id] = name;
		member.SetParent(this);
		SetDirty(true);
	}

	/// <summary>
	/// Additions run before removals, so a value whose Id is in both lists ends up removed.
	/// </summary>
	public void Update(List<KeyValuePair<string, PipboyValue>> addedValue, List<PipboyValue> removedValue)
	{
		for (int i = 0; i < addedValue.Count; i++)
		{
			AddMember(addedValue[i].Key, addedValue[i].Value);
		}
		for (int i = 0; i < removedValue.Count; i++)
		{
			RemoveMember(removedValue[i].Id);
		}
	}

	public override string Serialize()
	{
		// Produces, for example, "[5]{" followed by one "key" : value line per member, recursing
		// into each member, then "}".
		string ret = "[" + Id + "]{\n";
		foreach (KeyValuePair<string, PipboyValue> entry in _memberMapByKey)
		{
			ret += "\"" + entry.Key + "\" : " + entry.Value.Serialize() + "\n";
		}
		ret += "}\n";
		return ret;
	}

	public override void SerializeFast(PipboySerializer serializer)
	{
		base.SerializeFast(serializer);
		// The count comes first so UnserializeFast knows how many key/value pairs to read.
		serializer.WriteCount(_memberMapByKey.Count);
		foreach (KeyValuePair<string, PipboyValue> entry in _memberMapByKey)
		{
			serializer.WriteObjectKey(entry.Key);
			entry.Value.SerializeFast(serializer);
		}
	}

	public override void UnserializeFast(PipboyUnserializer unserializer, System.Action<uint, PipboyValue> onValueCreated)
	{
		base.UnserializeFast(unserializer, onValueCreated);
		var count = unserializer.ReadCount();
		for (var i = 0; i < count; ++i)
		{
			var key = unserializer.ReadObjectKey();
			PipboyValue value;
			// The type tag written by each member's base SerializeFast picks the class to
			// construct.
			var type = unserializer.ReadType();
			switch (type)
			{
				case PipboyValue.ePipboyValueType.Array:
					value = new PipboyArray();
					value.UnserializeFast(unserializer, onValueCreated);
				break;
				case PipboyValue.ePipboyValueType.Object:
					value = new PipboyObject();
					value.UnserializeFast(unserializer, onValueCreated);
				break;
				case PipboyValue.ePipboyValueType.Primitive:
					var valueId = 0U;
					// Primitives skip the base UnserializeFast, so they are registered and given
					// their Id here.
					value = unserializer.CreatePrimitive(out valueId);
					onValueCreated(valueId, value);
					value.Id = valueId;
				break;
				default:
					throw new System.NotSupportedException();
			}
			// AddMember sets the parent and marks this object dirty, so a freshly read tree starts
			// dirty.
			AddMember(key, value);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			foreach (var pair in _memberMapByKey)
			{
				pair.Value.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	public override void BuildPath(StringBuilder builder, PipboyValue child)
	{
		if (Parent != null)
		{
			// Ancestors append their segments first. For root→"stats"→"hp", the root appends only
			// "stats", then "." and "hp" follow, giving "stats.hp".
			Parent.BuildPath(builder, this);
			builder.Append(PATH_SEPARATOR);
		}
		// Matches by reference. First throws if the child is not a member.
		var keyValuePair = _memberMapByKey.First(x => x.Value == child);
		builder.Append(keyValuePair.Key);
	}
}
