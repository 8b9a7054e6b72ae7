/*
 * Shows queued achievement messages one at a time by fading a panel in, holding it for each
 * message's visibleTime and fading it out. AddMessage only enqueues. The showMessage coroutine
 * started in Start polls the queue every frame. _processing marks a message as on screen so the
 * Android back button can skip it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UI_AchievementComplete : UIBase
{
	public UIPanel panel;
	
	public UILabel labelMessage;

	public class MessageData
	{
		public string message;
		public float visibleTime;
	}

	/// <summary>
	/// Filled by AddMessage and drained in order by showMessage.
	/// </summary>
	Queue<MessageData> msgQueue_ = new Queue<MessageData>();

	// 먼저 큐에 처리하라고 요청이 들어온 것을 재생해서 비워준다. 큐가 비어있으면 다음 요청이 오더라도 실행시켜준다.
	IEnumerator showMessage()
	{
		while (true)
		{
			if (msgQueue_.Count == 0)
			{
				yield return null;
			}
			else
			{
				_processing = true;

				MessageData msgData = msgQueue_.Dequeue();
				labelMessage.text = msgData.message;

				Singleton<UIAlphaProcessor>.Instance.Remove(panel.gameObject);
				Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0.0f, 1.0f, 8.0f, null);

				yield return new WaitForSeconds(msgData.visibleTime);
	
				Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1.0f, 0.0f, 8.0f, new UIAlphaProcessor.AlphaComplete(hideComplete));

				yield return new WaitForSeconds(0.14285715f);
			}
		}
	}

	void hideComplete(UIRect ui, float alpha)
	{
		_processing = false;
	}

	void Start()
	{
		StartCoroutine(showMessage());
	}

	public void AddMessage(string msg, float visibleTime)
	{
		MessageData msgData = new MessageData();
		msgData.message = msg;
		msgData.visibleTime = visibleTime;
		
		msgQueue_.Enqueue(msgData);
	}

	bool _processing = false;

	public override bool AndroidBackButton()
	{
		if ( false == _processing )
			return false;

		// Restarting the coroutine drops the current message while queued ones still play.
		StopAllCoroutines();
		Singleton<UIAlphaProcessor>.Instance.Remove(panel.gameObject);
		panel.alpha = 0.0f;
		_processing = false;
		StartCoroutine(showMessage());
		return true;
	}
}
