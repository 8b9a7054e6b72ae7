using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

namespace BenzeneCallBack
{
    public class InitializeCallback : BenzeneDefaultCallback
    {
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess()) // 초기화 성공
            {
                Singleton<BenzeneManager>.Instance.IsInit = true;
                Singleton<BenzeneManager>.Instance.StartDeviceLogin(new BenzeneCallBack.DeviceLoginCallback());
                string zone = Benzene.Instance.GetConfigData("zone");
                Singleton<GameFramework>.Instance.SetVersion(
                    "KF_" + zone.ToString() +
                    "_" + Application.version.ToString() +
                    "." + Singleton<PatchManager>.Instance.ResourceVersion.ToString()
                    );

                if (Singleton<NetManager>.Instance.tryReconnectInfo.tryReconnectType == TryReconnectType.BenzeneInit)
                {
                    Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(
                        TryReconnectType.BenzeneInit, TryReconnectState.Complete);
                }
            }
            else // 초기화 실패
            {
                Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(
                    TryReconnectType.BenzeneInit, TryReconnectState.TryReady);
            }
        }
    }

    public class DeviceLoginCallback : BenzeneDefaultCallback
    {
        public String GetStringBzBlockType(BzBlockType bzBlockType)
        {
            switch (bzBlockType)
            {
                case BzBlockType.blockType1:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31045);
                case BzBlockType.blockType2:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31046);
                case BzBlockType.blockType3:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31047);
                case BzBlockType.blockType4:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31048);
                case BzBlockType.blockType5:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31049);
                case BzBlockType.blockType6:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31050);
                case BzBlockType.blockType7:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31051);
                case BzBlockType.blockType8:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31052);
                case BzBlockType.blockType9:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31053);
                case BzBlockType.blockType10:
                    return Singleton<GameDataManager>.Instance.textDataHandler.GetText(31054);
                default:
                    return string.Empty;
            }
        }

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())  // 디바이스 인증에 성공했을 경우
            {
                Singleton<BenzeneManager>.Instance.IsDeviceLogin = true;
                Singleton<BenzeneManager>.Instance.BenzeneGetMailLists();
                Singleton<BenzeneManager>.Instance.BenzeneFaceBookInit();
                Singleton<BenzeneManager>.Instance.BenzeneGetItemsInfo();

                if (Singleton<NetManager>.Instance.tryReconnectInfo.tryReconnectType == TryReconnectType.BenzeneDeviceLogin)
                {
                    Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(
                        TryReconnectType.BenzeneDeviceLogin, TryReconnectState.Complete);
                }

                Singleton<NetManager>.Instance.SetSecretKey(Benzene.Instance.SecretKey);

                Dictionary<string, string> codedata = JsonReader.Deserialize<Dictionary<string, string>>(data);
                string getData = null;
                if (codedata.ContainsKey("ncode"))
                {
                    getData = codedata["ncode"];
                }

                if (string.IsNullOrEmpty(getData) == false)
                {
                    Singleton<BenzeneManager>.Instance.Ncode = getData;
                }
            }
            else
            {
                if (result.GetResultCode() == BenzeneConst.eResultCode.RESULT_PARAMETER_WRONG_MARKET_VERSION)
                {
                    //다운로드 경로를 얻어온다.
                    Dictionary<string, string> codedata = JsonReader.Deserialize<Dictionary<string, string>>(data);
                    string getData = null;
                    if (codedata.ContainsKey("marketurl"))
                    {
                        getData = codedata["marketurl"];
                    }

                    if (getData != null && getData.Length > 0)
                    {
                        Singleton<BenzeneManager>.Instance.MarketUrl = getData;
                    }

                    //스토어로 이동시킨다.
                    Singleton<UIManager>.Instance.MessageBox(
                        Singleton<GameDataManager>.Instance.textDataHandler.GetText(3037),
                        Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(97),
                        Singleton<UIManager>.Instance.gameObject,
                        MsgBoxYesNoType.GotoStore,
                        "OnYesGotoMarket",
                        "OnNoApplicationQuit",
                        false);
                }
                else if (result.GetResultCode() == BenzeneConst.eResultCode.RESULT_PARAMETER_WRONG_NEED_MAINTENANCE)
                {
                    Dictionary<string, string> codedata = JsonReader.Deserialize<Dictionary<string, string>>(data);

                    int remain = 0;
                    String strMsg = String.Empty;
                    String strLink = String.Empty;

                    if (codedata.ContainsKey("msg"))
                    {
                        strMsg = codedata["msg"];
                    }

                    if (codedata.ContainsKey("remainmin"))
                    {
                        int.TryParse(codedata["remainmin"], out remain);
                    }

                    if (codedata.ContainsKey("link"))
                    {
                        strLink = codedata["link"];
                    }

                    UI_MaintenanceMsgBox uiMsgbox = Singleton<UIManager>.Instance.CreateUI<UI_MaintenanceMsgBox>("MaintenanceMsgBox", true, true, null, true);
                    uiMsgbox.Initialize(strMsg, remain, strLink);
                }
                else if (result.GetResultCode() == BenzeneConst.eResultCode.RESULT_ERROR_BLOCK_ACCOUNT)
                {
                    Dictionary<string, string> codedata = JsonReader.Deserialize<Dictionary<string, string>>(data);

                    DateTime blockDate = DateTime.Now.ToUniversalTime();
                    int nblockType = 0;

                    if (codedata.ContainsKey("block"))
                    {
                        DateTime.TryParse(codedata["block"], out blockDate);
                    }

                    if (codedata.ContainsKey("btype"))
                    {
                        int.TryParse(codedata["btype"], out nblockType);
                    }

                    blockDate = blockDate.ToUniversalTime();

                    TimeSpan ts = blockDate.Subtract(DateTime.Now.ToUniversalTime());

                    //남은시간을 구한다.
                    Int64 diffSeconds = (Int64)ts.TotalSeconds;
                    Int64 diffDays = diffSeconds / 86400;
                    Int64 diffHours = (diffSeconds - (86400 * diffDays)) / 3600;
                    Int64 diffMins = (diffSeconds - (86400 * diffDays) - (3600 * diffHours)) / 60;
                    Int64 diffSec = diffSeconds - (86400 * diffDays) - (3600 * diffHours) - (60 * diffMins);

                    string txtmsg = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31043) +
                                    Singleton<GameDataManager>.Instance.textDataHandler.GetText(31044) +
                                    GetStringBzBlockType((BzBlockType)nblockType) +
                                    Singleton<GameDataManager>.Instance.textDataHandler.GetText(31055);

                    if (diffDays > 30)
                    {
                        txtmsg = txtmsg + string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31065));
                    }
                    else if (diffDays > 1)
                    {
                        txtmsg = txtmsg + string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31060), diffDays);
                    }
                    else if (diffDays > 0)
                    {
                        txtmsg = txtmsg + string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31061), diffDays, diffHours);
                    }
                    else if (diffHours > 0)
                    {
                        txtmsg = txtmsg + string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31062), diffHours, diffMins);
                    }
                    else if (diffMins > 0)
                    {
                        txtmsg = txtmsg + string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31063), diffMins);
                    }
                    else
                    {
                        txtmsg = txtmsg + string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31064));
                    }

                    txtmsg = txtmsg + Singleton<GameDataManager>.Instance.textDataHandler.GetText(31324);
                    Singleton<UIManager>.Instance.MessageBox(txtmsg, Singleton<UIManager>.Instance.gameObject, "OnNoApplicationQuit", false);
                }
                else
                {
                    Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(
                        TryReconnectType.BenzeneDeviceLogin, TryReconnectState.TryReady);
                }
            }
        }
    }

    public class ValrarixLoginRecvData
    {
        public string authname;           // 인증 대상
        public string authcode;           // 에이전트 인증 정보
        public string playerid;           // 에이전트 인증 정보
        public long timestamp;            // 서명 인증 시간
        public string salt;               // 서명 인증 솔트 정보
        public string url;                // 서명 인증 경로 정보
        public string signature;          // 에이전트 인증. 에이전트 인증 및 에이전트 인증 정보
    }

    public class ValrarixLoginCallback :  BenzeneDefaultCallback
    {
        //Called when operation complete
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            Singleton<BenzeneManager>.Instance.IsTryValrarixLogin = true;
            if(result.IsSuccess())
            {
                cCG_VALRARIX_LOGIN_REQ packet = new cCG_VALRARIX_LOGIN_REQ();
                packet.lmid = Benzene.Instance.LoginMappingId;
                BzAuthType type = BzAuthType.pc;

#if UNITY_ANDROID
#if UNITY_ANDROID && NATIVE_BILLING
				type = BzAuthType.googlecode;
#endif		
#endif
                packet.authtype2 = (sbyte)type;
                packet.authtoken2 = data;
                Singleton<NetManager>.Instance.SendPacket(
                                                         ePacketOpcode.CG_VALRARIX_LOGIN_REQ,
                                                         ePacketOpcode.GC_VALRARIX_LOGIN_RES,
                                                         packet,
                                                         false
                                                         ); 
            }
            else
            {
                //최초에 게임을 시작해서 유저 데이터가 없으면 게임 생성 팝업을 띄운다.
                if (!Singleton<NetDataManager>.Instance.isExistMyAccount)
                {
                    UI_SignUp ui = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true, true, null, true);
                    ui.OnCloseEventListener += this.SendPacketCreateAccount;
                }
            }
        }

        
        private void SendPacketCreateAccount(string playerName)
        {
            cCG_USER_CREATE_GAME_DATA_REQ packet = new cCG_USER_CREATE_GAME_DATA_REQ();
            packet.playerName = playerName;
            packet.lang = Singleton<LocalizeManager>.Instance.GetLanguageTag();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ, ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES, packet, true);

            Singleton<NetDataManager>.Instance.creatingPlayerId = playerName;
        }
    }

    public class BenzeneAuthCheckCallBack : BenzeneDefaultCallback
    {
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if(result.IsSuccess())
            {
                
            }
            else
            {
                if(result.GetResultCode() == -1)
                {
                    return;
                }
                
                string msg = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(129);
                Singleton<UIManager>.Instance.MessageBox(msg, Singleton<UIManager>.Instance.gameObject, "OnRestartGame", false);
            }
        }
    }

    public class BenzeneGetMailListCallBack : BenzeneDefaultCallback
    {
        private UI_MailBox.TabMailBoxType tabMailBoxType;
        private int count;

        public BenzeneGetMailListCallBack(UI_MailBox.TabMailBoxType tabMailBoxType, int count)
        {
            this.tabMailBoxType = tabMailBoxType;
            this.count = count;
        }

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                int mailCount = 0;

                if (!string.IsNullOrEmpty(data))
                {
                    long lastTimestamp = 0;

                    Dictionary<string, MailInfo> mailData = JsonReader.Deserialize<Dictionary<string, MailInfo>>(data);
                    Dictionary<long, MailInfo> dicMail;
                    if (Singleton<NetDataManager>.Instance.dicMailLists.TryGetValue(tabMailBoxType, out dicMail))
                    {
                        foreach (var item in mailData)
                        {
                            long rid = long.Parse(item.Key);
                            if (dicMail.ContainsKey(rid))
                            {
                                dicMail[rid] = item.Value;
                            }
                            else
                            {
                                dicMail.Add(rid, item.Value);
                            }

                            mailCount++;
                        }

                        if (dicMail.Count > 0)
                        {
                            lastTimestamp = dicMail.Keys.Last();
                        }
                    }

                    count = count - mailCount;
                    if (count > 0)
                    {
                        Singleton<BenzeneManager>.Instance.BenzeneGetMailList(tabMailBoxType, count, (int)lastTimestamp);
                        return;
                    }
                    else if (count == 0)
                    {
                        UI_MailBox uiMailBox = Singleton<UIManager>.Instance.GetUI<UI_MailBox>("MailBox");
                        if (uiMailBox != null)
                        {
                            uiMailBox.OnRefreshMailBox();
                        }
                        
                        UI_GlobalMenu ui = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
                        if (null != ui)
                            ui.OnChangeMailCountListener();
                    }
                }
            }
            else
            {
            }
        }

    }

    public class BenzeneGetMailCountCallBack : BenzeneDefaultCallback
    {

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                if (!string.IsNullOrEmpty(data))
                {
                    Dictionary<string, Dictionary<string, int>> mailData = JsonReader.Deserialize<Dictionary<string, Dictionary<string, int>>>(data);

                    int mailCount_system = 0;
                    int mailCount_friend = 0;

                    foreach (var item in mailData)
                    {
                        eMailType eType = (eMailType)int.Parse(item.Key);

                        foreach (var item2 in item.Value)
                        {
                            //type2로 이뤄진 1. 우편 2. 전체친구
                            if (eType == eMailType.MailType_System || eType == eMailType.MailType_CastleDefenseResult)
                                mailCount_system += item2.Value;
                            else if (eType == eMailType.MailType_FacebookFriend_Scroll || eType == eMailType.MailType_FacebookFriend_Gold || eType == eMailType.MailType_GameFriend_Gold || eType == eMailType.MailType_FacebookFriend_UnsealingTheme)
                                mailCount_friend += item2.Value;
                        }
                    }

                    Singleton<NetDataManager>.Instance.ClearMailList();
                    if (mailCount_system > 0)
                    {
                        Singleton<BenzeneManager>.Instance.BenzeneGetMailList(UI_MailBox.TabMailBoxType.MailBoxReward, mailCount_system, 0);
                    }

                    if (mailCount_friend > 0)
                    {
                        Singleton<BenzeneManager>.Instance.BenzeneGetMailList(UI_MailBox.TabMailBoxType.MailBoxFriend, mailCount_friend, 0);
                    }
                }
            }
            else
            {
            }
        }

    }

    public class BenzenePurchaseCallback : BenzeneDefaultCallback
    {
        public class CurrencyData
        {
            public long paid = 0;
            public long free = 0;
        };

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                // 인앱결제 성공

                //결제에 성공한 상품 정보를 보낸다.
                cCG_INAPP_PURCHASE_REQ packet = new cCG_INAPP_PURCHASE_REQ();
                packet.nStoreID = Singleton<GameDataManager>.Instance.storeDataHandler.GetStoreDataId(Singleton<NetDataManager>.Instance.Store.purchasedProductId);
                Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_INAPP_PURCHASE_REQ, ePacketOpcode.GC_INAPP_PURCHASE_RES, packet, false);

                UI_CommonReceiveItem ui = Singleton<UIManager>.Instance.CreateCommonReceiveItem();
                if (ui != null)
                {
                    ui.Init(Singleton<GameDataManager>.Instance.storeDataHandler.GetStoreDataByProductName(Singleton<NetDataManager>.Instance.Store.purchasedProductId));
                }

                if (!string.IsNullOrEmpty(data))
                {
                    //{"1":{"paid":0,"free":55}}
                    //1:무상, 2:유상, 3:소모 등
                    Dictionary<string, CurrencyData> currencyData = JsonReader.Deserialize<Dictionary<string, CurrencyData>>(data);

                    CurrencyData myCurrencyData = null;
                    if (currencyData.ContainsKey("1"))
                    {
                        myCurrencyData = currencyData["1"];
                        Singleton<PlayDataManager>.Instance.UserData.SetRuby(myCurrencyData.paid + myCurrencyData.free);
                    }

                    string savedToken = BzAdjustEventToken.GetStoreTokenByStoreId(packet.nStoreID);
                    if (!string.IsNullOrEmpty(savedToken))
                    {
                        StoreData data2 = Singleton<GameDataManager>.Instance.storeDataHandler.GetStoreData(packet.nStoreID);
                        if (data2 != null)
                        {
                            Benzene.Instance.AdjustPurchaseEvent(savedToken, Singleton<NetDataManager>.Instance.Store.purchasedProductId, "USD", data2.price / 100.0);

                            Dictionary<string, object> dicParam = new Dictionary<string, object>();
                            Benzene.Instance.FacebookLogPurchase(data2.price / 100.0F, "USD", dicParam);
                        }
                    }

                    // 이벤트 요청
                    Singleton<BenzeneManager>.Instance.GetEvent();

                    Singleton<BenzeneManager>.Instance.GetClientGroupEvent((int)BenzeneConst.eCLIENTGROUPEVENT_EGROUPTYPE.GLT_USER, 0, 0);
                }
            }
            else
            {
                // 인앱결제 실패
                // 인앱구매 취소는 메시지를 띄우지 않는다.
                
                int[] id = {
                    -1005, 
                };
                
                bool exists = true;
                for (int i = 0; i < id.Length; i++)
                {
                    if (result.GetResultCode() == id[i])
                    {
                        exists = false;
                        break;
                    }
                }

                if (exists == true)
                {
                    Singleton<UIManager>.Instance.MessageBox(
                        Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage((int)MessageData.ePURCHASE_FAIL));
                }
                
            }
        }
    }

    public class BenzeneGetItemListCallback : BenzeneDefaultCallback
    {
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                // 마켓에 있는 여러 아이템을 받아옴
                MarketItemData[] itemArray = JsonReader.Deserialize<MarketItemData[]>(data);
                if (itemArray != null)
                {
                    Dictionary<string, MarketItemData> marketItemData = Singleton<BenzeneManager>.Instance.dicMarketItemData;

                    marketItemData.Clear();
                    for (int i = 0; i < itemArray.Length; ++i)
                    {
                        if (marketItemData.ContainsKey(itemArray[i].productId) == false)
                        {
                            marketItemData.Add(itemArray[i].productId, itemArray[i]);
                        }
                    }
                }
            }
            else
            {
            }
        }
    }

    public class BenzeneSetPushCallBack : Benzene.IBenzeneCallback
    {
        public void OnCallback(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                if(Singleton<PlayDataManager>.Instance.UserData.pushList == null)
                    return;

                Dictionary<string, int> upDateData = JsonReader.Deserialize<Dictionary<string, int>>(data);
                Array enumValue = System.Enum.GetValues(typeof(ePushSlot));
				
				if((object)enumValue != null)
					foreach (var v in enumValue)
				{
						if(upDateData.ContainsKey(((int)v).ToString()) && upDateData.ContainsKey("onoff"))
						{
							int ret = upDateData["onoff"];
            			
							Singleton<PlayDataManager>.Instance.UserData.SetPush((ePushSlot)v, ret);
						}
				}
            }
            else
            {
            }
        }
    }

    public class BenzeneGetNoticeListCallBack : Benzene.IBenzeneCallback
    {
        public void OnCallback(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                GameModeLobby gameModeLobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;

                if (gameModeLobby != null)
                    gameModeLobby.SetReceiveEventData(GameModeLobby.LobbyEventType.Notice);
                
                if (!string.IsNullOrEmpty(data))
                {
                    //결과 처리
                    Singleton<PlayDataManager>.Instance.adminNoticeList = JsonReader.Deserialize<AdminNoticeList>(data);

                    if (Singleton<PlayDataManager>.Instance.startFromTitle)
                    {
                        Singleton<UIManager>.Instance.CreateUI("EventImagePopup", false, true, null, true);
                    }

                    if (Singleton<UIManager>.Instance.GetUI<UI_Shop>() != null)
                    {
                        Singleton<UIManager>.Instance.GetUI<UI_Shop>().Refresh();
                    }
                }
            }
            else
            {
            }
        }
    }

    public class BenzeneGetEventCallBack : Benzene.IBenzeneCallback
    {
        public void OnCallback(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                GameModeLobby gameModeLobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;

                if (gameModeLobby != null)
                    gameModeLobby.SetReceiveEventData(GameModeLobby.LobbyEventType.AttendEvent);
                
                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        //{"attendevent":{"0":{"todayget":false,"eidx":1,"interval":30,"attendday":5}},"timestamp":1398156047,"clientgroupevent":{"1":{"todayget":false,"totalget":false}},"gidx":63}

                        Dictionary<string, object> attendInfo = JsonReader.Deserialize<Dictionary<string, object>>(data);

                        BenzeneClientEvent eventData = Singleton<NetDataManager>.Instance.ClientEvent;

                        eventData.attendevent.Clear();
						if( attendInfo.ContainsKey("attendevent") )
						{
	                        Dictionary<string, object> inAttendevent = (Dictionary<string, object>)attendInfo["attendevent"];
	
	                        Dictionary<string, object>.Enumerator enum_attend = inAttendevent.GetEnumerator();
	                        while (enum_attend.MoveNext())
	                        {
	                            KeyValuePair<string, object> inAttend = enum_attend.Current;
	
	                            object attendInfoData = inAttend.Value;
	
	                            string attendJsonStr = JsonFx.Json.JsonWriter.Serialize((object)attendInfoData);
	
	                            AttendEvent attendData = JsonReader.Deserialize<AttendEvent>(attendJsonStr);
	
	                            eventData.attendevent.Add(attendData);
	                        }
						}

                        if (Singleton<UIManager>.Instance.GetUI<UI_Shop>())
                        {
                            Singleton<UIManager>.Instance.GetUI<UI_Shop>().Refresh();
                        }

						if( (bool)Singleton<UIManager>.Instance.GetUI<UI_ShopRuby>() )
						{
							Singleton<UIManager>.Instance.GetUI<UI_ShopRuby>().Refresh();
						}
                        UI_GlobalMenu ui = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
                        if (ui != null)
                        {
                            ui.EventButtonUpdate();
                        }

                        Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener.Dispatch();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            else
            {
            }
        }
    }

    public class BenzeneGetEventIdxCallBack : Benzene.IBenzeneCallback
    {
        //이벤트 이력 찍기
        public void OnCallback(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                if (!string.IsNullOrEmpty(data))
                {
                    //{"attendevent":[{"eidx":1},{"eidx":4}],"timestamp":1403087318,"gidx":57,
                    //"clientgroupevent":[{"eidx":0},{"eidx":5},{"eidx":7},{"eidx":8},{"eidx":20}]}
                    try
                    {
                        Singleton<NetDataManager>.Instance.ClientEvent.idxEvent = JsonReader.Deserialize<BenzeneClientEventIdx>(data);

                        Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener.Dispatch();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            else
            {
            }
        }
    }

    public class BenzeneReceiveEventItem : Benzene.IBenzeneCallback
    {
        public void OnCallback(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                //spec에 보면 결과값으로 넘어온다.
                //일일 출석, 출석 이벤트 아이템을 지급하라는 요청
                //{"eidx":36,"receiveflag":1}

                Dictionary<string, object> retItemInfo = JsonReader.Deserialize<Dictionary<string, object>>(data);

                int Eidx = -1;
                int receiveflag = 0;

                if (retItemInfo.ContainsKey("eidx"))
                {
                    Eidx = (int)retItemInfo["eidx"];
                }

                if (retItemInfo.ContainsKey("receiveflag"))
                {
                    receiveflag = (int)retItemInfo["receiveflag"];
                }

                Singleton<UIManager>.Instance.DestroyUI("LobbyInputBlock");

                //본장에선 여기선 처리하고 벤젠 우편함을 갱신한다
                //로컬에서는 이벤트 목록을 갱신하고 우편함 리스트를 받아와 이벤트 콜백에서 변경된 항목의 상품수령을 체크해준다

                UI_OperationalEvents ui = Singleton<UIManager>.Instance.GetUI<UI_OperationalEvents>();

                //보상을 받았을때
                if (ui != null && receiveflag == 1 && Eidx != -1)
                {
                    ui.receiveItem(Eidx);
                }

                Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener.Dispatch();

                //우편암 다시 가져옴
                Singleton<BenzeneManager>.Instance.BenzeneGetMailLists();
            }
            else
            {
            }
        }
    }
}
