/*
 * Handles the reply to an attendance-event check. It first tells the lobby game mode, if that is
 * the current mode, that the reply arrived, even when the call failed. On success it rebuilds the
 * client's list of newly received attendance events from the "attendevent" object in the JSON
 * payload.
 */
using System.Collections.Generic;

namespace BenzeneCallBack
{
   public class BenzeneCheckAttendEvent : Benzene.IBenzeneCallback
	{
		public void OnCallback( BenzeneResult result, string data )
        {
			GameModeLobby gamemode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
			if(gamemode != null)
            {
				gamemode.SetReceiveEventData( GameModeLobby.LobbyEventType.CheckAttendEvent);
            }

			if(!result.IsSuccess())
            {
				return;
            }

			// The list is cleared before parsing, so a successful reply with no "attendevent" key
			// leaves it empty.
			Singleton<NetDataManager>.Instance.ClientEvent.receivedNewAttendEvent.Clear();
			Dictionary<string, object> dictionary = JsonFx.Json.JsonReader.Deserialize<Dictionary<string , object>>(data);
			if(dictionary.ContainsKey("attendevent"))
			{
				Dictionary<string,object> dataDic = (Dictionary<string, object>)dictionary["attendevent"];
				Dictionary<string, object>.Enumerator dataEnumerator = dataDic.GetEnumerator();

				while(dataEnumerator.MoveNext())
                {
					var value = dataEnumerator.Current.Value;
					string jsonString = JsonFx.Json.JsonWriter.Serialize(value);
					// Each loose dictionary value is written back to JSON and read again as a
					// typed AttendEvent, and only entries with sendrewardflag set are kept.
					var result2 = JsonFx.Json.JsonReader.Deserialize<AttendEvent>( jsonString );
					if (result2.sendrewardflag)
						Singleton<NetDataManager>.Instance.ClientEvent.receivedNewAttendEvent.Add( result2);

				}
			}
        }
    }

}
