using System;
using System.Text;

/// <summary>
/// Tree node base. The dirty flag marks pending changes, and setting it bubbles up to the root so
/// ancestors dispatch too.
/// </summary>
public abstract class PipboyValue : IDisposable
{
	public enum ePipboyValueType
	{
		Primitive,
		Array,
		Object
	}

	public class ExpectedDataMissingException : System.Exception
	{
		
	}

	protected readonly ePipboyValueType _type;
	public abstract string Serialize();
	protected readonly char PATH_SEPARATOR = '.';

	public event Action<PipboyValue> OnChanges			= value => {};
	protected PipboyValue Parent						{ get; private set; }
	public uint Id										{ get; set; }
	public bool IsDirty									{ get; private set; }

	private bool _updatePaused = false;
	public bool UpdatePaused
	{
		get { return _updatePaused; }
		// Unpausing forces this value and its ancestors dirty, so changes held back while paused
		// are dispatched.
		set
		{
			if (_updatePaused != value)
			{
				_updatePaused = value;
				if (!_updatePaused)
				{
					ForcedSetDirty();
				}
			}
		}
	}

	private bool _disposed = false;


	public PipboyValue(ePipboyValueType type)
	{
		_type = type;
		// Starts dirty, so a new value dispatches once.
		IsDirty = true;
	}

	public void SetParent(PipboyValue parent)
	{
		Parent = parent;
	}

	public void SetDirty(bool isDirty)
	{
		// Propagates only on a change of state. An already dirty value does not re-notify its
		// parent.
		if (IsDirty != isDirty)
		{
			IsDirty = isDirty;
			if (isDirty && Parent != null)
			{
				Parent.SetDirty(isDirty); // Propagate to parents, so their value gets serialized when they're dispatched.
			}
		}
	}

	/// <summary>
	/// Invokes the <see cref="OnChanges" /> action if this field has changed its value. Be careful that consecutive calls to set and unset <see cref="IsDirty"/> may result in this method never dispatching changes. See also <see cref="SetDirty" />.
	/// </summary>
	/// <returns>True if <see cref="OnChanges" /> is invoked.</returns>
	public virtual bool DispatchChanges()
	{
		bool dispatchedChanges = IsDirty;
		if (dispatchedChanges && !UpdatePaused)
		{
			OnChanges(this);
		}
		// Returns false while paused even if dirty, which tells callers nothing was dispatched.
		return dispatchedChanges && !UpdatePaused;
	}

	public void ForcedSetDirty()
	{
		// Unlike SetDirty, this always walks to the root, even if already dirty.
		IsDirty = true;
		if (Parent != null)
		{
			Parent.ForcedSetDirty(); // Propagate to parents, so their value gets serialized when they're dispatched.
		}
	}

	#region IDisposable
	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (_disposed)
		{
			return;
		}

		OnChanges = null;
		_disposed = true;
	}
	
	~PipboyValue()
	{
		Dispose(false);
	}
	#endregion

	/// <summary>
	/// Every value's binary form starts with its type, then its id.
	/// </summary>
	public virtual void SerializeFast(PipboySerializer serializer)
	{
		serializer.WriteType(_type);
		serializer.WriteValueId(Id);
	}

	public virtual void UnserializeFast(PipboyUnserializer unserializer, Action<uint, PipboyValue> onValueCreated)
	{
		var id = unserializer.ReadValueId();
		Id = id;
		onValueCreated(id, this);
	}

	public string GetPath()
	{
		StringBuilder builder = new StringBuilder();
		if (Parent != null)
		{
			Parent.BuildPath(builder, this);
		}
		return builder.ToString();
	}

	public abstract void BuildPath(StringBuilder builder, PipboyValue child);
}
