/*
 * Carries the outcome handed to every callback: a success flag, a numeric code and a message. Zero
 * means success, small negative values are generic or SDK failures, and the hex values group
 * initialization, auth, HTTP and socket errors.
 */
using System;

public class BenzeneResult : IDisposable{
	public static readonly int SUCCESS = 0;
	public static readonly int FAIL = -1; 
    public static readonly int USER_CANCELLED = 1000;

    //benzeneSDK error
    public static readonly int ERROR_BENZENE_INSTANCE_NULL = -2;
	public static readonly int ERROR_BENZENE_UNITY_NOT_SUPPORT = -3;

    //common error 0x000003(3)
    public static readonly int ERROR_COMMON_INITIALIZE_FAIL = 0x000003; 
	public static readonly int ERROR_COMMON_INVALID_SNS_TYPE = 0x000004; 

    //auth error 0x010003(65539)
	public static readonly int ERROR_AUTH_EMPTY_GAMETOKEN = 0x010003; 

    //http request error 0x090002(589826)
    public static readonly int ERROR_HTTP_REQUEST_TIMEOUT = 0x090002; 

    //socket error
	public static readonly int ERROR_SOCKET_EMPTY_IP = 0x090005;
	public static readonly int ERROR_SOCKET_EMPTY_PORT = 0x090006;

	private bool isSuccess;

	private int resultCode;
	private string resultString;

	/// <summary>
	/// Values are stored exactly as given; nothing checks that isSuccess agrees with resultCode, so
	/// callers must pass a matching pair.
	/// </summary>
	public BenzeneResult(bool isSuccess, int resultCode, string resultString){
		this.isSuccess = isSuccess;
		this.resultCode = resultCode;
		this.resultString = resultString;
	}

	public bool IsSuccess(){
		return isSuccess;
	}

	public int GetResultCode(){
		return resultCode;
	}

	public string GetResultString(){
		return resultString;
	}

	/////////////////////////////////////
	//IDisposable Method
	/////////////////////////////////////
	public void Dispose(){
	}
}
