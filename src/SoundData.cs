/// <summary>
/// Parses one sound row into name, file name and volume. Id and volume use TryParse, so a bad cell
/// leaves the previous value (0 by default) instead of throwing. Volume is read with the invariant
/// culture, so '.' is the decimal separator whatever the device locale.
/// </summary>
public class SoundData : BaseData
{
	public string _Name = null;
	public string _FileName = null;
	public float _Volume = 0;

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		int idTempVal = 0;
		float floatTempVal = 0;

		for(int i = 0; i < headers.Length; i++)
		{
			switch(headers[i])
			{
				case "id":
					if (int.TryParse(inputData[i], out idTempVal) == true)
					{
						this.id = idTempVal;
					}
					break;
				case "name":
					this._Name = inputData[i];
					break;
				case "filename":
					this._FileName = inputData[i];
					break;
				case "vol":
					// Thousands separators are allowed, so "1,000" reads as 1000.
					if (float.TryParse(inputData[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out floatTempVal) == true)
					{
						this._Volume = floatTempVal;
					}
					break;
			}
		}

		return true;
	}

	/// <summary>
	/// The name match is case-sensitive, unlike StageData and StoreData, which ignore case.
	/// </summary>
	public override bool IsMyData(string name)
	{
		if (_Name.Equals(name) == true)
			return true;
		else
			return false;
	}
}
