/*
 * Draws an immediate-mode Unity debug console with three parts: a grid of menu buttons at the top,
 * a scrolling log below it, and floating windows that collect input and call methods on the
 * TestNetworkController held in net. Start sizes every widget once from the screen size. OnGUI
 * then redraws the menu, the log and each window whose bool flag is set, on every GUI event.
 * Button lambdas either call the controller directly or set a flag, so the window appears on the
 * next OnGUI pass and stays until one of its own buttons clears the flag. Typed text lives in
 * string fields that persist between passes and is parsed only when a button fires. AddLog numbers
 * each message, keeps it for the log view and echoes it through Debug.LogWarning.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TestNetworkUI : MonoBehaviour
{	
	public GUISkin skin;
	public TestNetworkController net;	
	
	Vector2 scrollPosition;
	/// <summary>
	/// Running log counter, bumped inside AddLog before each message is formatted, so the first
	/// entry is shown as [1].
	/// </summary>
	volatile int idx;
	/// <summary>
	/// Every message AddLog has produced; it only grows until ClearLog or the 로그Clear button
	/// empties it, and OnGUI redraws all of it on each pass.
	/// </summary>
	IList<NMessage> logs = new List<NMessage>();
	
	/// <summary>
	/// When true, GetStackInfo returns at once without building a stack trace, so log lines carry
	/// nothing between the number and "::".
	/// </summary>
	public bool simpleLog = true;
	

	/// <summary>
	/// Single instance built in Start; the cheat window binds its text fields and toggles by ref to
	/// its fields, and this same object is what SendCheat receives.
	/// </summary>
	CheatInfo cheatInfo;
	ConsoleLang curLang = ConsoleLang.Korean;
		
	/// <summary>
	/// Grid cell sizes in pixels, computed once in Start by integer division of the screen size;
	/// they are not recomputed if the screen size changes later.
	/// </summary>
	int btnWidth;
	int btnWidth2;
	int btnWidth3;
	int btnHeight;
	int btnHeight2;
	int txtFieldWidth;
	int txtFieldWidth2;
	int txtFieldHeight;
	int labelWidth;
	int labelHeight;
	
	/// <summary>
	/// Height of the button area; the log view starts at this y and fills the rest of the screen.
	/// </summary>
	int menuHeight;
	
	int rectBlockWidth;
	int rectBlockHeight;
	
	int rectToggleHeight;
	int rectToggleWidth;
	
	/// <summary>
	/// Centered window rectangles from MakeRect, passed by value to CreateWindow on each pass.
	/// </summary>
	Rect itemWindow;					// 구매 성공/실패
	Rect mailWindow;					// 메일
	Rect cheatWindow;	
	
	Rect selectServerWindow;					// 서버선택
	Rect selectBenzeneWindow;					// 벤젠선택
	Rect tedWindow;						// 테스트
	Rect socialWindow;					// 소셜
	Rect conquestWindow;				// 콩퀘스트
	Rect castleDefenseWindow;			// 수성전
	Rect endCastleDefenseWindow;		// 수성전 종료
	Rect playScenarioWindow;			// 시나리오 시작
	Rect endScenarioWindow;				// 시나리오 종료
	Rect devCommandWindow;				// 개발자 커맨드 창
	Rect benzeneLibWindow;				// 벤젠API 창
	Rect achievementWindow;				// 업적 창	
	Rect missionWindow;					// 일일과제 창		
	Rect gambleWindow;					// 겜블창
	Rect gachaWindow;					// 가차창
	Rect bossWindow;					// 보스창
	
	/// <summary>
	/// Visibility flags read by OnGUI on every pass; menu buttons set them true and each window's
	/// own buttons set them false.
	/// </summary>
	bool bItemWindow = false;
	bool bMailWindow = false;
	bool bCheatWindow = false;

	bool bSelectServerWindow = false;
	bool bSelectBenzeneServerWindow = false;					// 서버선택
	bool bTedWindow = false;
	bool bSocialWindow = false;											// 소셜
	bool bCastleDefenseWindow = false;									// 수성전
	bool bEndCastleDefenseWindow = false;								// 수성전 종료
	bool bPlayScenarioWindow = false;									// 시나리오 정보 업데이트
	bool bEndScenarioWindow = false;									// 시나리오 종료
	bool bDevcommandWindow = false;
	bool bBenzeneLibWindow = false;										// 벤젠API 창
	bool bAchievementWindow = false;									// 업적/퀘스트 창	
	bool bMissionWindow = false;										// 일일과제 창		
	bool bGambleWindow = false;
	bool bGachaWindow = false;
	bool bBossWindow = false;

	Color defaultColor;
	/// <summary>
	/// Set by CreateWindow whenever a window is drawn and reset before the windows are drawn, so
	/// the gray tint at the top of OnGUI reflects the previous pass.
	/// </summary>
	bool isShowDialog;
	
    // Use this for initialization
    void Start ()
	{
		defaultColor = GUI.color;
		
		// Example on a 1280x720 screen: btnWidth 160, btnWidth2 256, btnWidth3 213, btnHeight 36,
		// btnHeight2 28 (720/25 is 28.8, truncated).
		btnWidth = Screen.width / 8;
		btnWidth2 = Screen.width / 5;
		btnWidth3 = Screen.width / 6;
		btnHeight = Screen.height / 20;
		btnHeight2 = Screen.height / 25;
		
		txtFieldWidth = Screen.width / 6;
		txtFieldWidth2 = Screen.width / 5;
		txtFieldHeight = Screen.height / 25;
		
		labelWidth = Screen.width / 6;
		labelHeight = Screen.height / 25;
		

		// Six button rows; with the 720-pixel example this is 216, matching Menu's rows 1 to 6.
		menuHeight = btnHeight * 6;
		
		// Toggles are square, with each side equal to the label height.
		rectToggleHeight = labelHeight;
		rectToggleWidth = labelHeight;
		
		// Window sizes below are expressed in whole button cells.
		rectBlockWidth = btnWidth;
		rectBlockHeight = btnHeight;
		
		// Six cells by eighteen: 960x648 on a 1280x720 screen, which leaves room for the cheat
		// window's 18 rows.
		cheatWindow = MakeRect(rectBlockWidth * 6, rectBlockHeight * 18);			// 치트

		selectServerWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 6);		// 서버 선택

		selectBenzeneWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 6);	// 벤젠 선택
		tedWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 6);				// 테스트 창

		socialWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 6);
		
		castleDefenseWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 8);		// 수성전
		endCastleDefenseWindow = MakeRect(rectBlockWidth * 3, rectBlockHeight * 4);		// 수성전 종료

		playScenarioWindow = MakeRect(rectBlockWidth * 3, rectBlockHeight * 4);			// 시나리오 (시작)
		endScenarioWindow = MakeRect(rectBlockWidth * 3, rectBlockHeight * 4);			// 시나리오 (종료)
		devCommandWindow = MakeRect(rectBlockWidth * 3, rectBlockHeight * 4);			// 관리자 커맨드 창
		benzeneLibWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 8);			// 벤젠 커맨드 API 
		itemWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 4);					// 구매 성공/실패
		mailWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 4);				// 메일
		
		achievementWindow = MakeRect(rectBlockWidth * 6, rectBlockHeight * 6);			// 업적 (퀘스트)

		missionWindow = MakeRect(rectBlockWidth * 6, rectBlockHeight * 6);			// 일일과제						

		gambleWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 8);	// 겜블창
		gachaWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 9);	// 가차창
		bossWindow = MakeRect(rectBlockWidth * 4, rectBlockHeight * 8);	// 보스창

		// Built from whatever net holds when Start runs.
		cheatInfo = new CheatInfo(net);
	}

	/// <summary>
	/// Centers a box of the given size: a 640x216 box on 1280x720 lands at (320, 252). A box larger
	/// than the screen gets negative offsets.
	/// </summary>
	Rect MakeRect(int width, int height)
	{
		int cx = (Screen.width - width) / 2;
		int cy = (Screen.height - height) / 2;

		return new Rect(cx, cy, width, height);		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public int GetMenuHeight()
    {
        return menuHeight;
    }

    private delegate void OnMenuRun();
		
	/// <summary>
	/// Button with the default column width; AddBtn0 overrides only the width and AddBtn2 both
	/// sizes.
	/// </summary>
	void AddBtn(int x, int y, string title, OnMenuRun run, bool notYet = false)
	{
		AddBtn0(btnWidth, x, y, title, run, notYet);
	}
	

	void AddBtn0(int btnWidth, int x, int y, string title, OnMenuRun run, bool notYet = false)
	{
		AddBtn2(btnWidth, btnHeight, x, y, title, run, notYet);
	}

	/// <summary>
	/// Grid coordinates are 1-based with no margin: with 160x36 cells, (3, 2) becomes a rect at
	/// (320, 36). Inside a window callback these coordinates are relative to that window.
	/// </summary>
	void AddBtn2(int btnWidth, int btnHeight, int x, int y, string title, OnMenuRun run, bool notYet = false)
	{
		x = btnWidth * (x-1);
		y = btnHeight * (y-1);
		
		// GUI.Button returns true only on the click event, so the callback runs inside OnGUI,
		// after the click has been logged.
		if (GUI.Button(new Rect(x, y, btnWidth, btnHeight), title))
		{
			// A flagged button only logs that it is not implemented and never invokes run.
			if (notYet)
			{
				AddLog ("{0} not Implemented yet.", title);
				return;
			}
			
			AddLog ("Called Send Menu={0}", title);
			run();
		}
		
	}
	
	void AddCustomTextField(ref string strKey, int x, int y)
	{
		AddCustomTextFieldWidth(ref strKey, x, y, txtFieldWidth);
	}

	void AddCustomTextFieldWidth(ref string strKey, int x, int y, int width)
	{
		// Text fields use a 10-pixel margin and Screen.width/6 columns, so they do not line up
		// with the width/8 button columns; column 2 at 1280 wide starts at x = 10 + 213 = 223.
		x = 10 + txtFieldWidth * (x-1);
		y = 10 + txtFieldHeight * (y-1);			
		
		// TextField caps input at 25 characters; the result is written back through ref on every
		// pass, and this is what keeps the typed text alive between frames.
		strKey = GUI.TextField( new Rect( x, y, width, txtFieldHeight), strKey, 25);
	}

	/// <summary>
	/// Uses the text-field grid, so a toggle in column 4 lines up with fields placed in column 4.
	/// </summary>
	void AddToggle( ref bool bToggle, int x, int y )
	{
		x = 10 + txtFieldWidth * (x - 1);
		y = 10 + txtFieldHeight * (y - 1);
		
		bToggle = GUI.Toggle( new Rect( x, y, rectToggleWidth, rectToggleHeight ), bToggle, " " );
	}
	
	/// <summary>
	/// Changes the styles of whichever skin is active, which OnGUI sets to skin. Each press
	/// therefore shifts button, text field, label and toggle text by one point for every later
	/// draw.
	/// </summary>
	void SetSize( int add )
	{
		GUI.skin.button.fontSize += add;
		GUI.skin.textField.fontSize += add;
		GUI.skin.label.fontSize += add;
		GUI.skin.toggle.fontSize += add;
	}
		
	void AddLabel(string title, int x, int y)
	{
		
		// The style returned belongs to the skin, so setting alignment here changes every label
		// drawn with it, not only this one.
		GUIStyle LabelStyle = GUI.skin.GetStyle("Label");
		LabelStyle.alignment = TextAnchor.MiddleLeft;
		
		
		// labelWidth equals txtFieldWidth, so a label in column 1 and a field in column 2 sit side
		// by side without overlap.
		x = 10 + labelWidth * (x-1);
		y = 10 + labelHeight * (y-1);
		GUI.Label(new Rect( x, y, labelWidth, labelHeight ), title );
	}
		


	/// <summary>
	/// Lays out the main grid of up to eight columns by six rows. Each button either opens a window
	/// by setting its flag or calls the controller directly.
	/// </summary>
	void Menu()
	{
		// 로비 낮은 버튼		
		AddBtn(1, 1, "벤젠로그인", ()=>{
				bSelectBenzeneServerWindow = true;
		});

		AddBtn(2, 1, "서버연결", ()=>{
			bSelectServerWindow = true;
		});

		AddBtn(4, 1, "로비접속", ()=>{ net.SendServerLogin();});
		AddBtn(5, 1, "계정생성", ()=>{ net.SendUserCreateGameData();});
		AddBtn(6, 1, "유저데이터조회", ()=>{ net.SendUserGameData();});
		AddBtn(8, 1, "심플갱신", ()=>{ net.SendGameDataSimple();});		

		
		AddBtn(3, 2, "아이템구매", ()=>{ bItemWindow = true; });
		AddBtn(5, 2, "벤젠API", ()=>{ bBenzeneLibWindow = true; });
		
		AddBtn(7, 2, "FontUp", ()=>{ SetSize(1);});
		AddBtn(8, 2, "FontDown", ()=>{ SetSize(-1);});				

		// The shared CheatInfo is cleared before the window opens, so each opening starts from
		// whatever state Clear leaves.
		AddBtn(1, 3, "치트", ()=>{ cheatInfo.Clear(); bCheatWindow = true;  });
		AddBtn(3, 3, "메일읽기", ()=>{ bMailWindow = true; });
		AddBtn(4, 3, "게임시작", ()=>{ bPlayScenarioWindow = true;});
		AddBtn(5, 3, "게임종료", ()=>{ bEndScenarioWindow = true;});
		AddBtn(6, 3, "보너스병력", ()=>{ net.SendBonusSoldier(); });
		
		AddBtn(1, 4, "소셜창", ()=> { bSocialWindow = true; });
		
		AddBtn(3, 4, "수성전창", ()=> { bCastleDefenseWindow = true; });
		AddBtn(4, 4, "겜블창", ()=> { bGambleWindow = true; });
		AddBtn(5, 4, "업적/일일과제", ()=>{ bAchievementWindow = true; });		
		AddBtn(6, 4, "가차창", ()=>{ bGachaWindow = true; });		
		AddBtn(7, 4, "보스창", ()=>{ bBossWindow = true; });		
				
		AddBtn(1, 5, "AlexTest", ()=> { bTedWindow = true; });
		AddBtn(2, 5, "MacAddr", ()=>{ AddLog("MacAddress=>" + BenzeneUtils.GetMacAddress()); });
		// Deletes every PlayerPrefs key stored for this application, then only logs a request to
		// restart.
		AddBtn(3, 5, "Shared초기화", ()=>{ PlayerPrefs.DeleteAll(); AddLog("로컬에 저장된 모든 PlayerPrefs 정보들을 제거합니다. 게임을 다시 시작해주세요."); });
		// Clear runs before the remove-account flag is set, and the same CheatInfo instance that
		// the cheat window edits is sent.
		AddBtn(4, 5, "계정삭제", ()=>{ cheatInfo.Clear(); cheatInfo.bRemoveAccount= true; net.SendCheat( cheatInfo ); });
		AddBtn(5, 5, "IDP로그인", ()=>{ net.OnBenzeneVALRARIXLogin(); });
		AddBtn(6, 5, "IDP로그인 맵핑", ()=>{ net.SendVALRARIXMapping(); });
		AddBtn(7, 5, "로그Clear", ()=>{ logs.Clear(); });
		// Flips between the two console languages on each press.
		AddBtn(8, 5, "언어설정", ()=>{
			// Without a LocalizeManager instance the press does nothing beyond the click log.
			if (Singleton<LocalizeManager>.Instance != null)
			{
				if (curLang == ConsoleLang.Korean)
					curLang = ConsoleLang.English;
				else
					curLang = ConsoleLang.Korean;
				AddLog("{0} 언어로 설정합니다.", curLang);
				// The language is passed on as the enum's integer value.
				Singleton<LocalizeManager>.Instance.SetLanguage((int)curLang);
			}
		});
		
		
		AddBtn(1, 6, "로그인씬", ()=> { net.Go2Login();});
		AddBtn(2, 6, "로비씬", ()=> { net.Go2Lobby();});
		
		AddBtn(1, 2, "약관동의", ()=> { net.OpenTermsService();});
	}
	
	void OnGUI()
	{
		// Forces every label to the full screen width, so each log line spans the scroll view.
		skin.label.fixedWidth = Screen.width;
		GUI.skin = skin;
		// Menu buttons are drawn gray while a window was open on the previous pass.
		if(isShowDialog)			
		{
			GUI.color = Color.gray;
		}
		else
		{
		}
		
		Menu();

        // Log area below the menu: on 1280x720 it is 1260 wide and 504 tall (720 minus 216).
        int x = Screen.width - 20;
		int y = Screen.height - menuHeight;
		GUILayout.BeginArea(new Rect(10, menuHeight, x, y));
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(x), GUILayout.Height(y));
		
		// Menu runs earlier in this method, so a menu callback that calls AddLog finishes before
		// this loop enumerates logs.
		foreach (NMessage msg in logs)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(msg.message);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			// Three pixels of spacing between log entries.
			GUILayout.Space(3);
		}

		
		GUILayout.EndScrollView();
		GUILayout.EndArea();	

		// Cleared here so that only windows drawn during this pass set it again.
		isShowDialog = false;
		
		CreateWindow(bCheatWindow, 1000, cheatWindow, OnCheatWindow, "치트");
		CreateWindow(bTedWindow, 1001, tedWindow, OnTedWindow, "Test");
		CreateWindow(bSelectServerWindow, 1003, selectServerWindow, OnSelectServerWindow, "서버선택");
		CreateWindow(bSocialWindow, 1004, socialWindow, OnSocialWindow, "소셜");
		CreateWindow(bCastleDefenseWindow, 1006, castleDefenseWindow, OnCastleDefenseWindow, "리그");
		CreateWindow(bPlayScenarioWindow, 1007, playScenarioWindow, OnPlayScenarioWindow, "시나리오시작");
		CreateWindow(bEndScenarioWindow, 1008, endScenarioWindow, OnEndScenarioWindow, "시나리오종료");			
		
		CreateWindow(bBenzeneLibWindow, 1010, benzeneLibWindow, OnBenzeneLibWindow, "벤젠API");		
		
		CreateWindow(bSelectBenzeneServerWindow, 1011, selectBenzeneWindow, OnSelectBenzeneWindow, "벤젠서버선택");

		CreateWindow(bItemWindow, 1012, itemWindow, OnItemWindow, "아이템");
		
		CreateWindow(bAchievementWindow, 1013, achievementWindow, OnAchievementWindow, "업적/퀘스트");
		
		CreateWindow(bCastleDefenseWindow, 1014, castleDefenseWindow, OnCastleDefenseWindow, "수성전");
		CreateWindow(bEndCastleDefenseWindow, 1015, endCastleDefenseWindow, OnEndCastleDefenseWindow, "수성전");
		
		CreateWindow(bMailWindow, 1017, mailWindow, OnMailWindow, "메일");	

		CreateWindow(bGambleWindow, 1018, gambleWindow, OnGambleWindow, "겜블창");

		CreateWindow(bGachaWindow, 1019, gachaWindow, OnGachaWindow, "가차창");
		CreateWindow(bBossWindow, 1020, bossWindow, OnBossWindow, "보스창");
	}
	
	/// <summary>
	/// Draws the window only while its flag is set, and re-enables GUI input so the window's
	/// controls stay clickable.
	/// </summary>
	void CreateWindow( bool bShow, int nWindowNo, Rect rectWindow, GUI.WindowFunction wnc, string name )
	{
		if( bShow)
		{
			GUI.enabled = true;
			rectWindow = GUI.Window( nWindowNo, rectWindow, wnc, name);
			isShowDialog = true;
		}
	}

	/// <summary>
	/// Reads one mail by number from the text field.
	/// </summary>
	void OnMailWindow(int nWindowNo)
	{
		AddLabel("MailNo", 1, 1);
		AddCustomTextField(ref mail_no, 2, 1);

		AddBtn(4, 1, "읽기", () =>
		{
			int nMailNo = 0;
			// TryParse leaves 0 when the text is not a number, so bad input requests mail 0.
			int.TryParse(mail_no, out nMailNo);

			net.SendReadMail(nMailNo);
			bMailWindow = false;
		});

		AddBtn(2, 3, "닫기", () =>
		{
			bMailWindow = false;
		});
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}

	void ShowStoreItem()
	{		
	}


	string mail_no = "0";
	string store_no = string.Empty;

	/// <summary>
	/// The product number is sent as raw text, with no parsing.
	/// </summary>
	void OnItemWindow(int nWindowNo)
	{
		AddLabel("상품No", 1, 1);
		AddCustomTextField(ref store_no, 2, 1);

		AddBtn(4, 1, "구매", () =>
		{
			net.SendBuyItem(store_no);
			bItemWindow = false;
		});

		AddBtn(2, 3, "닫기", () =>
		{
			bItemWindow = false;
		});
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}


	string achievement_no = string.Empty;
	string achievement_value = string.Empty;
	void OnAchievementWindow(int nWindowNo)
	{		
		AddLabel("업적No", 1, 1);		
		AddCustomTextField(ref achievement_no, 2, 1);		
		
		
		AddBtn(1, 2, "보상획득", ()=>{
			int nAchievement_no = 0;
			// Unparsable text sends achievement 0.
			int.TryParse(achievement_no, out nAchievement_no);

			net.SendAchievementReward(nAchievement_no);
		} );
		AddBtn(2, 2, "조회", ()=>{ net.SendAchievementList();});
		
		AddBtn(2, 4, "닫기", ()=>{ bAchievementWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}


	string debug_user_id = string.Empty;

	/// <summary>
	/// Each row pairs a label with a field or toggle bound by ref into cheatInfo; nothing is sent
	/// until 치트적용 is pressed.
	/// </summary>
	void OnCheatWindow(int nWindowNo)
	{
		// 윈도우내용----
		AddLabel("루비", 1, 1);		
		AddCustomTextField(ref cheatInfo.ruby, 2, 1);
		
		AddLabel("스크롤", 3, 4);		
		AddCustomTextField(ref cheatInfo.scroll, 4, 4);
		
		AddLabel("지휘검", 1, 5);		
		AddCustomTextField(ref cheatInfo.defSword, 2, 5);
		AddLabel("Stage완료", 3, 5);		
		AddCustomTextField(ref cheatInfo.stage, 4, 5);

		AddLabel("가차티켓", 1, 6);
		AddCustomTextField(ref cheatInfo.gachaFreeTicket, 2, 6);
		AddLabel("티켓시간초기화", 3, 6);
		AddToggle(ref cheatInfo.bResetGachaTicketTime, 4, 6);

		AddLabel("보스티켓", 1, 7);
		AddCustomTextField(ref cheatInfo.bossTicket, 2, 7);

		AddLabel("테스트메일(갯수)", 3, 8);		
		AddCustomTextField(ref cheatInfo.testMailCount, 4, 8);
	
		AddLabel("푸시유저번호", 1, 11);		
		AddCustomTextField(ref cheatInfo.pushUserNo, 2, 11);
		AddLabel("랭킹초기화", 3, 11);		
		AddToggle(ref cheatInfo.bRankingReset, 4, 11);	
				
		
		AddLabel("선물타임리셋", 1, 12);		
		AddToggle(ref cheatInfo.bResetMailGiftTime, 2, 12);
		AddLabel("친구리셋", 3, 12);		
		AddToggle(ref cheatInfo.bFriendReset, 4, 12);
		
		AddLabel("업적번호", 1, 13);		
		AddCustomTextField(ref cheatInfo.achievement_no, 2, 13);
		AddLabel("업적값", 3, 13);		
		AddCustomTextField(ref cheatInfo.achievement_value, 4, 13);
		
		AddLabel("업적초기화", 1, 14);		
		AddToggle(ref cheatInfo.bClearAchievementAll, 2, 14);	
		AddLabel("모든업적완료", 3, 14);		
		AddToggle(ref cheatInfo.bSetAchievementAll, 4, 14);	
				
		AddLabel("페북친구(번호,번호)", 1, 15);		
		AddCustomTextField(ref cheatInfo.testFacebooUsers, 2, 15);
		AddLabel("미션초기화", 3, 15);		
		AddToggle(ref cheatInfo.bClearMission, 4, 15);	
		
		AddLabel("수성Unit(Unit번호,레벨)", 1, 16);		
		AddCustomTextField(ref cheatInfo.unit_level_info, 2, 16);		
		AddLabel("아이템(번호,갯수)", 3, 16);		
		AddCustomTextField(ref cheatInfo.item_info, 4, 16);		
		
		AddLabel("수성전UnitAll수", 1, 17);		
		AddCustomTextField(ref cheatInfo.defUnitAllCount, 2, 17);	
		AddLabel("수성전정산설정", 3, 17);		
		AddToggle(ref cheatInfo.bSetDefenseReward, 4, 17);
		
		AddLabel("Item 튜토리얼 상태", 1, 18);
		AddCustomTextField(ref cheatInfo.itemTutorialStep, 2, 18);
		
		// Sends the whole CheatInfo in one request and then closes the window.
		AddBtn(3, 18, "치트적용", ()=>{ net.SendCheat(cheatInfo); bCheatWindow = false;});
		
		AddBtn(5, 18, "닫기", ()=>{ bCheatWindow = false;});
		
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}
	
	/// <summary>
	/// Logs in with the typed user id against one of four server types, then closes this window.
	/// </summary>
	void OnSelectBenzeneWindow(int nWindowNo)		
	{
		AddLabel("UserID(UnityOnly)", 1, 2);
		AddCustomTextField(ref debug_user_id, 2, 2);
		
		AddBtn(1, 3, "기본", ()=>{ net.BenzeneLogin(debug_user_id, ServerType.Dev); bSelectBenzeneServerWindow = false; });
		AddBtn(2, 3, "알파", ()=>{ net.BenzeneLogin(debug_user_id, ServerType.Alpha); bSelectBenzeneServerWindow = false;  });
		AddBtn(3, 3, "리얼", ()=>{ net.BenzeneLogin(debug_user_id, ServerType.Release); bSelectBenzeneServerWindow = false;  });
		AddBtn(4, 3, "BDev", ()=>{ net.BenzeneLogin(debug_user_id, ServerType.BDev); bSelectBenzeneServerWindow = false;  });
		
		AddBtn(2, 4, "닫기", ()=>{ bSelectBenzeneServerWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));	
	}
	

	// 서버 목록 창
	void OnSelectServerWindow(int nWindowNo)
	{
		// Selects a target server and closes the selector.
		AddBtn( 1, 2, "로컬", ()=>{ net.SelectServer(KnightFallServerType.LOCAL); bSelectServerWindow = false; });
		AddBtn( 2, 2, "기존서버", ()=>{ net.SelectServer(KnightFallServerType.DEV); bSelectServerWindow = false; });
		AddBtn( 3, 2, "알파서버", ()=>{ net.SelectServer(KnightFallServerType.ALPHA); bSelectServerWindow = false; });
		AddBtn( 4, 2, "리얼서버", ()=>{ net.SelectServer(KnightFallServerType.REAL); bSelectServerWindow = false; });
		
		AddBtn( 1, 3, "Stress서버", ()=>{ net.SelectServer(KnightFallServerType.STRESS); bSelectServerWindow = false; });
		AddBtn( 2, 3, "BDev서버", ()=>{ net.SelectServer(KnightFallServerType.BDEV); bSelectServerWindow = false; });
		AddBtn( 3, 3, "철수서버", ()=>{ net.SelectServer(KnightFallServerType.TED); bSelectServerWindow = false; });
		AddBtn( 4, 3, "철수서버2", ()=>{ net.SelectServer(KnightFallServerType.TED2); bSelectServerWindow = false; });
		
		AddBtn( 1, 4, "영희서버", ()=>{ net.SelectServer(KnightFallServerType.YOSHIKI); bSelectServerWindow = false; });

		AddBtn(2, 5, "닫기", ()=>{ bSelectServerWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}
	
	void OnTedWindow(int nWindowNo)
	{
		AddBtn( 1, 1, "AlexTest", ()=>{ net.SendDevTedTest(); bTedWindow = false; });
		AddBtn( 2, 1, "HeatBeat", ()=>{ net.SendHeartBeat(); bTedWindow = false; });
		AddBtn(2, 3, "닫기", ()=>{ bTedWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}

	/// <summary>
	/// Social requests take no input from this window; only friend removal also closes the window.
	/// </summary>
	void OnSocialWindow(int nWindowNo)
	{
		AddBtn( 1, 1, "[FB]친구조회", ()=>{ net.SendFacebookFriendList(); });
		AddBtn( 2, 1, "[FB]친구선물", ()=>{ net.SendFacebookFriendGift(); });		
		AddBtn( 3, 1, "[FB]친구요청", ()=>{ net.SendFacebookFriendRequest(); });				
		AddBtn( 4, 1, "[FB]랭킹업푸시", ()=>{ net.SendFacebookRankupPush(); });				
		
		AddBtn( 1, 2, "친구조회", ()=>{ net.SendFriendList(); });
		AddBtn( 2, 2, "친구선물", ()=>{ net.SendFriendGift(); });
		AddBtn( 3, 2, "추천친구", ()=>{ net.SendFriendRecommendList(); });
		AddBtn( 4, 2, "친구요청", ()=>{ net.SendFriendRequest(); });
		
		AddBtn( 1, 3, "친구수락", ()=>{ net.SendFriendAccept(); });
		AddBtn( 2, 3, "친구거절", ()=>{ net.SendFriendReject(); });
		AddBtn( 3, 3, "친구삭제", ()=>{ net.SendFriendRemove(); bSocialWindow = false;});
		
		AddBtn( 2, 6, "닫기", ()=>{ bSocialWindow = false;});
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}

	string castle_defense_unit_no = "0";
	void OnCastleDefenseWindow(int nWindowNo)		// 수성전
	{
		AddBtn( 1, 2, "게임시작", ()=>{ net.SendCastleDefenseBegin(); });
		// Swaps this window for the finish window, where score and wave are entered.
		AddBtn( 2, 2, "게임종료", ()=>{ bEndCastleDefenseWindow = true; bCastleDefenseWindow = false;});
		AddBtn( 3, 2, "기본정보", ()=>{ net.SendCastleDefenseInfo();});	
		AddBtn( 4, 2, "현재-전체랭킹", ()=>{ net.SendCastleDefenseTotalRankInfo(false);});
		
		AddBtn( 1, 3, "지난-전체랭킹", ()=>{ net.SendCastleDefenseTotalRankInfo(true);});
		AddBtn( 2, 3, "부대변경", ()=>{ net.SendCastleDefenseUpdateUnit();});
		AddBtn( 3, 3, "랭킹보상", ()=>{ net.SendCastleDefenseGetReward();});

		AddLabel("UnitNo", 1, 5);
		AddCustomTextField(ref castle_defense_unit_no, 2, 5);		
		
		AddBtn( 1, 6, "Push", ()=>{ net.SendCastleDefensePushRankup(); });
		// int.Parse throws FormatException on empty or non-numeric text, so the unit number must
		// be an integer.
		AddBtn( 2, 6, "레벨Max업(초월석)", ()=>{ net.SendCastleDefenseLevelMaxup(int.Parse(castle_defense_unit_no), false); });
		AddBtn( 3, 6, "레벨Max업(루비)", ()=>{ net.SendCastleDefenseLevelMaxup(int.Parse(castle_defense_unit_no), true); });
		
		
		AddBtn( 2, 7, "닫기", ()=>{ bCastleDefenseWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}
	
	
	string castle_defense_score = "0";
	string castle_defense_wave = "1";
	void OnEndCastleDefenseWindow(int nWindowNo)		// 수성전 종료
	{
		AddLabel("Score", 1, 1);
		AddCustomTextField(ref castle_defense_score, 2, 1);
		AddLabel("Wave", 1, 2);
		AddCustomTextField(ref castle_defense_wave, 2, 2);
		
		
		// Both fields must hold integers; they start as "0" and "1".
		AddBtn( 1, 3, "게임종료", ()=>{ net.SendCastleDefenseFinish(int.Parse(castle_defense_score), int.Parse(castle_defense_wave)); bEndCastleDefenseWindow = false;});
		AddBtn( 2, 3, "닫기", ()=>{ bEndCastleDefenseWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}

	string gamble_score = "0";
	void OnGambleWindow(int nWindowNo)		// 겜블창
	{
		AddBtn( 1, 2, "기본정보", ()=>{net.SendGambleInfo(); });
		AddBtn( 4, 2, "랭킹보상", ()=>{ net.SendGambleGetReward(); });

		AddLabel("겜블점수:", 1, 4);
		AddCustomTextField(ref gamble_score, 2, 4);
				
		AddBtn( 1, 5, "게임시작", ()=>{ net.SendGambleBegin();});
		// Unparsable score text is sent as 0.
		AddBtn( 2, 5, "게임종료", ()=>{ int nGamble_score = 0; int.TryParse(gamble_score, out nGamble_score ); net.SendGambleFinish(nGamble_score); });

		AddBtn( 2, 7, "닫기", ()=>{ bGambleWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}

	string ticket_item_no = "0";

	/// <summary>
	/// The ticket item number is converted on each press. Buttons labelled 루비 pass true as the
	/// first argument, and the 무료 purchase passes true as the third.
	/// </summary>
	void OnGachaWindow( int nWindowNo)
    {
		AddBtn(1, 2, "일반조회", () =>
		{
			net.SendGachaList(false, eGachaType.GachaType_Normal, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(2, 2, "일반조회(루비)", () =>
		{
			net.SendGachaList(true, eGachaType.GachaType_Normal, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(3, 2, "일반구매(루비)", () =>
		{
			net.SendGachaPurchase(true, eGachaType.GachaType_Normal, false, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(4, 2, "일반구매(무료)", () =>
		{
			net.SendGachaPurchase(false, eGachaType.GachaType_Normal, true, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(1, 3, "일반구매(티켓)", () =>
		{
			net.SendGachaPurchase(false, eGachaType.GachaType_Normal, false, TedUtil.ToInt(ticket_item_no));
		});

		AddBtn(1, 4, "고급조회", () =>
		{
			net.SendGachaList(false, eGachaType.GachaType_Special, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(2, 4, "고급조회(루비)", () =>
		{
			net.SendGachaList(true, eGachaType.GachaType_Special, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(3, 4, "고급구매(루비)", () =>
		{
			net.SendGachaPurchase(true, eGachaType.GachaType_Special, false, TedUtil.ToInt(ticket_item_no));
		});
		AddBtn(4, 4, "고급구매(티켓)", () =>
		{
			net.SendGachaPurchase(false, eGachaType.GachaType_Special, false, TedUtil.ToInt(ticket_item_no));
		});

		AddLabel("티켓아이템번호", 1, 6);
		AddCustomTextField(ref ticket_item_no, 2, 6);

		AddBtn(2, 7, "닫기", () =>
		{
			bGachaWindow = false;
		});


		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}

	string clearTimeInMillisecsString = "0";
	void OnBossWindow(int nWindowNo)		// 보스창
	{
		AddBtn(1, 2, "기본정보", () =>
		{
			net.SendBossInfo();
		});

		AddBtn(2, 2, "게임시작", () =>
		{
			net.SendBossBegin();
		});

		AddBtn(3, 2, "게임종료", () =>
		{
			int nClearTime = 0;
			// Unparsable clear time is sent as 0.
			int.TryParse(clearTimeInMillisecsString, out nClearTime);
			net.SendBossFinish(nClearTime);
		});

		AddBtn(4, 2, "랭킹조회", () =>
		{
			net.SendBossRanking();
		});

		AddBtn(1, 3, "랭킹보상", () =>
		{
			net.SendBossReward();
		});

		AddLabel("클리어 타임", 1, 5);
		AddCustomTextField(ref clearTimeInMillisecsString, 2, 5);

		AddBtn(2, 6, "닫기", () =>
		{
			bBossWindow = false;
		});


		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}

	string ps_strStageNo = string.Empty;
	/// <summary>
	/// The stage field starts empty, so a number must be typed before starting; int.Parse throws
	/// otherwise.
	/// </summary>
	void OnPlayScenarioWindow(int nWindowNo)		// 시나리오 시작
	{
		AddLabel("Stage번호", 1, 1);		
		AddCustomTextField(ref ps_strStageNo, 2, 1);
		
		AddBtn(1, 3, "게임시작", ()=>{ net.SendBeginStage(int.Parse(ps_strStageNo)); bPlayScenarioWindow = false;});
		AddBtn(2, 3, "닫기", ()=>{ bPlayScenarioWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}
	
	string es_Score = "0";
	string es_clearingType = "1";
	void OnEndScenarioWindow(int nWindowNo)		// 시나리오 종료
	{
		AddLabel("Score", 1, 1);
		AddCustomTextField(ref es_Score, 2, 1);
		// The label lists the accepted result codes 1 to 3; the field starts at 1.
		AddLabel("결과(1:C,2:H,3:L)", 1, 2);
		AddCustomTextField(ref es_clearingType, 2, 2);
		
		
		// Both fields must parse as integers or int.Parse throws.
		AddBtn(1, 3, "게임종료", ()=>{ net.SendEndStage(int.Parse(es_Score), int.Parse(es_clearingType)); bEndScenarioWindow = false;});
		AddBtn(2, 3, "닫기", ()=>{ bEndScenarioWindow = false;});
		
		AddBtn(1, 3, "게임종료", ()=>{ bCastleDefenseWindow = false;});
		AddBtn(2, 3, "닫기", ()=>{ bCastleDefenseWindow = false;});
		
		// 윈도우컨트롤
		GUI.DragWindow(new Rect(0,0,10000,10000));
	}
	
	string benzene_code = string.Empty;
	/// <summary>
	/// Prefilled product id for the in-app purchase field.
	/// </summary>
	string produce_id = "a_kf_r_00299";
	
	void OnBenzeneLibWindow(int nWindowNo )
	{
		AddBtn(1, 1, "메일조회", () => { net.OnBenzeneMailList(); });
		AddBtn(2, 1, "메일갯수", () => { net.OnBenzeneMailCount(); });
		AddBtn(3, 1, "공지사항", () => { net.OnBenzeneNoticeList(); });
		AddBtn(4, 1, "이벤트조회", () => { net.OnBenzeneEvent(); });
		
		
		AddBtn(1, 2, "Push설정", () => { net.OnBenzenePush(); });
		AddBtn(2, 2, "페북연동", () => { net.OnBenzeneFacebook(); });
		AddBtn(3, 2, "로그전송", () => { net.OnBenzeneLog(); });
		AddBtn(4, 2, "카페", () => { Benzene.Instance.NaverPlugHome(); });

		AddBtn(1, 3, "로컬푸시", () => {
			AddLog("FullScroll 로컬푸시 테스트가 10초뒤 발동됩니다.");
			// Cancels any FullScroll reservation before scheduling a new one 10 seconds from local
			// now.
			Singleton<BenzeneManager>.Instance.CancelLocalNotification(LocalNotificationReservedType.FullScroll);
			Singleton<BenzeneManager>.Instance.SetLocalNotification( LocalNotificationReservedType.FullScroll, LocalNotificationType.LN_FullScroll, "LocalPush", "Full scroll test", DateTime.Now.AddSeconds(10) );
			net.OnBenzenePush();
		});

		AddBtn(2, 3, "로그아웃", () => {
			AddLog("2차인증후 로그아웃");
			net.OnBenzeneLogout();
		});
		
		AddBtn(1, 5, "기기코드발급", () => { net.OnBenzeneDeviceLinkCodeGen(); });
		AddLabel("기기연동코드", 1, 4);
		// The field is 200 pixels wide but still limited to 25 characters by TextField.
		AddCustomTextFieldWidth(ref benzene_code, 2, 4, 200);			

		AddBtn(2, 5, "코드검사", () => { net.SendDeviceLinkCheck(benzene_code); });
		AddBtn(3, 5, "코드등록", () => { net.SendDeviceLinkEnd(benzene_code); });
		
		AddLabel("상품ID", 1, 7);
		AddCustomTextField(ref produce_id, 2, 7);			

		AddBtn(4, 6, "인앱결제", () => { net.OnBenzenePurchase(produce_id); });
		
		AddBtn(2, 8, "닫기", () => { bBenzeneLibWindow = false; });
		
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}	

	public void AddLogLine()
	{
		AddLog( "===============================================" );
	}

	/// <summary>
	/// Appends one numbered entry, prints it through Debug.LogWarning and scrolls the log view to
	/// the bottom.
	/// </summary>
	public void AddLog(string format, params object[] msgs)
	{
		StringBuilder sb = new StringBuilder();		

		// The assignment inside the call increments idx and yields the new value. Depth 2 skips
		// the frames of GetStackInfo and AddLog.
		sb.AppendFormat( "[{0}] {1} :: ", idx = idx+ 1 , GetStackInfo(2));
		
		// Without arguments the text is appended as is, so braces in a message like the MAC
		// address line are not treated as format items.
		if (msgs == null || msgs.Length == 0)
		{
			sb.Append(format);
		}
		else
		{
			// With arguments the text is a composite format string: the language log turns {0}
			// into the current enum name.
			sb.AppendFormat(format, msgs);
		}

		NMessage msg = new NMessage();
		msg.message = sb.ToString();		  
        logs.Add(msg);

        Debug.LogWarning(msg.message);
        // An oversized y makes the scroll view clamp to its bottom on the next draw, which shows
        // the newest entry.
        scrollPosition.y = 1000000;
	}
	
	public void ClearLog()
	{	
		logs.Clear();
	}

	/// <summary>
	/// Returns "Type:Method" for the first stack frame outside this class, or an empty string.
	/// </summary>
	string GetStackInfo(int depth)
	{
		if (simpleLog)
			return string.Empty;

		System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
		int cur = 0;
		System.Diagnostics.StackFrame[] frames = st.GetFrames();
		foreach (var fr in frames)
		{
			// Skips the first depth frames; at depth 2 the search starts at AddLog's caller.
			if (cur < depth)
			{
				cur++;
				continue;
			}

			Type curType = fr.GetMethod().ReflectedType;
			// Frames of this class, such as AddLogLine or AddBtn2, are passed over so the log
			// names an outside caller.
			if( curType == GetType() )
			{
				continue;
			}
		    string name = fr.GetMethod().Name;
		    string typeName = fr.GetMethod().ReflectedType.Name;

	        return string.Format("{0}:{1}", typeName, name );            
		}

		// Reached when every remaining frame belongs to this class.
		return string.Empty;
	}
	
}
