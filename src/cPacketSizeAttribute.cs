using System;

/// <summary>
/// Serialized byte size of a packet field: a plain size for fixed scalars ([cPacketSizeAttribute(4)]),
/// or the element size with both flags false for arrays and nested packet infos
/// ([cPacketSizeAttribute(cItemInfo.Size, false, false)]). The body travels as JSON, so the size is
/// descriptive only.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class cPacketSizeAttribute : Attribute
{
	public int size;
	public bool fixedSize;
	public bool single;

	public cPacketSizeAttribute(int size)
		: this(size, true, true)
	{
	}

	public cPacketSizeAttribute(int size, bool fixedSize, bool single)
	{
		this.size = size;
		this.fixedSize = fixedSize;
		this.single = single;
	}
}
