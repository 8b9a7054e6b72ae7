/*
 * Animates a connecting label by appending dots on a repeating timer, and destroys the UI once its
 * fade-in completes.
 */
using UnityEngine;

public class UI_Connecting : UI_SceneLoading 
{
	public UILabel labelConnecting;
	private string _srcText;
	
	private int _dotCount = 0;
	public int maxDotCount = 3;
	public float animateTime = 0.2f;

    public override void Awake()
    {
        base.Awake();

		_srcText = Singleton<GameDataManager>.Instance.textDataHandler.GetText( labelConnecting.GetTextId() );

		InvokeRepeating( "UpdateTextDot", animateTime, animateTime );
	}

	void UpdateTextDot()
	{
		// With maxDotCount 3 the count cycles 1, 2, 3, 0, so the label shows one to three dots and
		// then none.
		_dotCount++;
		if( _dotCount > maxDotCount )
			_dotCount = 0;

		labelConnecting.text = _srcText;
		for( int i = 0; i < _dotCount; i++ )
			labelConnecting.text += ".";
	}

    public override void OnNotify_FadeInComplete(UIRect ui, float finalAlpha)
    {
        Singleton<UIManager>.Instance.DestroyUI("Connecting");
    }

    public override void OnNotify_FadeOutComplete(UIRect ui, float finalAlpha)
    {
    }
}
