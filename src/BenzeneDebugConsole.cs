/*
 * An in-game debug overlay that subscribes to Unity's log stream, keeps messages beginning with
 * "[" and draws them with IMGUI in a draggable window. The window opens and closes with a key or a
 * three-finger touch. A toggle in its top bar swaps the console for an SDK test panel with four
 * tabs. Each tab's buttons call Benzene.Instance methods and pass a TestAPICallback. Callback
 * results reach the static testLogs list through LogPrint, and the test panel lists that list
 * newest first. Opening snapshots SDK values through setInfo, and closing restores pause state
 * through closeDebug.
 */
using UnityEngine;
using System.Collections;
using System;

using System.Collections.Generic;

using BenzeneCallback = Benzene.IBenzeneCallback;

/// <summary>
/// Survives scene loads. Every piece of state lives in this one instance, apart from testLogs,
/// which is static.
/// </summary>
public class BenzeneDebugConsole : MonoBehaviour
{
	
	/// <summary>
	/// Expressed in reference units, because OnGUI scales everything by ratioX and ratioY. On a
	/// 1080-pixel-wide portrait screen this offset becomes 20 × 2.25 = 45 pixels.
	/// </summary>
	private const int margin = 20;
		
	/// <summary>
	/// One captured log entry. Only message and type are read when drawing.
	/// </summary>
	struct Log {
		public string message;
		public string stackTrace;
		public LogType type;
	}
	
	/// <summary>
	/// Covers all five LogType values, so the indexer lookups in ConsoleWindow and TestWindow
	/// always find a color.
	/// </summary>
	private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color> {
		{ LogType.Assert, Color.blue },
		{ LogType.Error, Color.red },
		{ LogType.Exception, Color.cyan },
		{ LogType.Log, Color.white },
		{ LogType.Warning, Color.yellow },
	};
	
	/// <summary>
	/// While this is false, OnGUI returns immediately and nothing is drawn.
	/// </summary>
	bool show = false;
	/// <summary>
	/// Chooses which window OnGUI draws. It also drives Time.timeScale and pausePanel on every GUI
	/// pass.
	/// </summary>
	bool testApi = false;
	public UnityEngine.KeyCode toggleKey = UnityEngine.KeyCode.BackQuote;
	List<Log> logs = new List<Log>();

	/// <summary>
	/// The drag handle in window-local coordinates: the top 20 units, 10000 wide so that any window
	/// width is covered.
	/// </summary>
	Rect titleBarRect = new Rect (0, 0, 10000, 20);
	/// <summary>
	/// Starting value only; Awake replaces it according to screen orientation.
	/// </summary>
	Rect windowRect = new Rect (margin, margin, 440, 760);
	
	GUIContent clearLabel = new GUIContent ("Clear", "Clear the contents of the console.");	
	GUIContent setWhiteLabel = new GUIContent ("SetWhite", "White QA device settings.");
	GUIContent delWhiterLabel = new GUIContent ("DelWhite", "White QA device removed.");
	GUIContent testLabel = new GUIContent ("BenzeneAPI Test", "Benzene SDK API Test.");
	GUIContent collapseLabel = new GUIContent ("Collapse", "Hide repeated messages.");
	GUIContent closeLabel = new GUIContent ("Debug Close", "Hide Debug Window.");
	
	/// <summary>
	/// An empty GameObject made in Awake and kept across scenes. OnGUI activates it while the test
	/// panel is on.
	/// </summary>
	GameObject pausePanel;
	Vector2 scrollPosition;
	bool collapse = false;
	
	string logString = "";
	
	/// <summary>
	/// Mirrors the last value sent through SetPush. It starts false whatever the SDK's actual
	/// setting is.
	/// </summary>
	bool isPush = false;
	
	public enum TestAPITap
	{
		_Info = 0,
		_Core = 1,
		_Util = 2,
		_3rd = 3,
	}

	/// <summary>
	/// Static, so that TestAPICallback can append through the static LogPrint without holding a
	/// console reference. Nothing clears it.
	/// </summary>
	private static List<Log> testLogs = new List<Log>();
	Vector2 testScrollPosition;
	
	TestAPITap apiTap = TestAPITap._Info;
	
	//-- Info
	string benzeneSDKVersion = "";
	/// <summary>
	/// These Info fields are copied by setInfo only when the overlay opens, so they can go stale
	/// while it stays open.
	/// </summary>
	string gameId = "";
	string gameVersion = "";
	string language = "";
	string gameToken = "";
    string loginMappingId = "";
	string secretKey = "";
	int authType = 0;
	string authToken = "";
    bool isValrarixLogin = false;

	/// <summary>
	/// Shown in the log header beneath the tab buttons. Each tab button sets it.
	/// </summary>
	string infoName = "Info";
	
	//-- Core
	string productId = "testpo_11";
	/// <summary>
	/// A comma-separated list, passed to GetMailList and GetMailCount as typed.
	/// </summary>
	string mailType = "1,2,3,4";
	string noticeType = "1,2,3";
    string couponString = string.Empty;
	
	//-- 3rd
	string achievementString = "YOUR_ACHIEVEMENT_ID";	

    /// <summary>
    /// Maps reference units to pixels for GUI.matrix. Awake sets them.
    /// </summary>
    float ratioX = 1.0f;
    float ratioY = 1.0f;
	
	void Awake() 
	{
		// The console and its pause panel persist through scene changes, so the captured logs are
		// kept.
		DontDestroyOnLoad (transform.gameObject);

		pausePanel = new GameObject("PausePanel");
		DontDestroyOnLoad (pausePanel);

        // Portrait layout uses a 480×800 reference space. For example, a 1080×1920 screen gives
        // ratioX 2.25 and ratioY 2.4.
        windowRect = new Rect ( margin, margin, 440, 760);
        ratioX = Screen.width / 480.0f;
        ratioY = Screen.height / 800.0f;

        // Landscape swaps the reference space to 800×480 and the window to 760×440, so the window
        // still fits after scaling.
        if( Screen.width > Screen.height )
        {
            windowRect = new Rect ( margin, margin, 760, 440);
            ratioX = Screen.width / 800.0f;
            ratioY = Screen.height / 480.0f;
        }
	}	
	
	/// <summary>
	/// Either trigger flips show. Opening refreshes the cached Info values, and closing goes
	/// through closeDebug.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown(toggleKey)) {
			show = !show;
			if( show )
			{
				setInfo ();
			}
			else
			{
				closeDebug();
			}
		}
		
		int count = Input.touchCount;
		// Fires only on the frame where touches 0 and 1 are in Began and touch 2 is in Ended.
		// Other finger orders do nothing.
		if( count == 3 )
		{
			Touch touch = Input.GetTouch( 0 );
			if( touch.phase == TouchPhase.Began )
			{
				Touch touch2 = Input.GetTouch( 1 );
				if( touch2.phase == TouchPhase.Began )
				{
					Touch touch3 = Input.GetTouch( 2 );
					if( touch3.phase == TouchPhase.Ended )
					{
                        show = !show;
                        if( show )
                        {
                            setInfo ();
                        }
                        else
                        {
                            closeDebug();
                        }
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unity calls this several times per frame, once per GUI event, so every statement below runs
	/// repeatedly.
	/// </summary>
	void OnGUI () 
	{		
		if (!show) {
			return;
		}
		
        // From here on, all Rects and sizes are in reference units, and the matrix stretches them
        // to the screen. Aspect ratios that differ from the reference get non-uniform scaling.
        GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (ratioX, ratioY, 1.0f));

        GUILayout.BeginHorizontal();
        
        GUILayout.Space( 20 );
		// Posts this device's UDID as the "uid" field. The reply is only logged by WaitForRequest.
		if( GUILayout.Button (setWhiteLabel) )
		{
			Benzene.BenzeneLog("setWhiteLabel" );
			
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add( "uid", BenzeneUnityPluginController.benzene_getUdid() );
			
			RequestHttpPost("http://bento.welvetor.example/api/setwhite.php", param);						
		}
		
		if( GUILayout.Button (delWhiterLabel) )
		{
			Benzene.BenzeneLog("delWhiterLabel" );
			
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add( "uid", BenzeneUnityPluginController.benzene_getUdid() );
			
			RequestHttpPost("http://bento.welvetor.example/api/delwhite.php", param);			
		}
		
		// Time.timeScale is reasserted on every GUI pass from this flag. While the test panel is
		// on, the game stays paused.
		testApi = GUILayout.Toggle (testApi, testLabel, GUILayout.ExpandWidth (false));
		if( testApi )
		{
			Time.timeScale = 0;	
			pausePanel.SetActive( true );
		}
		else
		{
			Time.timeScale = 1;
			pausePanel.SetActive( false );
		}
		
		if( GUILayout.Button (closeLabel) )
		{
			closeDebug();
		}
		
		GUILayout.EndHorizontal ();

	    // The two windows use different IDs, so Unity keeps them separate. Both share windowRect,
	    // so a dragged position carries over when switching.
	    if( testApi )
		{
        	windowRect = GUILayout.Window (45678, windowRect, TestWindow, "Benzene SDK API Test");
		}
		else
		{
        	windowRect = GUILayout.Window (123456, windowRect, ConsoleWindow, "DeBug Console");
		}
	}
	
	/// <summary>
	/// Resets timeScale here directly: once show is false, OnGUI returns early and would no longer
	/// set it back to 1.
	/// </summary>
	void closeDebug()
	{
		Benzene.BenzeneLog("Debug Close" );
		show = false;
		testApi = false;
		Time.timeScale = 1;
	}
	
	void OnEnable () 
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps exactly one handler while
		// the component is enabled.
		Application.logMessageReceived += HandleLog;
		Benzene.BenzeneLog("Add HandleLog~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
	}
	
	void OnDisable () 
	{
		Application.logMessageReceived -= HandleLog;
		Benzene.BenzeneLog("Del HandleLog~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
	}


	/// <summary>
	/// Lists the captured logs in arrival order, each tinted by its LogType. A Clear button and a
	/// Collapse toggle sit below the list.
	/// </summary>
	void ConsoleWindow (int windowID) {
		scrollPosition = GUILayout.BeginScrollView (scrollPosition);
		for (int i = 0; i < logs.Count; i++) {
			var log = logs[i];
			
			// Optionally collapse duplicate messages
			if (collapse) {
				// Only the entry just before is compared, so A, A, B, A displays as A, B, A. The
				// first entry is compared with "", which never matches because HandleLog keeps
				// only "["-prefixed text.
				var previousMessage = i > 0 ? logs[i - 1].message : "";
				
				if (log.message == previousMessage) {
					continue;
				}
			}
			
			GUI.contentColor = logTypeColors[log.type];
			GUILayout.Label (log.message);
		}
		GUILayout.EndScrollView ();
		
		// Resets the tint so that the buttons below are not drawn in the last log's color.
		GUI.contentColor = Color.white;
		
		GUILayout.BeginHorizontal ();
		
		if (GUILayout.Button (clearLabel)) {
			logs.Clear ();
		}

		collapse = GUILayout.Toggle (collapse, collapseLabel, GUILayout.ExpandWidth (false));
		
		GUILayout.EndHorizontal ();
		
		GUI.DragWindow (titleBarRect);
	}
	
	/// <summary>
	/// Keeps only messages that start with "[". For example, the "[TestAPICallback] ..." lines are
	/// captured, but "TestAPICallback data : ..." is not. Entries stay until Clear is pressed.
	/// </summary>
	public void HandleLog(string message, string stackTrace, LogType type) 
	{
		if( message.StartsWith( "[" ) )
		{
			logs.Add (new Log() {
				message = message ,
				stackTrace = stackTrace,
				type = type,
			});
		}
	}
	
	/// <summary>
	/// Copies every parameter into a form POST and hands the request to a coroutine for completion.
	/// </summary>
	void RequestHttpPost( string url, Dictionary<string, string> param)
	{
		Benzene.BenzeneLog ("RequestHttpPost : " + url);
		
		WWWForm form = new WWWForm();	
		foreach( KeyValuePair<string, string> kvp in param )
		{
			Benzene.BenzeneLog ("key : " + kvp.Key  + ", valuse : " + kvp.Value);
			form.AddField( kvp.Key, kvp.Value );
		}
		
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));
	}
	
	/// <summary>
	/// Polls once per frame. It uses realtimeSinceStartup rather than scaled time, so the 20-second
	/// deadline still runs while the test panel holds Time.timeScale at 0.
	/// </summary>
	IEnumerator WaitForRequest(WWW www)
	{
		float timeOut = Time.realtimeSinceStartup + 20.0f;
		bool failed = false;
		while( !www.isDone )
		{
			if( Time.realtimeSinceStartup > timeOut )
			{
				failed = true;
				break;
			}
			
			yield return null;
		}
		
		// On timeout the request is disposed, and the URL is read before disposal for the message.
		if( failed )
		{
			Benzene.BenzeneLog("DEBUG CONSOLE " + www.url + " request Time out!!!");
			www.Dispose();
		}
		else
		{
			Benzene.BenzeneLog("WWW url: " +www.url);
			// A null error is treated as success, and the response body is logged.
			if (www.error == null)
				Benzene.BenzeneLog("WWW Ok: " + www.text);
			else
				Benzene.BenzeneLog("WWW Error: "+ www.error);
		}
	}
	
	// API TEST
	void TestWindow(int windowID)
	{
		// The tab buttons use fixed GUI Rects inside the window, not layout. Each one writes a
		// LogPrint entry and changes the tab shown below.
		if( GUI.Button(new Rect (5, 20, 50, 20), "Info") )
		{
			LogPrint ("Info click ");
			
			infoName = "Info";
			apiTap = TestAPITap._Info;
		}
		
		if( GUI.Button(new Rect (57, 20, 50, 20), "Core") )
		{
			LogPrint ("Core click ");

			infoName = "Core";			
			apiTap = TestAPITap._Core;
		}
		
		if( GUI.Button(new Rect (109, 20, 50, 20), "Util") )
		{
			LogPrint ("Util click ");
	
			infoName = "Util";
			apiTap = TestAPITap._Util;
		}
		
		if( GUI.Button(new Rect (161, 20, 50, 20), "3rd") )
		{
			LogPrint ("3rd click ");
	
			infoName = "3rd";
			apiTap = TestAPITap._3rd;
		}
		
		GUI.Label (new Rect( 5, 30, Screen.width, 20 ), "<color=yellow>----------------------------------------------------------------------</color>" );
		
        // Draws only the controls of the active tab. All positions are fixed, so new buttons need
        // hand-chosen Rects that don't overlap.
        switch( apiTap )
        {
        case TestAPITap._Info:
            GUI.Label (new Rect( 5, 40, Screen.width, 20 ), "Benzene SDK Version : <color=yellow>" + benzeneSDKVersion + "</color>" );
            GUI.Label (new Rect( 5, 60, 100, 20 ), "GameId : <color=yellow>" + gameId + "</color>" );
            GUI.Label (new Rect( 120, 60, 150, 20 ), "GameVersion : <color=yellow>" + gameVersion + "</color>" );
            GUI.Label (new Rect( 5, 80, 100, 20 ), "Language : <color=yellow>" + language + "</color>" );

            GUI.Label (new Rect( 235, 80, 100, 20 ), "AuthType : <color=yellow>" + authType + "</color>" );
            GUI.Label (new Rect( 5, 100, Screen.width, 20 ), "LoginMAappingId : <color=yellow>" + loginMappingId + "</color>" );
            GUI.Label (new Rect( 5, 120, Screen.width, 20 ), "isValrarixLogin : <color=yellow>" + isValrarixLogin + "</color>" );

            GUI.Label (new Rect( 5, 140, Screen.width, 20 ), "SecretKey : <color=yellow>" + secretKey + "</color>" );
            GUI.Label (new Rect( 5, 160, Screen.width, 20 ), "AuthToken : <color=yellow>" + authToken + "</color>" );
            GUI.Label (new Rect( 5, 180, Screen.width, 20 ), "GameToken : <color=yellow>" + gameToken + "</color>" );
            break;
        case TestAPITap._Core:
			if( GUI.Button(new Rect (5, 43, 85, 20), "DeviceLogin") )
			{
				LogPrint ("DeviceLogin click ");
				Benzene.Instance.DeviceLogin( new TestAPICallback(), true );
			}		
		
			if( GUI.Button(new Rect (92, 43, 75, 20), "Authcheck") )
			{
				LogPrint ("Authcheck click ");
				Benzene.Instance.AuthCheck( new TestAPICallback() );
			}									

			if( GUI.Button(new Rect (169, 43, 60, 20), "ValrarixLogin") )
			{
				LogPrint ("ValrarixLogin click ");
				Benzene.Instance.ValrarixLogin( 3, new TestAPICallback() );								
			}
			
			if( GUI.Button(new Rect (231, 43, 50, 20), "Logout") )
			{
				LogPrint ("Logout click ");
				Benzene.Instance.Logout( new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (82, 66, 112, 20), "RequestGenCode") )
			{
				LogPrint ("RequestGenCode click ");
				Benzene.Instance.RequestGenCode( new TestAPICallback() );
			}
			
			// GUI.Toggle returns the state after any click, so a value differing from isPush means
			// a click happened. The log line shows the old value. For example, with isPush false,
			// a click logs "SetPush click :False" and then sends true.
			if( GUI.Toggle( new Rect( 197, 66, 70, 20), isPush, "SetPush" ) != isPush )
			{
				LogPrint ("SetPush click :" + isPush);
				isPush = !isPush;
				Benzene.Instance.SetPush( "1", isPush, new TestAPICallback() );
				
			}

			// TextField returns the edited text on each pass. Assigning it back is what keeps the
			// user's typing.
			productId = GUI.TextField( new Rect( 5, 89, 70, 20), productId );
			if( GUI.Button(new Rect (80, 89, 70, 20), "Purchase") )
			{
				LogPrint ("Purchase click " + productId );
				Benzene.Instance.Purchase( productId, new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (155, 89, 80, 20), "Repayment") )
			{
				LogPrint ("Repayment click ");
				Benzene.Instance.RePayment( new TestAPICallback() );
			}
			
			mailType = GUI.TextField( new Rect( 5, 112, 60, 20), mailType );
			if( GUI.Button(new Rect (68, 112, 69, 20), "Getmailist") )
			{
				LogPrint ("Getmailist click :" + mailType );
				Benzene.Instance.GetMailList( new TestAPICallback(), mailType, 0, 30 );
			}
			
			if( GUI.Button(new Rect (140, 112, 88, 20), "GetMailCount") )
			{
				LogPrint ("GetMailCount click :" + mailType );
				Benzene.Instance.GetMailCount( mailType, new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (230, 112, 65, 20), "GetEvent") )
			{
				LogPrint ("GetEvent click ");
				Benzene.Instance.GetEvent( (BenzeneCallback)new TestAPICallback(), 0 );
			}
			
            if( GUI.Button(new Rect (5, 135, 120, 20), "CheckAttendEvent") )
			{
				LogPrint ("CheckAttendEvent click ");
				Benzene.Instance.CheckAttendEvent( new TestAPICallback() );
			}	
		
			if( GUI.Button(new Rect (132, 135, 135, 20), "GetClientGroupEvent") )
			{
				LogPrint ("GetClientGroupEvent click ");
				Benzene.Instance.GetClientGroupEvent( new TestAPICallback(), 0, 0, 0 );
			}	
			
            if( GUI.Button(new Rect (270, 135, 120, 20), "ReceiveEventItem") )
			{
				LogPrint ("ReceiveEventItem click ");
				Benzene.Instance.ReceiveEventItem( 1, new TestAPICallback() );
			}
			
			noticeType = GUI.TextField( new Rect( 5, 158, 60, 20), noticeType );
			if( GUI.Button(new Rect (68, 158, 90, 20), "GetNoticeList") )
			{
				LogPrint ("GetNoticeList click ");
				Benzene.Instance.GetNoticeList( noticeType, new TestAPICallback() );
			}	
			
            if( GUI.Button(new Rect (161, 158, 125, 20), "SetLocalPushEvent") )
			{
				LogPrint ("SetLocalPushEvent click ");
				Benzene.Instance.SetLocalPushEvent();
			}
			
            if( GUI.Button(new Rect (289, 158, 120, 20), "CheckLoginEvent") )
			{
				LogPrint ("CheckLoginEvent click ");
				Benzene.Instance.CheckLoginEvent( new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (5, 181, 130, 20), "SetLocalNotification") )
			{
				LogPrint ("SetLocalNotification click ");
				// The fire time is one minute from now in local time, formatted as "yyyy-MM-dd
				// HH:mm:ss".
				Benzene.Instance.SetLocalNotification( 1, 1000, "Test Local Notification", "Over one minutes after the start of the game!",  DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss") );
			}
							
			if( GUI.Button(new Rect (138, 181, 145, 20), "CancelLocalNotification") )
			{
				LogPrint ("CancelLocalNotification click ");
				Benzene.Instance.CancelLocalNotification( 1 );
			}

            break;
        case TestAPITap._Util:
			if( GUI.Button(new Rect (120, 43, 90, 20), "DebugLogin") )
			{
				LogPrint ("DebugLogin click Tester");
				Benzene.Instance.DebugLogin( "Tester", new TestAPICallback() );
			}		

			if( GUI.Button(new Rect (5, 66, 100, 20), "ShowWebPage") )
			{
				LogPrint ("ShowWebPage click http://www.welvetor.example");
				
				Benzene.Instance.ShowWebPage( "http://www.welvetor.example", Benzene.Instance.Language, null, true);
			}		
			
			if( GUI.Button(new Rect (110, 66, 90, 20), "GetItemsInfo") )
			{
				LogPrint ("GetItemsInfo click ");	
                // A fixed set of product IDs is sent in a non-generic ArrayList.
                ArrayList productIds = new ArrayList();
                
                productIds.Add( "testpo_11" );
                productIds.Add( "testpo_22" );
                productIds.Add( "testpo_33" );
                productIds.Add( "testpo_44" );
                productIds.Add( "testpo_55" );
                productIds.Add( "testpo_99" );

			    Benzene.Instance.GetItemsInfo( productIds, new TestAPICallback() );
			}	
			
			if( GUI.Button(new Rect (5, 89, 100, 20), "ConnectSocket") )
			{
				LogPrint ("ConnectSocket click ");	
				Benzene.Instance.ConnectSocket(new TestAPICallback());
			}	
			
			if( GUI.Button(new Rect (110, 89, 125, 20), "IsSocketConnected") )
			{
				LogPrint ("IsSocketConnected click :" + Benzene.Instance.IsSocketConnected());	
			}
			
			if( GUI.Button(new Rect (240, 89, 130, 20), "DisConnectSocket") )
			{
				LogPrint ("DisConnectSocket click ");					
				Benzene.Instance.DisConnectSocket();					
			}
			
			if( GUI.Button(new Rect (5, 112, 60, 20), "SetStep") )
			{
				LogPrint ("SetStep click 100");				
                
				Benzene.Instance.SetStep( 100 );				
			}
			
			if( GUI.Button(new Rect (68, 112, 70, 20), "SendLog") )
			{
				LogPrint ("SendLog click ");				
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                sendParam.Add( "step", "100" );
				Benzene.Instance.SendLog( "BenzeneTestLog", sendParam, new TestAPICallback() );				
			}
			
			if( GUI.Button(new Rect (143, 112, 140, 20), "SetHeartBeatCallback") )
			{
				LogPrint ("SetHeartBeatCallback click ");				
				Benzene.Instance.SetHeartBeatCallback( 1000, new TestAPICallback() );
			}
			
			couponString = GUI.TextField( new Rect( 5, 135, 100, 20), couponString );
			if( GUI.Button(new Rect (115, 135, 100, 20), "CouponUse") )
			{
				LogPrint ("CouponUse click :" + couponString );				
				Benzene.Instance.CouponUse( couponString, new TestAPICallback() );
			}
			
			// Shares the language field with the Info tab, so edits show there at once. The next
			// setInfo overwrites them with the SDK's value.
			language = GUI.TextField( new Rect( 5, 158, 40, 20), language );
			if( GUI.Button(new Rect (55, 158, 100, 20), "SetLanguage") )
			{
				LogPrint ("SetLanguage click :" + language );				
				// Assigns through the SDK's Language setter rather than calling a method.
				Benzene.Instance.Language = language;
			}
			
			if( GUI.Button(new Rect (5, 181, 130, 20), "IsInternetConnection") )
			{
				LogPrint ("IsInternetConnection click :" + Benzene.IsInternetConnection() );					
			}			
			
			if( GUI.Button(new Rect (140, 181, 80, 20), "GetAppInfo") )
			{
				LogPrint ("GetAppInfo click :" + Benzene.AppInfo );					
			}			
			
			if( GUI.Button(new Rect (225, 181, 65, 20), "TermsURL") )
			{
				LogPrint ("CheckTermsPrivacyUrl click : " + Benzene.CheckTermsPrivacyUrl );					
			}			
			
			if( GUI.Button(new Rect (295, 181, 65, 20), "TermsPageUrl") )
			{
				LogPrint ("TermsPageUrl click : " + Benzene.TermsPageUrl );					
			}			
            break;
        case TestAPITap._3rd:
			achievementString = GUI.TextField( new Rect( 5, 43, 100, 20), achievementString );
			if( GUI.Button(new Rect (110, 43, 128, 20), "UnlockAchievement") )
			{
				LogPrint ("UnlockAchievement click :" + achievementString );				
				Benzene.Instance.UnlockAchievement(achievementString);
			}
			
			if( GUI.Button(new Rect (240, 43, 130, 20), "ShowAchievements") )
			{
				LogPrint ("ShowAchievements click ");				
				Benzene.Instance.ShowAchievements( new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (5, 66, 55, 20), "SnsInit") )
			{
				LogPrint ("SnsInit click ");				
				Benzene.Instance.SnsInit( Benzene.SNS_FACEBOOK );
			}
			
			if( GUI.Button(new Rect (65, 66, 95, 20), "IsSnsConnect") )
			{
				LogPrint ("IsSnsConnect click :" + Benzene.Instance.IsSnsConnect( Benzene.SNS_FACEBOOK ) );				
			}
			
			if( GUI.Button(new Rect (165, 66, 85, 20), "SnsConnect") )
			{
				LogPrint ("SnsConnect click ");				
				Benzene.Instance.SnsConnect( Benzene.SNS_FACEBOOK, new TestAPICallback());
			}
			
			if( GUI.Button(new Rect (5, 89, 100, 20), "SnsDisConnect") )
			{
				LogPrint ("SnsDisConnect click ");				
				Benzene.Instance.SnsDisConnect( Benzene.SNS_FACEBOOK, new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (108, 89, 68, 20), "SnsInvite") )
			{
				LogPrint ("SnsInvite click ");				
				Benzene.Instance.SnsInvite( Benzene.SNS_FACEBOOK, "As Tap'N Match bout matching game.!!", "Tap'N Match Invite!!", new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (180, 89, 65, 20), "SnsFeed") )
			{
				LogPrint ("SnsFeed click ");				
                Dictionary<string, string> param = new Dictionary<string, string>();
                
                param.Add( "link", "https://play.google.com/store/apps/details?id=com.dalsato.tapnmatch" );
                param.Add( "linkName", "Tap N' Match" );
                param.Add( "linkCaption", "www.dalsato.example" );
                param.Add( "linkDescription", "Congratulation! You achieved the new highest score!" );
                param.Add( "picture", "https://s3-ap-southeast-1.amazonaws.com/dalsato-singapore/tapnmatch/android_icon.png" );

				Benzene.Instance.SnsFeed( Benzene.SNS_FACEBOOK, param, new TestAPICallback() );
			}
			
			if( GUI.Button(new Rect (250, 89, 105, 20), "CheckSnsEvent") )
			{
				LogPrint ("CheckSnsEvent click ");				
				Benzene.Instance.CheckSnsEvent( "facebook" );					
			}
			
			if( GUI.Button(new Rect (5, 112, 90, 20), "FacebookLog") )
			{
				LogPrint ("FacebookLog click ");				
                // An object-valued dictionary lets the integer level sit beside string values.
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add( "level", 100 );
                param.Add( "authId", "BenzeneAPITest" );
				Benzene.Instance.FacebookLog( "BenzeneAPITest login", 1.0f, param );
			}
			
			if( GUI.Button(new Rect (100, 112, 145, 20), "FacebookLogPurchase") )
			{
				LogPrint ("FacebookLogPurchase click ");				
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add( "authId", "BenzeneAPITest" );
				Benzene.Instance.FacebookLogPurchase( 0.09f, "USD", param );
			}
		
			if( GUI.Button(new Rect (250, 112, 130, 20), "FacebookActiveApp") )
			{
				LogPrint ("FacebookActiveApp click ");				
				Benzene.Instance.FacebookActiveApp();					
			}
			
			if( GUI.Button(new Rect (5, 135, 80, 20), "AdjustEvent") )
			{
				LogPrint ("AdjustEvent click ");				
				Benzene.Instance.AdjustEvent( "100" );					
			}
			
			if( GUI.Button(new Rect (90, 135, 140, 20), "AdjustPurchaseEvent") )
			{
				LogPrint ("AdjustPurchaseEvent click ");				
				Benzene.Instance.AdjustPurchaseEvent( "100", "testProductId", "USD", 0.09f );					
			}
			
			if( GUI.Button(new Rect (5, 158, 105, 20), "NaverPlugHome") )
			{
				LogPrint ("NaverPlugHome click ");				
				Benzene.Instance.NaverPlugHome();					
			}
			
			if( GUI.Button(new Rect (115, 158, 105, 20), "NaverPlugEvent") )
			{
				LogPrint ("NaverPlugEvent click ");				
				Benzene.Instance.NaverPlugEvent();					
			}
			
			if( GUI.Button(new Rect (225, 158, 145, 20), "NaverPlugSyncGameId") )
			{
				LogPrint ("NaverPlugSyncGameId click ");				
				Benzene.Instance.NaverPlugSyncGameId( "BenzeneAPITest" );					
			}	
			
			if( GUI.Button(new Rect (5, 181, 150, 20), "NaverPlugExcuteArticle") )
			{
				LogPrint ("NaverPlugExcuteArticle 3 click ");				
				Benzene.Instance.NaverPlugExcuteArticle( 3 );					
			}
	
            break;
        }
	
		
		// Reserves 200 units of layout space so that the layout-driven scroll view starts below
		// the fixed-position controls, which end near y 201.
		GUILayout.Space( 200 );
		GUI.Label (new Rect( 5, 195, Screen.width, 20 ), "<color=yellow>----------------------------------------------------------------------</color>" );
	
		GUI.Label (new Rect( 5, 205, Screen.width, 20 ), "[<color=red> " + infoName + " </color>] LOG -------------------------------------------- " );
		testScrollPosition = GUILayout.BeginScrollView (testScrollPosition);
		// Iterates backwards, so the newest result appears at the top.
		for (int i = testLogs.Count-1; i >= 0; --i)
        {
            Log log = testLogs[i];
            GUI.contentColor = logTypeColors[log.type];
            GUILayout.Label(log.message);
        }
        GUILayout.EndScrollView();		
	}
	
	/// <summary>
	/// Static so that callbacks and setInfo can append without an instance. Entries default to
	/// LogType.Log with an empty stack trace.
	/// </summary>
	public static void LogPrint (string message, string stackTrace = "", LogType type = LogType.Log)
	{	
		testLogs.Add (new Log() {
				message = message ,
				stackTrace = stackTrace,
				type = type,
        });
	}
	
	/// <summary>
	/// Snapshots SDK values into the Info tab's fields. Update calls it only when the overlay
	/// opens.
	/// </summary>
	private void setInfo()
	{
		//-- Info
		benzeneSDKVersion = Benzene.BENZENE_UNITY_VERSION;

		gameId = Benzene.Instance.GameId;
		gameVersion = Benzene.Instance.GameVersion;
		language = Benzene.Instance.Language;
		gameToken = Benzene.Instance.GameToken;
        loginMappingId = Benzene.Instance.LoginMappingId;
		secretKey = Benzene.Instance.SecretKey;
		authType = Benzene.Instance.AuthType;
		authToken = Benzene.Instance.AuthToken;
        isValrarixLogin = Benzene.Instance.IsValrarixLogin;

		// Only whether each token is empty reaches the Unity log. The test-panel list receives the
		// full value.
		Benzene.BenzeneLog("!!!!!!!!!!!!!!!!!!!!gameToken : " + (string.IsNullOrEmpty(gameToken) ? "(empty)" : "(set)"));
		BenzeneDebugConsole.LogPrint ("gameToken : " + gameToken);
		Benzene.BenzeneLog("!!!!!!!!!!!!!!!!!!!!authToken : " + (string.IsNullOrEmpty(authToken) ? "(empty)" : "(set)"));
		BenzeneDebugConsole.LogPrint ("authToken : " + authToken);

	}
		
	/// <summary>
	/// The SDK callback that every test button passes. It turns each result into one line in the
	/// test-panel list.
	/// </summary>
	public class TestAPICallback : BenzeneCallback
	{
		public void OnCallback( BenzeneResult result, string data )
		{
			Benzene.BenzeneLog("[TestAPICallback] isSuccess : " + result.IsSuccess() );
			Benzene.BenzeneLog("[TestAPICallback] resultCode : " + result.GetResultCode() );
			Benzene.BenzeneLog("[TestAPICallback] resultString : " + result.GetResultString() );
			Benzene.BenzeneLog("TestAPICallback data : " + data);

			// Builds "[code]", then appends " :: resultString" and " :: data" only when each is
			// non-empty. For example, code 0, result string "OK" and empty data give "[0] :: OK".
			string resultString = "[" + result.GetResultCode() + "]";
			
			if( result.GetResultString().Length > 0 )
			{
				resultString += " :: " + result.GetResultString();
			}
	
			if( data != null && data.Length > 0 )
			{
				resultString += " :: " + data; 
			}
			
			// Failures are stored as LogType.Error, so they are drawn red in the test panel.
			if( result.IsSuccess() )
			{
				BenzeneDebugConsole.LogPrint (resultString);
			}
			else
			{
				BenzeneDebugConsole.LogPrint (resultString, "", LogType.Error);
			}
		}
	}
}
