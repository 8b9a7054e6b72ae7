/// <summary>
/// Handles each row only by joining its fields with " &lt;&gt; " into a local string, and accepts
/// every row by returning true.
/// </summary>
public class ExampleDataHandler : DataHandlerBase
{
	public ExampleDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, true) {}

	public override bool CSV_Parser ( string[] headers, string[] inputData, int lineCount )
	{
		string debug = string.Empty;
		
		for( int j = 0; j < inputData.Length; j++ )
		{
			debug += inputData[j] + " <> ";
		}
		
		if( !string.IsNullOrEmpty(debug) )
		{
		}
		
		return true;
	}
}
