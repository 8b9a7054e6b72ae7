/// <summary>
/// Benzene platform constants that are not in BenzeneResult: result codes the callbacks compare with
/// BenzeneResult.GetResultCode() (an int, so these are int constants) and the client group event
/// list types.
/// </summary>
public static class BenzeneConst
{
	public static class eResultCode
	{
		public const int RESULT_SUCCESS = 0;
		public const int RESULT_ERROR_BLOCK_ACCOUNT = 0x010010;
		public const int RESULT_PARAMETER_WRONG_MARKET_VERSION = 0x020001;
		public const int RESULT_PARAMETER_WRONG_NEED_MAINTENANCE = 0x020002;
	}

	/// <summary>
	/// grouptype of /event/getclientgroupevent; 0 is "all" and is not sent.
	/// </summary>
	public enum eCLIENTGROUPEVENT_EGROUPTYPE
	{
		GLT_ALL = 0,
		GLT_USER = 1,
	}
}
