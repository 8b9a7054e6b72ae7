/*
 * Toast popup that shows one message at a time and destroys itself after duraionTime seconds. The
 * static Meesage overloads reuse the existing toast or create one, so a new message replaces the
 * text, restarts the timer and replays the fade-in tween.
 */
using UnityEngine;

public class UI_ToastMessage : UIBase
{
    public UILabel labelText;
    public UITweener tweenAlpha;

    public bool pause = false;
    public float elapseTime = 0f;
    public float duraionTime = 3f;

    public void Update()
    {
        if( pause == true )
            return;

        elapseTime += Time.deltaTime;

        if( duraionTime > elapseTime )
            return;

        DestroySelf();
    }

    public void DestroySelf()
    {
        // Setting pause stops Update from requesting destruction again while the UI is being
        // removed.
        pause = true;
        Singleton<UIManager>.Instance.DestroyUI( "ToastMessage" );
    }

    public void AddMessage( string message )
    {
        labelText.text = message;

        elapseTime = 0f;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    
    static public void Meesage( int textID, params object[] args )
    {
        UI_ToastMessage toastMessage = Singleton<UIManager>.Instance.GetOrCreateUI<UI_ToastMessage>( "ToastMessage", true, true );

        if( null == toastMessage )
            return;

        // Formats text resource textID with args; the terms screen, for example, passes year,
        // month and day.
        string message = Singleton<GameDataManager>.Instance.textDataHandler.GetText( textID, args );
        
        toastMessage.AddMessage( message );
    }

    static public void Meesage( string msg )
    {
        UI_ToastMessage toastMessage = Singleton<UIManager>.Instance.GetOrCreateUI<UI_ToastMessage>( "ToastMessage", true, true );

        if( null == toastMessage )
            return;

        toastMessage.AddMessage( msg );
    }
}
