using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;

using UnityEngine;
using Facebook.Unity;
using LitJson;
using zlib;
using com.adjust.sdk;


public class Benzene : MonoBehaviour
{
	public static readonly string	BENZENE_UNITY_VERSION	= "1.0.9";
	private static readonly string	HMAC_KEY				= "HMAC_KEY_PLACEHOLDER";

	// SNS TYPE
	public static readonly int		SNS_FACEBOOK;
	
	static int currentAuthType	= -1;

	private static BenzeneNetworkManager	bnm;

	private static Benzene			instance;
	private static Benzene			coroutineIinstance;
	private static BenzeneSocket	socketInstance;
	private static string			gameToken;
	private static string			loginMappingId;
	private static string			gameId;
	private static string			gameVersion;
	
	void  Awake ()
	{	
		// 씬에서 제거 되지 않도록 설정
		DontDestroyOnLoad(transform.gameObject);
		coroutineIinstance = this;
	}
	
	public interface IBenzeneCallback {
		void OnCallback(BenzeneResult result, string data);
	}

	// 벤젬 SDK 초기화
	public static void Initialize (string _gameId, string _gameVersion, IBenzeneCallback callback)
	{
		// instance 초기화
		if (instance == null)
		{
			// 빈 게임 오브젝트를 생성
			GameObject newObject	= new GameObject("Benzene");
			// 빈 게임 오브젝트에 Benzene 스크립트를 기반으로한
			// 컴포넌트를 추가
			instance			= newObject.AddComponent<Benzene>();
			
			GameObject bnmObject = new GameObject("BenzeneNetworkManager");
			bnm = bnmObject.AddComponent<BenzeneNetworkManager>();
		}

		gameId 		= _gameId;
		gameVersion	= _gameVersion;

		// Config Url
		// config.json
		string endPath = "/config.json";
#if UNITY_ANDROID
		endPath 		= "/config_aos.json";
#endif
		string configUrl = "https://s3.amazonaws.com/example-sdk-config/" + _gameId + "/" + _gameVersion + endPath;
		
		instance.StartCoroutine(bnm.ConfigWaitForRequest(new WWW (configUrl), callback));
	}

	public static Benzene Instance
	{
		get                
		{
			// 해당 클래스를 가지고 있는 오브젝트가 있으면 그걸 반환
			return instance;
		}
	}
	
	// 약관 동의서를 가져오는 URL
	public static string CheckTermsPrivacyUrl
	{
		get
		{
			// 국가 코드에 따라서 url 가져옴
			string countryCode = CountryCode.ToUpper();
			
			string result = null;
			if(string.Equals("KR", countryCode) 
			   || string.Equals("KO", countryCode))
			{
				JsonWriter jw = new JsonWriter();
				jw.WriteObjectStart();
				jw.WritePropertyName("terms");
				jw.Write("http://eula.sdk.example:8984/eula/ko/terms.php");
				jw.WritePropertyName("privacy");
				jw.Write("http://eula.sdk.example:8984/eula/ko/privacy.php");
				jw.WriteObjectEnd();
				
				BenzeneLog("data :: " + jw);
				
				result = jw.ToString();
			}

			return result;
		}
	}

	// 약관 동의서 페이지를 가져오는 URL
	public static string TermsPageUrl
	{
		get
		{
			// 국가 코드에 따라서 url 가져옴
			string countryCode = CountryCode.ToUpper();
			
			string result = "http://eula.sdk.example:8984/eula/en/";
			if(string.Equals("KR", countryCode) 
			   || string.Equals("KO", countryCode))
			{
				result = "http://eula.sdk.example:8984/eula/ko/";
			}
			
			return result;
		}
	}

	public void Release()
	{
		BenzeneLog("Benzene Release!!!!!!!!!  ");
		
		// 네트워크 매니저 해제
		if(bnm != null)
		{
			// 콜백들 해제
			bnm.Release();
			
			GameObject.Destroy(bnm.gameObject);
		}

		// Benzene 오브젝트 해제
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
		}

		// 싱글톤 가지고 해제
		bnm			= null;
		instance 	= null;
		gameToken	= null;
		gameId		= null;
		gameVersion	= null;
		
		// iOS plugin 해제
		BenzeneUnityPluginController.benzene_release();
	}

	// config.json에서 key값에 대한 value 반환
	public string GetConfigData(string key)
	{
		if (instance != null) 
		{
			return (string)bnm.GetConfigData(key);
		} 

		BenzeneLog("Benzene Is null");
		return null;
	}

	public string GameId
	{
		get
		{
			// 저장된 게임 아이디 가져옴
			return gameId;
		}
	}

	public string GameVersion
	{
		get
		{
			// 저장된 게임버전 가져옴
			return gameVersion;
		}
	}

	public string Language
	{
		get
		{
			// 우선 프리퍼런스에 저장해둔게 있는 확인
			string preferLanguage = PlayerPrefs.GetString("BenzeneLanguage");
			
			if (instance != null) 
			{
				if(preferLanguage == null || preferLanguage.Trim().Length == 0)
				{
					preferLanguage = BenzeneUnityPluginController.benzene_getLanguage();
				}
			}
			
			return preferLanguage;
		}
		
		set
		{
			BenzeneLog("Benzene set Language " + value);
			
			PlayerPrefs.SetString ("BenzeneLanguage", value);
			
			BenzeneUnityPluginController.benzene_setLanguage(value);
			
			// 네이버 플러그 채널코드 설정
			GLink.sharedInstance().setChannelCode(value);
		}
	}

	private static string CountryCode
	{
		get
		{
			string countryCode		= "US";

			countryCode = BenzeneUnityPluginController.benzene_getCountryCode();
			
			return countryCode;
		}
	}
	
	public static string AppInfo
	{
		get
		{
			string appInfo		= "Benzene Unity Editor";
			
			appInfo = BenzeneUnityPluginController.benzene_getAppInfo();
			
			return appInfo;
			
		}
	}
	
	public void DeviceLogin(IBenzeneCallback callback, bool isDefaultDialog=false)
	{
		BenzeneLog("DeviceLogin ");
		
		if(instance != null)
		{
			int dialogType = 0;
			if(isDefaultDialog)
			{
				dialogType = 1;
			}
			
			BenzeneUnityPluginController.benzene_deviceLogin(bnm.GetHandleNum(callback), dialogType);
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	public void ValrarixLogin(int authType, IBenzeneCallback callback)
	{
		BenzeneLog("ValrarixLogin :: " + authType);
		
		if (instance != null) 
		{
			BenzeneUnityPluginController.benzene_login(bnm.GetHandleNum(callback), authType);
		} 
		else if(callback != null)
		{
			callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
		}
	}

	public void Logout(IBenzeneCallback callback)
	{
		BenzeneLog("Logout");
		
		// 현재 로그인 돼 있지 않으면 에러 보냄
		if(instance != null)
		{
			if(Instance.GameToken != null)
			{
				BenzeneUnityPluginController.benzene_logout(bnm.GetHandleNum(callback));
			}
			else
			{
				string errorMessage = "Not login, Please Login...";
				if(callback != null)
				{
					callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_AUTH_EMPTY_GAMETOKEN, errorMessage), null);
				}
				BenzeneLog(errorMessage);
			}
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	public void AuthCheck(IBenzeneCallback callback)
	{
		BenzeneLog("benzene_authCheck");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/gametoken/validate";
			
			RequestBenzene(url, callback);	
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	public string GameToken
	{
		get
		{
			if (instance != null) 
			{
				// plugin 에서 조회
				return BenzeneUnityPluginController.benzene_getGameToken();
			} 

			BenzeneLog("Benzene Is null");
			return null;
		}
		
		set
		{
			// 테스트용 hack 코드... 입력 했을 때는 그 값으로 저장 하도록...
			gameToken	= value;
		}
	}

	public string LoginMappingId
	{
		get
		{
			if (instance != null) 
			{
				return BenzeneUnityPluginController.benzene_getLoginMappingId();
			} 

			BenzeneLog("Benzene Is null");
			return null;
		}
	}

	public void RequestGenCode(IBenzeneCallback callback)
	{
		BenzeneLog("RequestGenCode");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/devicelink/gencode";
			
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("authtype2");
			jw.Write(AuthType);
			jw.WritePropertyName("authtoken2");
			jw.Write(AuthToken);
			jw.WriteObjectEnd();
			
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	public string SecretKey
	{
		get
		{
			BenzeneLog("SecretKey");
			
			return bnm.SecretKey;
		}
	}

	public int AuthType
	{
		get
		{
			BenzeneLog("AuthType ");
			
			return BenzeneUnityPluginController.benzene_getAuthType();
		}
	}

	public bool IsValrarixLogin
	{
		get
		{
			BenzeneLog("IsValrarixLogin ");
			
			int authType = AuthType;
			if(authType == 3 || authType == 4 || authType == 5)
			{
				return true;
			}
			
			return false;
		}
	}

	public string AuthToken
	{
		get
		{
			string result = null;
			result = BenzeneUnityPluginController.benzene_getAuthToken();
			
			BenzeneLog("AuthToken");
			return result;
		}
	}

	public string AuthName
	{
		get
		{
			string result = null;
			result = BenzeneUnityPluginController.benzene_getAuthName();
			
			BenzeneLog("AuthName : " + result);
			return result;
		}
	}
	
	public void Purchase(string productId, IBenzeneCallback callback)
	{
		BenzeneLog("Purchase :: " + productId);
		
		if (instance != null)
		{
			// 현재 로그인 돼 있지 않으면 에러 보냄
			if(Instance.GameToken != null)
			{
				BenzeneUnityPluginController.benzene_purchase(bnm.GetHandleNum(callback), productId);
			}
			else
			{
				string errorMessage = "Not login, Please Login...";
				if(callback != null)
				{
					callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_AUTH_EMPTY_GAMETOKEN, errorMessage), null);
				}
				BenzeneLog(errorMessage);
			}
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	public void GetItemsInfo(ArrayList itemList, IBenzeneCallback callback)
	{
		string[] itemIds = new string[itemList.Count];
		for(int i=0; i<itemList.Count; i++)
		{
			itemIds[i] = itemList[i].ToString();
		}

		BenzeneUnityPluginController.benzene_getItemsInfo(bnm.GetHandleNum(callback), itemIds);
	}

	public void RePayment(IBenzeneCallback callback)
	{
		BenzeneLog("RePayment");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/billing/repayment";
			
			RequestBenzene(url, callback);
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	
	// For OneStore
	public bool IsOneStore
	{
		get
		{
			return BenzeneUnityPluginController.benzene_payment_is_onestore ();
		}
	}

	// ---------- 우편함 서비스 ---------------
	public void GetMailList(IBenzeneCallback callback, string mailTypes, int mailIdx=0, int limit=30)
	{
		BenzeneLog("GetMailList mailType :: , mailIdx :: " + mailIdx + ", limit :: " + limit);
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/mail/getmaillist";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("mailtypes");
			jw.Write(mailTypes);
			if(mailIdx != 0)
			{
				jw.WritePropertyName("mailidx");
				jw.Write(mailIdx);	
			}
			if(limit != 0)
			{
				jw.WritePropertyName("limit");
				jw.Write(limit);	
			}
			jw.WriteObjectEnd();
			
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	public void GetMailCount(string mailTypes, IBenzeneCallback callback)
	{
		BenzeneLog("GetMailCount mailTypes : " + mailTypes);
		
		if (instance != null)
		{			
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/mail/getmailcount";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("mailtypes");
			jw.Write(mailTypes);
			jw.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	// ---------- 이벤트 서비스 ---------------

	// 이벤트 전체 조회
	public void GetEvent(IBenzeneCallback callback, int eventType=0)
	{
		BenzeneLog("GetEvent eventType :: " + eventType);
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/getclientevent";
			
			if(eventType != 0)
			{
				// data
				StringBuilder builder = new StringBuilder();
				JsonWriter jw = new JsonWriter(builder);
				jw.WriteObjectStart();
				jw.WritePropertyName("eventtype");
				jw.Write(eventType);
				jw.WritePropertyName("markettype");
				jw.Write(1);
				jw.WriteObjectEnd();
				
				RequestBenzene(url, callback, builder.ToString());
			}
			else
			{
				RequestBenzene(url, callback);
			}
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	public void GetEvent(int eventIdx, IBenzeneCallback callback)
	{
		BenzeneLog("GetEvent eventIdx :: " + eventIdx);
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/getclientbyeventidx";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("eventidx");
			jw.Write(eventIdx);
			jw.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	// 이벤트 체크 - 접속 이벤트
	public void CheckLoginEvent(IBenzeneCallback callback)
	{
		BenzeneLog("CheckLoginEvent ");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/checkloginevent";
			
			RequestBenzene(url, callback);
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	// 이벤트 체크 - 출석
	public void CheckAttendEvent(IBenzeneCallback callback)
	{
		BenzeneLog("CheckAttendEvent ");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/checkattendevent";
			
			RequestBenzene(url, callback);
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	// 이벤트 체크 - 레벨업  그룹 이벤트
	public void GetClientGroupEvent(IBenzeneCallback callback, int groupType=0, int marketType=0, int groupIdx=0)
	{
		BenzeneLog("GetClientGroupEvent ");
		
		if (instance != null)
		{			
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/getclientgroupevent";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			if(groupType != 0)
			{
				jw.WritePropertyName("grouptype");
				jw.Write(groupType);
			}
			if(marketType != 0)
			{
				jw.WritePropertyName("markettype");
				jw.Write(marketType);	
			}
			if(groupIdx != 0)
			{
				jw.WritePropertyName("groupIdx");
				jw.Write(groupIdx);	
			}
			jw.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	// 이벤트 보상받기 
	public void ReceiveEventItem(int eventIdx, IBenzeneCallback callback)
	{
		BenzeneLog("ReceiveEventItem ");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/receiveeventitem";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("eventidx");
			jw.Write(eventIdx);
			jw.WriteObjectEnd();
			
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	// 이벤트 쿠폰 
	public void CouponUse(string couponId, IBenzeneCallback callback)
	{
		BenzeneLog("CouponUse :: " + couponId);
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/couponuse";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("couponid");
			jw.Write(couponId);
			jw.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	
	// ---------- 공지사항 서비스 ---------------
	// 내 공지사항 조회
	public void GetNoticeList(string noticeTypes, IBenzeneCallback callback)
	{
		BenzeneLog("GetNoticeList " + noticeTypes);
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/notice/mylist";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("noticetypes");
			jw.Write(noticeTypes);
			jw.WriteObjectEnd();
			
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	// ---------- socket 연동 서비스 ---------------
	// 소켓 연결
	public void ConnectSocket(IBenzeneCallback callback)
	{
		if(socketInstance != null)
		{
			socketInstance.CloseServer();
		}
		
		if (instance != null)
		{
			string ip 		= Instance.GetConfigData("socketip");
			string port 	= Instance.GetConfigData("socketport");
			
			if(ip == null || ip.Length == 0)
			{
				if(callback != null)
				{
					callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_SOCKET_EMPTY_IP, "ip is empty!!!!"), null);
				}
				
				return;
			}
			
			if(port == null || port.Length == 0)
			{
				if(callback != null)
				{
					callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_SOCKET_EMPTY_PORT, "port is empty!!!"), null);
				}
				
				return;
			}
			
			
			BenzeneLog("ConnectSocket ip :: " + ip + ", port :: " + port);
			
			if(socketInstance == null)
			{
				GameObject socketObject	= new GameObject("BenzeneSocket");
				socketInstance			= socketObject.AddComponent<BenzeneSocket>();
			}
			
			socketInstance.SetupServer(ip, Convert.ToInt32(port), callback); 
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}

	public bool IsSocketConnected()
	{
		if(socketInstance != null)
		{
			return socketInstance.IsSocketConnected();
		}
		
		return false;
	}

	// 소켓 연결 해제
	public void DisConnectSocket()
	{
		BenzeneLog("DisConnectSocket");
		
		if(socketInstance != null)
		{
			socketInstance.CloseServer();

		}
	}
	
	// ---------- 기타 ---------------
	// 스탭 설정
	public void SetStep(int step)
	{
		if (instance != null)
		{
			BenzeneLog("SetStep :: " + step);
			bnm.Step	= step;

			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("step", Convert.ToString(step));
			SendLog("SetStep", param, null);
		}
		else
		{
			BenzeneLog("Benzene Is null");
		}

	}

	// 알림 설정
	public void SetPush(string type, bool isPush, IBenzeneCallback callback)
	{
		BenzeneLog("SetPush type : " + type + " : " + (isPush ? "1" : "2"));
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/ispush/put";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("type");
			jw.Write(type);
			jw.WritePropertyName("ispush");
			jw.Write((isPush == true) ? 1 : 2);
			jw.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	// ---------- 로그 ---------------
	public void SendLog(string key, Dictionary<string, string> param, IBenzeneCallback callback)
	{
		BenzeneLog("SendLog :: " + key);
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/log/write";
			
			// log data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			
			foreach(KeyValuePair<string, string> pair in param) 
			{
				jw.WritePropertyName(pair.Key);
				jw.Write(pair.Value);
			}
			
			jw.WriteObjectEnd();
			
			// data
			StringBuilder builder2 = new StringBuilder();
			JsonWriter jw2 = new JsonWriter(builder2);
			jw2.WriteObjectStart();
			jw2.WritePropertyName("key");
			jw2.Write(key);
			jw2.WritePropertyName("log");
			jw2.Write(builder.ToString());
			jw2.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder2.ToString());
		} 
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	// ---------- 로컬 알림 ---------------

	// 로컬 푸시 설정
	public void SetLocalPushEvent()
	{
		BenzeneLog("SetLocalPushEvent");
		
		if (instance != null)
		{
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/getpushevent";
			
			// data
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			jw.WritePropertyName("platformtype");
			jw.Write(1);
			jw.WriteObjectEnd();
			
			RequestBenzene(url, new GetPushEventCallback(), builder.ToString());
		}
	}
	
	private class GetPushEventCallback : IBenzeneCallback {

		public void OnCallback(BenzeneResult result, string data)
		{
			BenzeneLog ("GetPushEventCallback data : " + data);
			
			if(result.IsSuccess() && data != null)
			{
				JsonData rootData = JsonMapper.ToObject(data);

				foreach(string key in rootData.Keys)
				{
					// 데이터 불러옴
					string 	pushDate = null;
					string 	title = null;
					string 	message = null;
					int 	eventIdx = 0;
					int 	notificationId = 0;
					string 	logTimeStamp = null;
					
					if(BenzeneUtils.JsonDataContainsKey(rootData[key], "pushdate"))
					{
						pushDate = rootData[key]["pushdate"].ToString();
					}
					
					if(BenzeneUtils.JsonDataContainsKey(rootData[key], "pushdata"))
					{
						if(BenzeneUtils.JsonDataContainsKey(rootData[key]["pushdata"], "noti_id"))
						{
							notificationId = Convert.ToInt32(rootData[key]["pushdata"]["noti_id"].ToString());
							
							instance.CancelLocalNotification(notificationId);
						}
						if(BenzeneUtils.JsonDataContainsKey(rootData[key]["pushdata"], "title"))
						{
							title = rootData[key]["pushdata"]["title"].ToString();
						}
						if(BenzeneUtils.JsonDataContainsKey(rootData[key]["pushdata"], "message"))
						{
							message = rootData[key]["pushdata"]["message"].ToString();
						}
						if(BenzeneUtils.JsonDataContainsKey(rootData[key]["pushdata"], "eidx"))
						{
							eventIdx = Convert.ToInt32(rootData[key]["pushdata"]["eidx"].ToString());
						}
						if(BenzeneUtils.JsonDataContainsKey(rootData[key]["pushdata"], "logTimeStamp"))
						{
							logTimeStamp = rootData[key]["pushdata"]["logTimeStamp"].ToString();
						}
					}

					BenzeneLog ("############## notificationId : " + notificationId + ", time : " + pushDate + ", title : " + title + ", message : " + message + ", eidx : " + eventIdx + ", logTimeStamp : " + logTimeStamp);
					
					BenzeneUnityPluginController.benzene_setLocalNotification(eventIdx, notificationId, title, message, pushDate, eventIdx, logTimeStamp);
				}
			}
		}
	}
	
	// 로콜 푸시 설정
	public bool SetLocalNotification(int reserveId, int notificationId, string title, string message, string time)
	{
		BenzeneLog("SetLocalNotification reserveId=" + reserveId + ", notificationId=" + notificationId + ", title=" + title + ", message=" + message + ", time=" + time);
		
		return BenzeneUnityPluginController.benzene_setLocalNotification(reserveId, 
		                                                                 notificationId, 
		                                                                 title, 
		                                                                 message, 
		                                                                 time, -1, null);
	}

	// 로콜 푸시 취소
	public void CancelLocalNotification(int reserveId)
	{
		BenzeneLog("CancelLocalNotification reserveId=" + reserveId);
		
		BenzeneUnityPluginController.benzene_cancelLocalNotification(reserveId);
	}

	// heart beat check 서버에 보내는 값 가져옴 테스트 용
	public void SetHeartBeatCallback(int resVersion, IBenzeneCallback callback)
	{
		BenzeneLog("SetHeartBeatCallback resVersion=" + resVersion);
		
		BenzeneUnityPluginController.benzene_setHeartBeatCallback(resVersion, callback);
	}

	// --------- 업적 -----------

	public void ShowAchievements(IBenzeneCallback callback)
	{
		BenzeneLog("ShowAchievements");
		
		if(IsValrarixLogin)
		{
			BenzeneUnityPluginController.benzene_showAchievements(bnm.GetHandleNum(callback));
		}
		else
		{
			BenzeneLog("Benzene current devicelogin. please valrarix login!!!! ");
		}
	}
	
	// 업적 달성
	public void UnlockAchievement(string achievementId)
	{
		BenzeneLog("UnlockAchievement achievementId=" + achievementId);
		
		if(IsValrarixLogin)
		{
			BenzeneUnityPluginController.benzene_unlockAchievement(achievementId);
		}
		else
		{
			BenzeneLog("Benzene current devicelogin. please valrarix login!!!! ");
		}
	}

	// ---------- SNS 연동 서비스 ---------------
	// SNS 초기화
	public void SnsInit(int snsType)
	{
		BenzeneLog("SNS_FACEBOOK Init");
		
		if(FB.IsInitialized) 
		{
			BenzeneLog("SNS_FACEBOOK Already Init");
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		} 
		else 
		{
			FB.Init(FacebookInitCallback, FacebookOnHideUnity);
		}
	}

	public bool IsSnsConnect(int snsType)
	{
		bool result = false;
		
		if(snsType == SNS_FACEBOOK)
		{
			if(FB.IsInitialized) 
			{
				result = FB.IsLoggedIn;
			}
			else
			{
				BenzeneLog("SNS_FACEBOOK Not Init");
			}
		}
		
		BenzeneLog("IsSnsConnect :: " + result);
		return result;
	}

	// SNS 연결
	private IBenzeneCallback facebookCallback;
	public void SnsConnect(int snsType, IBenzeneCallback callback)
	{
		BenzeneLog("SnsConnect :: " + snsType);
		
		if(snsType == SNS_FACEBOOK)
		{
			if(FB.IsInitialized) 
			{
				List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
				FB.LogInWithReadPermissions(permissions, FacebookAuthCallback);
				
				if(callback != null)
				{
					facebookCallback = callback;
				}
			}
			else
			{
				BenzeneLog("SNS_FACEBOOK Not Init");
			}
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_COMMON_INVALID_SNS_TYPE, "Sns Connect this type is not Supported!!! "), null);
			}
		}
	}

	// SNS 해제
	public void SnsDisConnect(int snsType, IBenzeneCallback callback)
	{
		BenzeneLog("SnsDisConnect :: " + snsType);
		
		if(snsType == SNS_FACEBOOK)
		{
			if(FB.IsInitialized) 
			{
				FB.LogOut();
				
				string url = ((string)bnm.GetConfigData("gatewayurl")) + "/fbmapping/disconnect";
				
				RequestBenzene(url, null);
				
				if(callback != null && Instance != null)
				{
					Instance.WaitCallBack(0.5f, new BenzeneResult(true, BenzeneResult.SUCCESS, "Facebook DisConnect is Success"), null, callback);
				}
			}
			else
			{
				BenzeneLog("SNS_FACEBOOK Not Init");
			}
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_COMMON_INVALID_SNS_TYPE, "Sns DisConnect this type is not Supported!!! "), null);
			}
		}
	}
	
	// SNS FEED 보내기
	public void SnsFeed(int snsType, Dictionary<string, string> param, IBenzeneCallback callback)
	{
		BenzeneLog("SnsFeed : " + snsType + ", param : " + param);
		
		if(snsType == SNS_FACEBOOK)
		{
			if(FB.IsInitialized) 
			{
				FB.FeedShare(
					 string.Empty,
					 new Uri(param["link"]),
					 param["linkName"],
					 param["linkCaption"],
					 param["linkDescription"],
					 new Uri(param["picture"]),
					 string.Empty,
					 FacebookLogCallback
				);
				
				if(callback != null)
				{
					facebookCallback = callback;
				}
			}
			else
			{
				BenzeneLog("SNS_FACEBOOK Not Init");
			}
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_COMMON_INVALID_SNS_TYPE, "Sns Feed this type is not Supported!!! "), null);
			}
		}
	}
	
	// SNS Invite 보내기
	public void SnsInvite(int snsType, string title, string message, IBenzeneCallback callback)
	{
		BenzeneLog("SnsInvite :: " + snsType);
		
		if(snsType == SNS_FACEBOOK)
		{
			if(FB.IsInitialized) 
			{
				string parmessage = message;
				List<object> filters = new List<object>{"app_non_users"};
				
				FB.AppRequest(
					parmessage,
					null,
					filters,
					null,
					null,
					null,
					title,
					result =>
				{
					BenzeneLog("Facebook response :: " + result.RawResult);
					
					JsonData jd = JsonMapper.ToObject(result.RawResult);
					
					if(BenzeneUtils.JsonDataContainsKey(jd, "error"))
					{
						if(facebookCallback != null)
						{
							facebookCallback.OnCallback(new BenzeneResult (false, BenzeneResult.FAIL, "Facebook fail"), result.RawResult);
						}
					}
					else if(BenzeneUtils.JsonDataContainsKey(jd, "cancelled"))
					{
						if(facebookCallback != null)
						{
							facebookCallback.OnCallback(new BenzeneResult (false, BenzeneResult.USER_CANCELLED, "Facebook cancelled"), result.RawResult);
						}
					}
					else
					{
						if(facebookCallback != null)
						{
							facebookCallback.OnCallback(new BenzeneResult (true, BenzeneResult.SUCCESS, "Facebook success"), result.RawResult);
						}
					}
				}
				);
				
				if(callback != null)
				{
					facebookCallback = callback;
				}
			}
			else
			{
				BenzeneLog("SNS_FACEBOOK Not Init");
			}
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_COMMON_INVALID_SNS_TYPE, "Sns invite this type is not Supported!!! "), null);
			}
		}
	}

	// SNS 이벤트 체크
	public void CheckSnsEvent(Dictionary<string, object> param, IBenzeneCallback callback=null)
	{		
		if (instance != null)
		{			
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/checksnsevent";
			
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			
			foreach(KeyValuePair<string, object> pair in param) 
			{
				jw.WritePropertyName(pair.Key);
				
				if(pair.Value.GetType().Equals(typeof(System.Int32)))
				{
					jw.Write(Convert.ToInt32(pair.Value));
				}
				else
				{
					jw.Write(pair.Value.ToString());
				}
				
				BenzeneLog("CheckSnsEvent key : " + pair.Key + ", value : " + pair.Value.ToString());
			}
			jw.WriteObjectEnd();
			
			// data
			StringBuilder builder2 = new StringBuilder();
			JsonWriter jw2 = new JsonWriter(builder2);
			jw2.WriteObjectStart();
			jw2.WritePropertyName("property");
			jw2.Write(builder.ToString());
			jw2.WriteObjectEnd();
			
			RequestBenzene(url, callback, builder2.ToString());
		}
	}
	
	// SNS 이벤트 체크
	public void CheckSnsEvent(string snsName)
	{
		BenzeneLog("CheckSnsEvent : " + snsName);
		
		if (instance != null)
		{			
			string url = ((string)bnm.GetConfigData("gatewayurl")) + "/event/checksnsevent";
			
			StringBuilder builder = new StringBuilder();
			JsonWriter jw = new JsonWriter(builder);
			jw.WriteObjectStart();
			
			jw.WritePropertyName("snsname");
			jw.Write(snsName);
			
			jw.WriteObjectEnd();
			
			// data
			StringBuilder builder2 = new StringBuilder();
			JsonWriter jw2 = new JsonWriter(builder2);
			jw2.WriteObjectStart();
			jw2.WritePropertyName("property");
			jw2.Write(builder.ToString());
			jw2.WriteObjectEnd();
			
			RequestBenzene(url, null, builder2.ToString());
		}
	}
	
	// Facebook 로그 기록
	public void FacebookLog(String logEvent, float valueToSum = 1, Dictionary<string, object> parameters = null)
	{
		if(FB.IsInitialized) 
		{
			BenzeneLog("FacebookLog logEvent :: " + logEvent + ", valueToSum :: " + valueToSum + ", :: parameters :: " + parameters);
			
			FB.LogAppEvent(logEvent, valueToSum, parameters);
		}
		else
		{
			BenzeneLog("SNS_FACEBOOK Not Init");
		}
	}
	
	// Facebook 구매 기록
	public void FacebookLogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters = null)
	{		
		if(FB.IsInitialized) 
		{
			BenzeneLog("FacebookLogPurchase logPurchase :: " + logPurchase + ", currency :: " + currency + ", :: parameters :: " + parameters);
			
			FB.LogPurchase(logPurchase, currency, parameters);
		}
		else
		{
			BenzeneLog("SNS_FACEBOOK Not Init");
		}
	}
	
	//  Facebook 기록 - installed
	public void FacebookActiveApp()
	{
		if(FB.IsInitialized) 
		{
			BenzeneLog("FACEBOOK ActivateApp!!!");
			FB.ActivateApp();
		}
		else
		{
			BenzeneLog("SNS_FACEBOOK Not Init");
		}
	}

	// ---------- adjust 연동 서비스 ---------------
	// Adjust 이벤트 기록
	public void AdjustEvent(string eventToken)
	{
		BenzeneLog("AdjustEventLog eventToken : " + eventToken);
		
		AdjustEvent adjustEvent = new AdjustEvent(eventToken);
		Adjust.trackEvent(adjustEvent);
	}
	
	// Adjust 구매 이벤트 기록
	public void AdjustPurchaseEvent(string eventToken, string productId, string currency, double price)
	{
		BenzeneLog("AdjustPurchaseEvent eventToken : " + eventToken + ", productId : " + productId + " , currency : " + currency + ", price : " + price);
		
		AdjustEvent adjustEvent = new AdjustEvent(eventToken);
		adjustEvent.setRevenue(price, currency);
		Adjust.trackEvent(adjustEvent);
	}


	// ---------- 네이버 플러그 ---------------
	public void NaverPlugHome()
	{
		GLink.sharedInstance().executeHome();
	}
	
	public void NaverPlugEvent()
	{
		GLink.sharedInstance().executeEvent();
	}
	
	// gameUserId 게임 유저 고유 정보 입력
	public void NaverPlugSyncGameId(string gameId)
	{
		GLink.sharedInstance().syncGameUserId(gameId);
	}
	
	public void NaverPlugExcuteArticle(int articleId)
	{
		GLink.sharedInstance().executeArticle(articleId);
	}
	
	// ---------- Test 용 ---------------	
	// 로그인 - devicelogin 이지만 idp기능을 추가했음
	public void DebugLogin(string name, IBenzeneCallback callback)
	{
		BenzeneLog("DebugLogin :: " + name);
		
		if (instance != null)
		{
			// 현재 env 가 dev일 경우만...
			if(String.Compare(GetConfigData("env"), "dev") == 0)
			{
				BenzeneUnityPluginController.benzene_debugLogin(bnm.GetHandleNum(callback), name);
			}
			else
			{
				string errorMessage = "DebugLogin API is only Dev!!!! ";
				
				BenzeneLog(errorMessage);
				if(callback != null)
				{
					callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_UNITY_NOT_SUPPORT, errorMessage), null);
				}
			}
		} 
		else if(callback != null)
		{
			callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
		}
	}

	// ---------- 유틸 ---------------

    // Android Log 출력
	public static void BenzeneLog(string message)
	{
		BenzeneUnityPluginController.benzene_log(message);
	}

	// 인터넷 연결 상태 체크
	public static bool IsInternetConnection()
	{
		bool result = false;
		
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork 
		   || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			result = true;
		}
		
		return result;
	}

	public void ShowWebPage(string url, string lang=null, Dictionary<string, string> parameters=null, bool isShowTitle=true)
	{
		if (instance != null)
		{
			BenzeneLog("showWebPage :: " + url + " :: " + parameters);
			
			string[] keys 	= null;
			string[] values = null; 
			int i = 0;
			
			// 기본 파라미터 갯수
			int defaultCount = 6;
			
			// 언어 파라미터 입력 시..
			if(lang == null)
			{
				defaultCount = defaultCount - 1;
			}
			
			if(parameters != null)
			{
				keys	= new string[parameters.Count + defaultCount];
				values	= new string[parameters.Count + defaultCount];
				
				foreach(KeyValuePair<string, string> pair in parameters) 
				{
					keys[i]		= pair.Key;
					values[i]	= pair.Value;
					
					i++;
				}
			}
			else
			{
				keys	= new string[defaultCount];
				values	= new string[defaultCount];
			}

			keys[i]		= "token";
			values[i]	= instance.GameToken;
			i++;
			keys[i]		= "env";
			values[i]	= instance.GetConfigData("env");
			i++;
			keys[i]		= "gamever";
			values[i]	= gameVersion;
			i++;
			keys[i]		= "deviceinfo";
			values[i]	= SystemInfo.deviceModel;
			i++;
			keys[i]		= "osinfo";
			values[i]	= SystemInfo.operatingSystem;
			i++;
			
			// 언어 java로 전달
			if(lang != null)
			{
				keys[i]		= "lang";
				values[i]	= lang;
				i++;
			}
			
			int showTitle = 1;
			if(!isShowTitle)
			{
				showTitle	= 0;
			}
			
			BenzeneUnityPluginController.benzene_showWebPage(url, keys, values, showTitle);
		} 
		else
		{
			BenzeneLog("Benzene  is  null");
		}
	}

	public static byte[] Hex2Byte(string hex)
	{
		BenzeneLog("Hex2Byte :: " + hex);
		
		byte[] bytes = new byte[hex.Length/2];
		for(int i = 0; i < bytes.Length; i++) 
		{
			try 
			{
				bytes[i] = Convert.ToByte(hex.Substring(i*2, 2), 16);
			} 
			catch 
			{
				throw new ArgumentException("hex is not a valid hex number!", "hex");
			}
		}
		
		return bytes;
	}
	
	public static string Byte2Hex(byte[] bytes)
	{
		string result = String.Empty;
		if(bytes != null)
		{
			for(int i = 0; i < bytes.Length; i++) 
			{
				result += bytes[i].ToString("x2");
			}
		}
		
		BenzeneLog("Byte2Hex :: " + result);
		return result;
	}
	
	//popup callback delay를 주기 위한 함수
	public void WaitCallBack(float waitTime, BenzeneResult result, string data, IBenzeneCallback callback)	
	{
		if (instance != null)
		{
			StartCoroutine(bnm.WaitCallback(waitTime, callback, result, data));
		}
		else
		{
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult (false, BenzeneResult.ERROR_BENZENE_INSTANCE_NULL, "Benzene Is null"), null);
			}
		}
	}
	
	public void ConsoleLog(string message, string stackTrace, LogType type)
	{
		bnm.ConsoleLog(message, stackTrace, type);
	}
	
	// ------------ 내부적으로 사용하는 함수들 -------
	// ------------ Facebook ---------- 
	private void FacebookInitCallback ()
	{
		if (FB.IsInitialized) 
		{
			// Signal an app activation App Event
			FB.ActivateApp();
		}
	}
	
	private void FacebookOnHideUnity (bool isGameShown)
	{
		if (!isGameShown) 
		{
			Time.timeScale = 0;
		} 
		else 
		{
			Time.timeScale = 1;
		}
	}

	// Facebook 인증시 처리
	private void FacebookAuthCallback (ILoginResult result) 
	{
		BenzeneLog("FacebookAuthCallback");
		
		if (result.Cancelled) 
		{
			BenzeneLog("User cancelled FaceBook login :: " + result.RawResult);
			if(facebookCallback != null)
			{
				facebookCallback.OnCallback(new BenzeneResult (false, BenzeneResult.USER_CANCELLED, "Facebook User cancelled login"), null);
			}
		}
		else if(FB.IsLoggedIn)
		{
			AccessToken  accessToken = AccessToken.CurrentAccessToken;
			
			BenzeneLog(result.ResultDictionary + "::" + accessToken.UserId);
			
			BenzeneLog("Facebook AccessToken received");
			
			if(Instance != null && Instance.GameToken != null)
			{
				BenzeneLog("FacebookMapping");
				
				string url = ((string)bnm.GetConfigData("gatewayurl")) + "/fbmapping/connect";
				
				StringBuilder builder = new StringBuilder();
				JsonWriter jw = new JsonWriter(builder);
				jw.WriteObjectStart();
				jw.WritePropertyName("accesstoken");
				jw.Write(accessToken.TokenString);
				jw.WriteObjectEnd();
				
				RequestBenzene(url, facebookCallback, builder.ToString());
			}
			else
			{
				if(facebookCallback != null)
				{
					facebookCallback.OnCallback(new BenzeneResult (true, BenzeneResult.SUCCESS, "Facebook login success"), result.RawResult);
				}
			}
		}
		else
		{
			BenzeneLog("FacebookAuthCallback fail :: " + result.RawResult);
			if(facebookCallback != null)
			{
				facebookCallback.OnCallback(new BenzeneResult (false, BenzeneResult.FAIL, "FacebookAuthCallback fail"), result.RawResult);
			}
		}
	}

	public void FacebookLogCallback(IResult response)
	{
		BenzeneLog("Facebook response :: " + response.ResultDictionary);

		if(response.Error != null)
		{
			if(facebookCallback != null)
			{
				facebookCallback.OnCallback(new BenzeneResult (false, BenzeneResult.FAIL, "Facebook fail"), response.Error);
			}
		}
		else if(response.Cancelled)
		{
			if(facebookCallback != null)
			{
				facebookCallback.OnCallback(new BenzeneResult (false, BenzeneResult.USER_CANCELLED, "Facebook cancelled"), response.RawResult);
			}
		}
		else
		{
			if(facebookCallback != null)
			{
				facebookCallback.OnCallback(new BenzeneResult (true, BenzeneResult.SUCCESS, "Facebook success"), response.RawResult);
			}
		}
	}
		
	// 형태가 비슷한 Req의 경우 아래 함수 사용해서 줄인다.
	private void RequestBenzene(string url, IBenzeneCallback callback, string data=null)
	{
		BenzeneLog("requestBenzene url :: " + url);
		
		if(GameToken!=null)
		{
			// data 암호화
			string encryptedData 	= null;
			string hmac				= null;
			WWWForm req 			= new WWWForm();
			
			req.AddField("gameid", gameId);
			req.AddField("gametoken", GameToken);
			if(data != null)
			{
				encryptedData	 	= BenzeneUtils.AESEncrypt128(bnm.SecretKey, data);
				req.AddField("data", encryptedData);
				
				// the state to be encrypted
				hmac  				= BenzeneUtils.HmacMd5(HMAC_KEY, gameId + GameToken + encryptedData);
			}
			else
			{
				// the state to be encrypted
				hmac  				= BenzeneUtils.HmacMd5(HMAC_KEY, gameId + GameToken);
			}
			req.AddField("hmac", hmac);
			
			// request start			
			WWW www 				= new WWW (url, req);
			
			instance.StartCoroutine(bnm.WaitForRequest (www, callback, false));
		}
		else
		{
			string errorMessage = "Not login, Please Login...";
			
			if(callback != null)
			{
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_AUTH_EMPTY_GAMETOKEN, errorMessage), null);
			}
			else
			{
				BenzeneLog(errorMessage);
			}
		}
	}
	
	// BENZENE 로그인 - valrarix 로그인도 이 함수 사용
	private void BenzeneLogin(int authType, string name, IBenzeneCallback callback, bool isDefaultDialog=false)
	{
		string url = ((string)bnm.GetConfigData("gatewayurl")) + "/gametoken/create3";
		
		if(name == null)
		{
			name = BenzeneUtils.GetMacAddress();
		}
		
		loginMappingId	= authType + "." + name;
		currentAuthType = authType;
		
		// Publickey Make
		RSACryptoServiceProvider rsaProvider 	= new RSACryptoServiceProvider();
		RSAParameters param	 	= RSA.Create().ExportParameters(true);
		rsaProvider.ImportParameters(param);
		
		bnm.RsaPrivateKey	= rsaProvider.ToXmlString (true);

		RSAParameters publicKeyInfo;
		publicKeyInfo 			= new RSAParameters();
		publicKeyInfo.Modulus 	= param.Modulus;
		publicKeyInfo.Exponent 	= param.Exponent;
		rsaProvider.ImportParameters (publicKeyInfo);
		BenzeneLog("publicKeyText :: " + rsaProvider.ToXmlString (false));
		
		string publicKeyPEM		= BenzeneUtils.ExportPublicKeyToPEMFormat(rsaProvider);
		
		StringBuilder builder = new StringBuilder();
		JsonWriter jw = new JsonWriter(builder);
		jw.WriteObjectStart();
		
		jw.WritePropertyName("authtype");
		jw.Write(authType);
		jw.WritePropertyName("authtoken");
		jw.Write(name);
		jw.WritePropertyName("publickey");
		jw.Write(publicKeyPEM);
		
		// 추가
		jw.WritePropertyName("gameversion");
		jw.Write(gameVersion);
		jw.WritePropertyName("udid");
		jw.Write(BenzeneUtils.GetMacAddress());

		jw.WriteObjectEnd();
		
		// request start
		string encryptedData 	= BenzeneUtils.AESEncrypt128("AES_KEY_16_CHARS", builder.ToString());
		WWWForm req 			= new WWWForm();
		req.AddField("gameid", gameId);
		req.AddField("data", encryptedData);
		WWW www 				= new WWW (url, req);
		
		instance.StartCoroutine(bnm.WaitForRequest (www, callback, isDefaultDialog));
	}
	
}
