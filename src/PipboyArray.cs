/*
 * Keeps an ordered list of child PipboyValue nodes inside a tree of values and keeps that list in
 * step with the node's dirty state. Update replaces the whole list at once: incoming elements are
 * re-parented to this array, elements no longer present are disposed and returned, and the array
 * is marked dirty. DispatchChanges reaches the children only when the base call reports a change,
 * then clears the dirty flag. Serialize builds a readable text form, while SerializeFast and
 * UnserializeFast write and read a binary form: a count, then an index and a value per element,
 * with nested arrays and objects read recursively. BuildPath asks the parent chain for its path
 * first, then appends this child's position.
 */
using System.Collections.Generic;
using System;
using System.Text;

#region Pipboy Value Classes

class PipboyArray : PipboyValue
{
    #region Functions

    public PipboyArray()
        : base(PipboyValue.ePipboyValueType.Array)
    {
    }

    #endregion //Functions

    #region Properties

    /// <summary>
    /// Elements stay in the order given to Update or read by UnserializeFast, and BuildPath uses
    /// that position as the path index.
    /// </summary>
    private List<PipboyValue> _elements = new List<PipboyValue>();

    /// <summary> number of elements in the array </summary>
    public int Size { get { return _elements.Count; } }

    #endregion //Properties 

    #region Interface

    /// <summary>
    /// A wrong element type and an out-of-range index both come out as
    /// ExpectedDataMissingException, so callers handle a single exception type. A null element
    /// casts without error and returns null.
    /// </summary>
    public T GetElement<T>(int index)
        where T : PipboyValue
    {
        try
        {
            return (T)_elements[index];
        }
        catch (InvalidCastException cast)
        {
            throw new ExpectedDataMissingException();
        }
        catch (ArgumentOutOfRangeException e)
        {
            throw new ExpectedDataMissingException();
        }
    }
    

    /// <summary>
    /// The element is disposed before it leaves the list. An index out of range is rethrown as
    /// ExpectedDataMissingException.
    /// </summary>
    private void RemoveElement(int index)
    {
        try
        {
            _elements[index].Dispose();
            _elements.RemoveAt(index);
            SetDirty(true);
        }
        catch (ArgumentOutOfRangeException e)
        {
            throw new ExpectedDataMissingException();
        }
    }

    private void Clear()
    {
        // The guard means an array that is already empty is not marked dirty.
        if (_elements.Count > 0)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                _elements[i].Dispose();
            }

            _elements.Clear();
            SetDirty(true);
        }
    }

    public override bool DispatchChanges()
    {
	    // Children are visited only when the base call returned true, and the dirty flag is
	    // cleared only in that case.
	    bool changed = base.DispatchChanges();

        if(changed)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                _elements[i].DispatchChanges();
            }

            SetDirty(false);
        }

        return changed;
    }

    /// <summary> update the array value </summary>
    public HashSet<PipboyValue> Update(List<PipboyValue> arrayValue)
    {
        // Every current element starts as a removal candidate, and each one that also appears in
        // the new list is taken out. For example, current {A, B, C} and new [B, D] leave {A, C},
        // which are disposed and returned.
        HashSet<PipboyValue> removedElement = new HashSet<PipboyValue>(_elements);

        for (int i = 0; i < arrayValue.Count; i++)
        {
            arrayValue[i].SetParent(this);
            removedElement.Remove(arrayValue[i]);
        }

        foreach (var value in removedElement)
        {
            value.Dispose();
        }

        // The caller's list object itself becomes the element storage.
        _elements = arrayValue;

        SetDirty(true);

        // The caller uses the returned set to drop these values from its id lookup.
        return removedElement;
    }

    /// <summary> serialize our structure in string</summary>
    public override string Serialize()
    {
        // For id 7 with two elements this gives "[7][\n", then each element's text followed by
        // ",\n", and finally "]\n".
        string stringifiedArray = "[" + Id + "][\n";

        for (int i = 0; i < _elements.Count; i++)
        {
	        stringifiedArray += _elements[i].Serialize() + ",\n";
        }

        stringifiedArray += "]\n";

        return stringifiedArray;
    }

    public override void SerializeFast(PipboySerializer serializer)
    {
        base.SerializeFast(serializer);

        // UnserializeFast reads this count, index and value order in the same sequence.
        serializer.WriteCount(_elements.Count);

        for (int i = 0; i < _elements.Count; i++)
        {
            serializer.WriteIndex(i);
            _elements[i].SerializeFast(serializer);
        }
    }

    public override void UnserializeFast(PipboyUnserializer unserializer, Action<uint, PipboyValue> onValueCreated)
    {
        base.UnserializeFast(unserializer, onValueCreated);

        int count = unserializer.ReadCount();

        for (int i = 0; i < count; i++)
        {
            int index = unserializer.ReadIndex();
            PipboyValue value;

            // Each value is preceded by a type tag, which selects how it is rebuilt.
            ePipboyValueType type = unserializer.ReadType();
            switch (type)
            {
                case ePipboyValueType.Array:
                    value = new PipboyArray();
                    value.UnserializeFast(unserializer, onValueCreated);
                    break;
                case ePipboyValueType.Object:
                    value = new PipboyObject();
                    value.UnserializeFast(unserializer, onValueCreated);
                    break;
                case ePipboyValueType.Primitive:
                    uint primitiveId;
                    // Primitives are built by the unserializer, which also outputs their id. The
                    // callback receives that id before it is assigned to the value.
                    value = unserializer.CreatePrimitive(out primitiveId);
                    onValueCreated(primitiveId, value);
                    value.Id = primitiveId;
                    break;
                default:
                    // Any other type tag stops reading with NotSupportedException.
                    throw new NotSupportedException();
            }

            _elements.Add(value);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                _elements[i].Dispose();
            }
        }

        base.Dispose(disposing);
    }

    public override void BuildPath(StringBuilder builder, PipboyValue child)
    {
        if(Parent != null)
        {
            Parent.BuildPath(builder, this);
            builder.Append(PATH_SEPARATOR);
        }

        // The parent's path and a separator come first, then the child's position as "[i]", for
        // example "[2]". A child that is not in the list gives "[-1]".
        int index = _elements.IndexOf(child);
        builder.Append(string.Format("[{0}]", index));
    }

    #endregion //Interface
}
#endregion //Pipboy Value Classes
