using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using LitJson;

using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using com.adjust.sdk;

#if UNITY_IPHONE
#endif

public class BenzeneNetworkManager : MonoBehaviour {
	#if !UNITY_EDITOR && UNITY_ANDROID
	void Awake() { DontDestroyOnLoad(gameObject.transform); }
	#endif

	/* H T T P */
	//AES process
	private string aesPublicKey;
	private string rsaPrivateKey;
	private string secretKey;
	private string gatewayUrl;

	private BenzeneDebugConsole debugConsole;
	private Dictionary<string, string> configData;

	public IEnumerator ConfigWaitForRequest(WWW www, Benzene.IBenzeneCallback callback){
		float timeOut = Time.realtimeSinceStartup + 20.0f;
		bool failed = false;

		while (!www.isDone) {
			if(Time.realtimeSinceStartup > timeOut) {
				failed = true;
				break;
			}
			yield return null;
		}

		if(failed){
			if(callback != null) {
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_HTTP_REQUEST_TIMEOUT, www.url + " request Time out!!!"), null);        
			}
			www.Dispose();
		}else {
			Benzene.BenzeneLog("WWW url: "+www.url);
			/////////////////////////////////////////
			// set connection
			/////////////////////////////////////////
            this.gatewayUrl = "http://gateway.example:2999";
			if(www.error == null) {
				/////////////////////////////////////////
				// Response OK
				/////////////////////////////////////////
				Benzene.BenzeneLog("WWW Ok: " + www.text);
				JsonData json = null;
				if (www.text != null) {
					json = LitJson.JsonMapper.ToObject (www.text);
                    if (BenzeneUtils.JsonDataContainsKey(json, "gatewayurl")) {
                        this.gatewayUrl = json["gatewayurl"].ToString();
                    }
				}
			}
            this.LoadConfigData(callback);
		}
	}

	public IEnumerator WaitForRequest(WWW www, Benzene.IBenzeneCallback callback, bool isDefaultDialog = false){
		float timeOut = Time.realtimeSinceStartup + 20.0f;
		bool failed = false;

		while(!www.isDone){
			if(Time.realtimeSinceStartup > timeOut) {
				failed = true;
				break;
			}
			yield return null;
		}
		if(failed){
			if(callback != null) {
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_HTTP_REQUEST_TIMEOUT, www.url + " request Time out!!!"), null);        
			}
			www.Dispose();
		}
		else {

			int resultCode = -1;
			string resultData = null;

			Benzene.BenzeneLog("WWW url: "+www.url);

			if(www.error == null){
				/////////////////////////////////////////
				// Response OK
				/////////////////////////////////////////
				Benzene.BenzeneLog("WWW Ok: " + www.text);

				JsonData json = null;
				if (www.text != null) {
					json = LitJson.JsonMapper.ToObject (www.text);
					resultCode = Convert.ToInt32(json ["code"].ToString ());
				}

				if (resultCode == BenzeneResult.SUCCESS) {
					////////////////////////////
					//get GameToken, SecretKey
					////////////////////////////
					if(www.url.EndsWith("/gametoken/create3")){
						if (BenzeneUtils.JsonDataContainsKey (json, "data")) {
							Benzene.BenzeneLog ("data : " + json ["data"].ToString ());
							try{
								resultData = BenzeneUtils.AESDecrypt128("AES_KEY_16_BYTES", json["data"].ToString ());
							}catch{
								resultData = json["data"].ToJson();
							}
							Benzene.BenzeneLog ("resultData : " + resultData);
							JsonData jsonData = LitJson.JsonMapper.ToObject (resultData);
							if (BenzeneUtils.JsonDataContainsKey (jsonData, "gametoken")) {
								Benzene.Instance.GameToken = jsonData ["gametoken"].ToString ();
								Benzene.BenzeneLog ("gameToken received");
							}
							if (BenzeneUtils.JsonDataContainsKey (jsonData, "secretkey")) {
								secretKey = BenzeneUtils.RSADecrypt(jsonData["secretkey"].ToString (), this.RsaPrivateKey);
								Benzene.BenzeneLog ("secretKey received");
							}

							if(callback != null) {
								callback.OnCallback(new BenzeneResult(true, BenzeneResult.SUCCESS, "SUCESS"), resultData);        
							}
						}
												
					}
					////////////////////////////
					//Get config data
					////////////////////////////
					else if(www.url.EndsWith("/config/get")){
						if (BenzeneUtils.JsonDataContainsKey (json, "data")) {
							Benzene.BenzeneLog ("data : " + json ["data"].ToString ());
							try{
								resultData = BenzeneUtils.AESDecrypt128(aesPublicKey, json["data"].ToString ());
							}catch{
								resultData = json["data"].ToJson();
							}
							Benzene.BenzeneLog ("resultData : " + resultData);
							this.CreateInstance(resultData, callback);
						}
					}
					//////////////////
					//default request
					//////////////////
					else{
						if (BenzeneUtils.JsonDataContainsKey (json, "data")) {
							Benzene.BenzeneLog ("data : " + json ["data"].ToString ());
							try{
								resultData = BenzeneUtils.AESDecrypt128(SecretKey, json["data"].ToString ());
							}catch{
								resultData = json["data"].ToJson();
							}
							Benzene.BenzeneLog ("resultData : " + resultData);
						}
						if(callback != null) {
							callback.OnCallback(new BenzeneResult(true, BenzeneResult.SUCCESS, "SUCESS"), resultData); 	
						}
					}
				} else {
					if(www.url.EndsWith("/gametoken/create3")){
						if (BenzeneUtils.JsonDataContainsKey (json, "data")) {
							Benzene.BenzeneLog ("data : " + json ["data"].ToString ());
							try{
								resultData = BenzeneUtils.AESDecrypt128("AES_KEY_16_BYTES", json["data"].ToString ());
							}catch{
								resultData = json["data"].ToJson();
							}
						}
					}
					if (callback != null) {
						callback.OnCallback (new BenzeneResult (false, resultCode, "Fail"), resultData);
					}
					//for client Error Log
					if (Benzene.Instance != null) {
						if (resultCode != BenzeneResult.SUCCESS) {
							string sendbzlog = (string)Benzene.Instance.GetConfigData("sendbzlog");
							if (sendbzlog != null && string.Compare ("true", sendbzlog) == 0) {
								Dictionary<string, string> param = new Dictionary<string, string> ();
								param.Add("platformtype", "1");
								param.Add("code", resultCode.ToString());
								if (www.text != null) {
									param.Add ("message", www.url);
								}
								if (www.text != null) {
									param.Add("data", www.text);
								}
								Benzene.Instance.SendLog ("bz_clienterror", param, null);
							}
						}
					}
				}
			}else {
                if(callback != null) {
                    callback.OnCallback(new BenzeneResult(false, BenzeneResult.FAIL, www.error), resultData);
                }
    		}
		}   
	}

#region private Method

	private int step;
	public int Step{
		get{ return step; }
		set{ step = value;
			BenzeneUnityPluginController.benzene_setStep(step);
		}
	}

	public void LoadConfigData(Benzene.IBenzeneCallback callback) {
		configData = new Dictionary<string, string>();
		string url = gatewayUrl + "/config/get";
		string serviceName = null;
#if UNITY_EDITOR 
		serviceName = "windows";
#elif UNITY_ANDROID
		serviceName = "aos";
#elif UNITY_IPHONE
		serviceName = "ios";
#endif
		aesPublicKey = BenzeneUtils.GenerateData(16);
		StringBuilder configJsonContents = new StringBuilder();
		JsonWriter configJsonWriter = new JsonWriter(configJsonContents);
		configJsonWriter.WriteObjectStart();
		configJsonWriter.WritePropertyName("servicename");
		configJsonWriter.Write(serviceName);
		configJsonWriter.WritePropertyName("publickey");
		configJsonWriter.Write(aesPublicKey);
		configJsonWriter.WriteObjectEnd();
		Benzene.BenzeneLog("data :: "+configJsonContents.ToString());
		Benzene.BenzeneLog("gameid :: "+Benzene.Instance.GameId);
		WWWForm form = new WWWForm();
		form.AddField("gameid", Benzene.Instance.GameId);
		form.AddField("data", BenzeneUtils.AESEncrypt128("AES_KEY_16_BYTES", configJsonContents.ToString()));
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www, callback));
	}

	void CreateInstance(string data, Benzene.IBenzeneCallback callback) {

		bool isInitOk = false;
		configData.Add("gatewayurl", gatewayUrl);
		if(data == null){
			////////////////////////////////////////
			// Setting default value
			////////////////////////////////////////
			configData.Add("payment", "googleplay");
			configData.Add("push", "gcm");
			configData.Add("log", "release");
			configData.Add("heartbeat", "120");
		}else{
			JsonData configObj = LitJson.JsonMapper.ToObject(data);
			if(BenzeneUtils.JsonDataContainsKey(configObj, "env")){
				configData.Add("env", configObj["env"].ToString());
			
				string config_string = configObj["env"].ToString();
				//debug mode
				if(string.Compare(config_string, string.Empty) != 0 && string.Compare(config_string, "release") != 0 && string.Compare(config_string, "beta") != 0){
                    debugConsole = new GameObject("BenzeneDebugConsole").AddComponent<BenzeneDebugConsole>();
				}
			}
			if(BenzeneUtils.JsonDataContainsKey(configObj, "config")){
				//////////////////
				// set config
				//////////////////
				foreach (string key in configObj["config"].Keys) {
					configData.Add(key, configObj["config"][key].ToString());
				}
			}
		}
		if (!configData.ContainsKey ("notice")) {
#if UNITY_EDITOR
			configData.Add ("notice", "https://notice.example/notice/win32prod/notice.txt");
#elif UNITY_ANDROID
            configData.Add ("notice", "https://notice.example/notice/release/notice.txt");
#elif UNITY_IPHONE
            configData.Add ("notice", "https://notice.example/notice/ios/notice.txt");
#else
            configData.Add("notice", "https://notice.example/notice/release/notice.txt");
#endif
		}
		configData.Add("benzeneVersion", Benzene.BENZENE_UNITY_VERSION);

		//adjust config
		if (configData.ContainsKey ("adjustapptoken")) {
			string appToken = (string)configData ["adjustapptoken"];
			AdjustEnvironment environment = AdjustEnvironment.Sandbox;
			if (configData.ContainsKey ("adjustsandbox")) {
				if (configData ["adjustsandbox"].CompareTo ("true") == 0) {
					environment = AdjustEnvironment.Sandbox;
				} else {
					environment = AdjustEnvironment.Production;
				}
			}
			AdjustConfig adjustConfig = new AdjustConfig (appToken.Trim (), environment);
			if (configData.ContainsKey ("log") && configData ["log"].CompareTo ("release") != 0) {
				adjustConfig.setLogLevel (AdjustLogLevel.Verbose);
				adjustConfig.setLogDelegate(delegate(string msg) {
				});
			}
			adjustConfig.setSendInBackground(true);
			adjustConfig.setLaunchDeferredDeeplink(false);
			Adjust.start(adjustConfig);
		}

        if (configData.ContainsKey("naverplugthemecolor") && configData.ContainsKey("naverplugthemebackgroundcolor"))
        {
            GLink.sharedInstance().setThemeColor(configData["naverplugthemecolor"], configData["naverplugthemebackgroundcolor"]);
        }
        else if (configData.ContainsKey("naverplugthemecolor"))
        {
            GLink.sharedInstance().setThemeColor(configData["naverplugthemecolor"]);
        }

        GLink.sharedInstance().setShowWidgetWhenUnloadSDK(false);
        GLink.sharedInstance().setChannelCode(Benzene.Instance.Language);

        string[] arrayKey = new string[configData.Count];
        string[] arrayData = new string[configData.Count];
        int i = 0;
		foreach (KeyValuePair<string, string> item in configData) {
            arrayKey[i] = item.Key;
            arrayData[i] = item.Value;
            i++;
		}
		BenzeneUnityPluginController.benzene_setConfigData(arrayKey, arrayData);
        
		isInitOk = BenzeneUnityPluginController.benzene_initialize(Benzene.Instance.GameId, Benzene.Instance.GameVersion);

		if(callback != null){
			if(isInitOk){
				callback.OnCallback(new BenzeneResult(true, BenzeneResult.SUCCESS, "SUCESS"), data);
			}else{
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_COMMON_INITIALIZE_FAIL, "Benzene Initialize Fail"), null);
			}
		}
	}

	/////////////////////////////
	// Config Data Manage
	/////////////////////////////
	public object GetConfigData(string key){
		try {
			return configData [key];
		} catch {
			Benzene.BenzeneLog (" configData key not found :: "+key);
			return null;
		}
	}

	public string RsaPrivateKey {
		get {
			return rsaPrivateKey;
		}
		set {
			rsaPrivateKey = value;
		}
	}

	public string SecretKey {
		get {
			return BenzeneUnityPluginController.benzene_getSecretKey ();
		}
	}

	public int GetHandleNum(Benzene.IBenzeneCallback callback){
		int num = BenzeneUnityPluginController.HandlerNum;
		if(callback != null){
			BenzeneUnityPluginController.handlerMap.Add (num, callback);
		}
		return num;
	}

	public IEnumerator WaitCallback(float sec, Benzene.IBenzeneCallback callback, BenzeneResult result, string data){
		yield return new WaitForSeconds (sec);
		callback.OnCallback (result, data);
	}

	public void ConsoleLog(string message, string stackTrace, LogType type){
		if(debugConsole != null){
			debugConsole.HandleLog(message, stackTrace, type);
		}
	}

	public void Release(){
		if (debugConsole != null) {
			Destroy (debugConsole.gameObject);
		}
	}
#endregion
}
