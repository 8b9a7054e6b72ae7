/*
 * Shows the state of an SNS connection. Refresh marks the popup as a refresh and sets its text.
 * Connected or Failed then picks a result text based on that mark and destroys the UI after 0.5 or
 * 1 second of unscaled time.
 */
using System.Collections;

public class UI_SnsConnecting : UIBase
{
	public UILabel labelConnecting;
	private bool _refresh;
	public void Refresh()
	{
		this._refresh = true;
		this.labelConnecting.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31067);
	}
	public void Connected()
	{
		if (this._refresh)
		{
			this.labelConnecting.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31068);
		}
		else
		{
			this.labelConnecting.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3035);
		}
		base.StartCoroutine(this.DestroySelf(0.5f));
	}
	public void Failed()
	{
		if (this._refresh)
		{
			this.labelConnecting.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31069);
		}
		else
		{
			this.labelConnecting.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3036);
		}
		base.StartCoroutine(this.DestroySelf(1f));
	}
	public IEnumerator DestroySelf(float time)
	{
		yield return this.WaitForSecondsByUnscaledTime(time);
		Singleton<UIManager>.Instance.DestroyUI("SnsConnecting");
		yield break;
	}
	public IEnumerator WaitForSecondsByUnscaledTime(float time)
	{
		float sumTime = 0f;
		// Adds each frame's unscaled delta after yielding; e.g. a 0.5 second wait at 0.2 per frame
		// ends after three frames, at 0.6.
		while (sumTime < time)
		{
			yield return null;
			sumTime += TimeManager.GetUnscaledDeltaTime();
		}
		yield break;
	}
}
