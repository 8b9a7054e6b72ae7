using System;

/// <summary>
/// A name with a lazily resolved id: -2 means not looked up yet, -1 means the name is unknown.
/// Subclasses (ShaderInfo, SoundInfo, FxInfo) resolve the id against their manager's table.
/// </summary>
[Serializable]
public class CodeMap
{
	public string name;
	public int id = -2;

	public CodeMap()
	{
	}

	public CodeMap(string name)
	{
		this.name = name;
	}

	public virtual int GetID()
	{
		return id;
	}
}
