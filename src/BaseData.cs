/// <summary>
/// CSV 한 줄을 파싱해서 보관하는 데이타의 베이스 클래스
/// </summary>
public abstract class BaseData
{
	/// <summary>
	/// Key for GenericDataHandler's id lookup. Rows that share an id all stay in the list, but only
	/// the first is found by id.
	/// </summary>
	public int id;

	/// <summary>
	/// Returns whether the row was accepted. GenericDataHandler stores the row only on true.
	/// headers and inputData are matched by index.
	/// </summary>
	public abstract bool CSV_Parser(string[] headers, string[] inputData, int lineCount);

	/// <summary>
	/// Used by GenericDataHandler.GetDataByName. The default matches no name, so name lookup finds
	/// nothing unless a subclass overrides this.
	/// </summary>
	public virtual bool IsMyData(string name)
	{
		return false;
	}
}
