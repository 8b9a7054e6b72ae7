/*
 * Shows a wave number in a label and removes itself after _destroyTime seconds: through the UI
 * manager if it holds this UI, otherwise by destroying its own object.
 */
using UnityEngine;

public class UI_DefWaveNumber : UIBase 
{
	[SerializeField] private UILabel _labelWaveNumber;
	[SerializeField] private float _destroyTime = 1f;
	
	public void Initialize(int waveNumber)
	{
		_labelWaveNumber.text = waveNumber.ToString();
		Invoke("destroySelf", _destroyTime);
	}
	void destroySelf()
	{
		if(Singleton<UIManager>.Instance.GetUI<UI_DefWaveNumber>() != null)
		{
			Singleton<UIManager>.Instance.DestroyUI(GDEUIType.DefWaveNumber.ToString());
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
