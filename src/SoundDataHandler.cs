/*
 * Typed handler for sound rows; its private name lookup scans the list in order and returns the
 * first row whose name matches exactly, or null when none does.
 */
using System.Collections.Generic;

public class SoundDataHandler : GenericDataHandler<SoundData>
{
	public SoundDataHandler(EDataType dataType, string filePath, bool loadImmediatley = true) : base(dataType, filePath, loadImmediatley)
	{
	}

	private SoundData GetSoundDataByName(string name)
	{
		List<SoundData> dataList = GetDataList();
		for(int i = 0; i < dataList.Count; i++)
		{
			if(dataList[i]._Name.Equals(name) == true)
			{
				return dataList[i];
			}
		}
		return null;
	}
}
