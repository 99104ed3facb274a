/// <summary>
/// Four unsigned 32-bit values held side by side in one value type.
/// </summary>
struct SwrveABCDStruct {
	public uint FirstPart;
	public uint SecondPart;
	public uint ThirdPart;
	public uint FourthPart;
}
