using UnityEngine;

namespace BenzeneCallBack
{
	public class BenzeneConnectSocketCallBack : Benzene.IBenzeneCallback
	{
		class ImportantNotice
		{
			public int type;
			public ContentData contentdoc;
		}

		class ContentData
		{
			public string text;
		}

		public void OnCallback(BenzeneResult result, string data)
		{
			if (BenzeneErrorMsg.CheckResult(result))
			{
				return;
			}
			try
			{
				ImportantNotice importantNotice = JsonFx.Json.JsonReader.Deserialize<ImportantNotice>(data);
				if (importantNotice == null || importantNotice.contentdoc == null) return;
				
                UI_PopupNotice ui = Singleton<UIManager>.Instance.GetUI<UI_PopupNotice>("PopupNotice");                
				if(null == ui)
				{
					ui = Singleton<UIManager>.Instance.CreateUI<UI_PopupNotice>("PopupNotice", true, true, Singleton<UIManager>.Instance.topStageWindowUI.transform, true);
				}
				
				if(null != ui)
				{
					ui.AppendNotice(importantNotice.contentdoc.text);
				}
			}
			catch(JsonFx.Json.JsonDeserializationException e)
			{
#if (UNITY_EDITOR)
				Debug.LogError(string.Format("JsonDeserializationException:{0}", e));
#endif
			}
			
		}
	}
}
