/*
 * Stacks short messages as copies of a template label; each new one appears at the template's
 * position and pushes the older ones upward. Each message schedules a HideAlpha call, which fades
 * the oldest queued label. Hided then destroys that label and removes the whole UI once no label
 * is left. labelList holds every live label for layout and cleanup, while alphaQueue holds those
 * still waiting to fade.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UI_InstantMessage : UIBase 
{
	public UILabel labelMessage;
	public float margine = 6f;
	public float appearTime = 1.0f;
	public float visibleTime = 8.0f;
	public float hideTime = 3.0f;
	public float translateSpeed = 100.0f;

	private Vector3 _basePos;
	private List<UILabel> labelList = new List<UILabel>();
	private Queue<UILabel> alphaQueue = new Queue<UILabel>();
	

	void Awake() 
	{
		labelMessage.gameObject.SetActive(false);
		_basePos = labelMessage.transform.localPosition;
	}

	public void AddMessage(string msg) 
	{
		AddMessage(msg, visibleTime);
	}

	public void AddMessage(string msg, float duration) 
	{
		int count=0;
		UILabel newLabel = GameObject.Instantiate(labelMessage) as UILabel;
		newLabel.name = labelList.Count.ToString();
		newLabel.gameObject.SetActive(true);
		newLabel.transform.parent = labelMessage.transform.parent;
		newLabel.transform.localScale = labelMessage.transform.localScale;
		newLabel.transform.localEulerAngles = labelMessage.transform.localEulerAngles;
		// 초기 위치 세팅
		newLabel.transform.localPosition = _basePos;

		// 메시지 설정
		newLabel.text = msg;

		int moveDelta = 0;
		if(labelList.Count != 0) 
		{
			// The shift is half of each adjacent height, plus margine below. E.g. heights 31 and
			// 20 give 51/2 = 25 by integer division, so the older labels move up 31.
			moveDelta = (newLabel.height + labelList[labelList.Count - 1].height) / 2;
		}

		int panelFillCnt = labelList.Count;

		foreach(UILabel label in labelList) 
		{
			Translate labelTranslate = label.GetComponent<Translate>();
			if(null == labelTranslate) 
			{
				labelTranslate = label.gameObject.AddComponent<Translate>();
			}
			else 
			{
				// Finishing a running move first makes the new target start from the label's final
				// position, so quick messages keep their spacing.
				labelTranslate.FinishImmediately(true);
			}

			labelTranslate.Init(label.transform, new Vector3(label.transform.localPosition.x, label.transform.localPosition.y + moveDelta + margine, label.transform.localPosition.z)
			, translateSpeed, true, false, 2.0f);
			count++;
		}

		labelList.Add(newLabel);
		alphaQueue.Enqueue(newLabel);

		TweensPlayer _Tween = newLabel.gameObject.GetComponent<TweensPlayer>();
		if(_Tween != null)
		{
			_Tween.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
		}

		// With the defaults the fade starts after 8 - 3 = 5 seconds, and the call fades whichever
		// label is oldest in the queue.
		Invoke("HideAlpha", duration - hideTime);

		// Once there are 20 labels, the oldest queued one is destroyed at once.
		if(labelList.Count >= 20) 
		{
			UILabel dequeueLabel = alphaQueue.Dequeue();
			labelList.Remove(dequeueLabel);
			GameObject.Destroy(dequeueLabel.gameObject);
		}
	}

	void HideAlpha() 
	{
		if(0 == alphaQueue.Count) 
		{
			return;
		}

		UILabel label = alphaQueue.Dequeue();
		Singleton<UIAlphaProcessor>.Instance.AddUI(label, 1.0f, 0.0f, 1.0f / hideTime, Hided);
	}

	void Hided(UIRect ui, float alpha) 
	{
		labelList.Remove(ui as UILabel);
		GameObject.Destroy(ui.gameObject);

		if( 0 == labelList.Count )
		{
			Singleton<UIManager>.Instance.DestroyUI( "InstantMessage" );
		}
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();

		// 알파값 리스트에서도 제거
		if(Singleton<UIAlphaProcessor>.IsExistInstance()) 
		{
			foreach(UILabel label in labelList) 
			{
				Singleton<UIAlphaProcessor>.Instance.Remove(label.gameObject);
			}
			labelList.Clear();
			alphaQueue.Clear();
		}
	}
}
