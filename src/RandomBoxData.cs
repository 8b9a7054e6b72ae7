/*
 * Holds one random-box table row: an id plus ten slots, each with a box type, a type id and a
 * rate. CSV_Parser rebuilds all ten slots, then sends each column whose header contains type_, id_
 * or rate_ to a setter. The setter's slot comes from the 1-based number left after that keyword is
 * removed, and numbers outside 1 to 10 are ignored.
 */
using System;

public class RandomBoxData : BaseData
{
	const int RANDOMBOXINFOCOUNT = 10;

	public RandomBoxInfo[] randomBoxInfos = new RandomBoxInfo[RANDOMBOXINFOCOUNT];

	private const string TYPEKEYWORD   = "type_";
	private const string TYPEIDKEYWORD = "id_";
	private const string RATEKEYWORD   = "rate_";



	public RandomBoxData()
	{
	}

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Fresh slot objects are made on every parse, so nothing carries over from a previous row,
		// and each slot exists before any setter writes to it.
		for(int i = 0; i < RANDOMBOXINFOCOUNT; i++)
		{
			randomBoxInfos[i] = new RandomBoxInfo();
		}

		for(int i = 0; i < headers.Length; i++)
		{
			switch(headers[i])
			{
				case "id" :
					id = int.Parse(inputData[i]);
					break;

				default:
					// Keywords are tested in order type_, id_, rate_, so a header containing more
					// than one goes to the first match.
					if(headers[i].IndexOf(TYPEKEYWORD) != -1)
					{
						setTypeData(getIndex(headers[i], TYPEKEYWORD), inputData[i]);
					}
					else if (headers[i].IndexOf(TYPEIDKEYWORD) != -1)
					{
						setTypeIDData(getIndex(headers[i], TYPEIDKEYWORD), inputData[i]);
					}
					else if (headers[i].IndexOf(RATEKEYWORD) != -1)
					{
						setRateData(getIndex(headers[i], RATEKEYWORD), inputData[i]);
					}
					break;
			}
		}

		return true;
	}

	private int getIndex(string header, string replaceString)
	{
		// Removes every occurrence of the keyword and parses the rest as a 1-based number, so
		// rate_3 gives index 2; a remainder that is not a number makes int.Parse throw.
		string checkIndexString = header.Replace(replaceString, string.Empty);
		int    index            = int.Parse(checkIndexString) - 1;
		return index;
	}

	private void setTypeData(int index, string inputData)
	{
		// A header numbered 0 or above 10 maps outside 0..9 and is skipped silently.
		if(index < 0 || index >= RANDOMBOXINFOCOUNT)	return;

		randomBoxInfos[index].randomBoxType = (RandomBoxType)Enum.Parse(typeof(RandomBoxType), inputData);
	}

	private void setTypeIDData(int index, string inputData)
	{
		if(index < 0 || index >= RANDOMBOXINFOCOUNT)	return;

		randomBoxInfos[index].randomBoxTypeId = int.Parse(inputData);
	}

	private void setRateData(int index, string inputData)
	{
		if(index < 0 || index >= RANDOMBOXINFOCOUNT)	return;

		randomBoxInfos[index].randomBoxRate = int.Parse(inputData);
	}
}
