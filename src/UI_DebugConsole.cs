/*
 * On-screen debug log that exposes itself through a static Instance set in Awake. HandleLog
 * prefixes each entry with a color code chosen by log type. It adds the stack trace as a second
 * line only for errors and exceptions. Print adds messages to a queue under a lock.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DebugConsole : UIBase
{
	public static UI_DebugConsole Instance { get; private set; }	
	public static bool _initlilaized = false;
	
	public UITextList textList;
	public int maxMessageCount = 30;
	
	LinkedList<string> _queue = new LinkedList<string>();
	
	void Awake()
	{
		Instance = this;
		_initlilaized = true;
		
		// textList 에서 너무 많은 메시지가 쌓이지 않도록 처리
		textList.paragraphHistory = maxMessageCount;
	}
	
	void HandleLog(string logString, string stackTrace, LogType type)
	{
        // 나머지 메세지는 자체 디버그가 아니라 유니티에서 특별한 메시지
        // 유니티에서 인식할 수 없는 특수문자가 입력되면 다시 문제 생김.
        if(logString.StartsWith ("[Singleton]") == true) return;
		
		// 로그 색깔
		string message = "[FFFFFF]";
        // Plain logs keep the white prefix, and asserts also get the word Assert in front of the
        // text.
        switch (type)
        {
            case LogType.Log:
				break;
			
            case LogType.Assert:
                message = "[FF8888]Assert ";
				break;
				
			case LogType.Error:
			case LogType.Exception:
                message = "[FF0000]";
				break;

			case LogType.Warning:
				message = "[FFFF00]";
				break;
		}

		AddMessage(message + logString);

		if(stackTrace != null && stackTrace.Length > 0)
		{
			if(type == LogType.Error || type == LogType.Exception) {
				AddMessage("[FF5555]" + stackTrace);
			}
		}
	}
	
	void AddMessage(string message)
	{
		textList.Add(message);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Print(string message)
	{
		lock(_queue)
		{
			_queue.AddLast(message);
		}
	}
}
