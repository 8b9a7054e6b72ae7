/*
 * Rebuilds the client's mission and in-app event lists from a group-event reply. The JSON payload
 * is a dictionary of event objects, and each object's "grouptype" decides which list it joins.
 * Each object is round-tripped through the JSON writer and reader so it becomes a typed
 * MissionEvent or InAppEvent. After parsing, the code dispatches the event-changed signal, marks
 * the group event as received on the lobby game mode if that mode is current, and refreshes the
 * global menu's event button if that UI exists.
 */
using System.Collections.Generic;

namespace BenzeneCallBack
{
   public class BenzeneGetClientGroupEvent : Benzene.IBenzeneCallback
	{
		public void OnCallback( BenzeneResult result, string data )
        {
			if(!result.IsSuccess())
            {
				return;
            }

			// An empty payload returns before the lists are cleared, so the previously loaded
			// events stay in place.
			if(string.IsNullOrEmpty(data))
            {
				return;
            }

			Singleton<NetDataManager>.Instance.ClientEvent.missionevent.Clear();
			Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Clear();
			Dictionary<string, object> dictionary = JsonFx.Json.JsonReader.Deserialize<Dictionary<string , object>>(data);
			Dictionary<string, object>.Enumerator enumerator = dictionary.GetEnumerator();
			while(enumerator.MoveNext())
            {
				Dictionary<string , object> dataDic = enumerator.Current.Value as Dictionary<string, object>;
				// Entries without a "grouptype" key are skipped and not added to either list.
				if(! dataDic.ContainsKey("grouptype"))
                {
					continue;
                }
				int eventGroupType = (int)dataDic["grouptype"];
				switch( (BenzeneClientEvent.EventGroupType)eventGroupType)
				{
				case BenzeneClientEvent.EventGroupType.Mission:
					{
						string jsonString = JsonFx.Json.JsonWriter.Serialize(dataDic);
						var missionEvent = JsonFx.Json.JsonReader.Deserialize<MissionEvent>( jsonString );
						Singleton<NetDataManager>.Instance.ClientEvent.missionevent.Add( missionEvent);
					}
					break;
				case BenzeneClientEvent.EventGroupType.GameShop:
				// GameShop and InApp groups both deserialize as InAppEvent and share one list.
				case BenzeneClientEvent.EventGroupType.InApp:
				{
						string jsonString = JsonFx.Json.JsonWriter.Serialize(dataDic);
						var inAppEvent = JsonFx.Json.JsonReader.Deserialize<InAppEvent>( jsonString );
						Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Add( inAppEvent);
				}
					break;
				}
            }

			Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener.Dispatch();

			GameModeLobby gamemode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
			if(gamemode != null)
            {
				gamemode.SetReceiveEventData( GameModeLobby.LobbyEventType.GroupEvent);
            }

			UI_GlobalMenu ui = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
			if(ui != null)
            {
				ui.EventButtonUpdate();
            }
		}

    }
	

}
