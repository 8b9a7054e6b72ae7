/*
 * Holds one portrait row: an id and the image file name, read from CSV.
 */
using System;


public class UserPortraitData : BaseData
{
	static readonly string Header = "id\timage";
	
	static readonly string[] Headers = Header.Split('\t');
	
	public string fileName;
	
	public UserPortraitData()
	{
	}
	
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Checks only the first two incoming headers; "id" and "image" are accepted in either
		// order, and any other header there makes the parse return false, e.g. "id","name" fails.
		for (int i = 0; i < Headers.Length; i++)
		{
			switch (headers[i])
			{
			case "id":
				this.id = int.Parse(inputData[i]);
				break;
			case "image":
				this.fileName = inputData[i];
				break;
			default:
				return false;
			}
		}
	
		return true;
	}
}
