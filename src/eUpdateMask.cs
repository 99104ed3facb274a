/// <summary>
/// Bit-flag class: each instance made with the parameterless constructor takes the next single bit
/// from a static counter, and | builds new combined instances. Stats gets 1, Special 2, and so on
/// up to PlayerInfo 512 and ReadOnly 1024, while All has every bit set. The counter must be
/// declared before the first single mask; placed below them, its "= 0" initializer would reset it
/// after bits had been handed out.
/// </summary>
public class eUpdateMask
{
	private eUpdateMask(uint mask)
	{
		_mask = mask;
	}

	private eUpdateMask()
	{
		// C# keeps only the low five bits of a uint shift count, so a 33rd single mask would reuse
		// bit 0.
		_mask = 1U << _singleMasksCount;
		_singleMasksCount++;
	}

	private eUpdateMask(params eUpdateMask[] masks)
	{
		_mask = 0U;
		// Each mask is converted to uint by the implicit operator below.
		for (int i = 0; i < masks.Length; i++)
			_mask |= masks[i];
	}

	public static readonly eUpdateMask None = new eUpdateMask(0U);

	private static int _singleMasksCount = 0;

	public static readonly eUpdateMask Stats = new eUpdateMask();
	public static readonly eUpdateMask Special = new eUpdateMask();
	public static readonly eUpdateMask Perks = new eUpdateMask();
	public static readonly eUpdateMask Inventory = new eUpdateMask();
	public static readonly eUpdateMask Quest = new eUpdateMask();
	public static readonly eUpdateMask Workshop = new eUpdateMask();
	public static readonly eUpdateMask Log = new eUpdateMask();
	public static readonly eUpdateMask Map = new eUpdateMask();
	public static readonly eUpdateMask Radio = new eUpdateMask();
	public static readonly eUpdateMask PlayerInfo = new eUpdateMask();

	public static readonly eUpdateMask ReadOnly = new eUpdateMask();

	public static readonly eUpdateMask All = new eUpdateMask(uint.MaxValue);

	private uint _mask;

	public override string ToString()
	{
		return _mask.ToString();
	}

	public static implicit operator uint(eUpdateMask mask)
	{
		return mask._mask;
	}

	/// <summary>
	/// Makes tests like (flags &amp; Map) usable as a condition: for flags = Stats | Map = 129, 129
	/// &amp; 128 = 128, which is true.
	/// </summary>
	public static implicit operator bool(eUpdateMask mask)
	{
		return mask._mask != 0;
	}

	public static eUpdateMask operator |(eUpdateMask mask1, eUpdateMask mask2)
	{
		// Returns a new instance, so compare results through the uint conversion; == between two
		// instances compares references.
		return new eUpdateMask(mask1, mask2);
	}

	public static eUpdateMask operator &(eUpdateMask mask1, eUpdateMask mask2)
	{
		return new eUpdateMask(mask1._mask & mask2._mask);
	}
}
