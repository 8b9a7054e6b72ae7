/*
 * Tooltip that sizes its background to the label plus margins, moves itself above a target object
 * and plays show and hide tweens through an optional TweensPlayer.
 */
using UnityEngine;

public class UI_Tooltip : UIBase
{
    public UISprite imageTooltipBG;
    public UILabel label;
    public int marginWidth;
    public int marginHeight;
    public Vector2 tooltipOffset;

    public bool active = false;
    public bool calcViewSize = true;

    public void SetText( GameObject target, string text )
    {
        label.text = text;

        imageTooltipBG.width  = label.width + marginWidth;
        imageTooltipBG.height = label.height + marginHeight;

        transform.position = target.transform.position;

        // Raises the tooltip by half its background height so it sits above the target, then adds
        // the configured offset.
        Vector3 position = transform.localPosition.Add( tooltipOffset.x, imageTooltipBG.height * 0.5f + tooltipOffset.y, 0f );
        
		if( calcViewSize == true )
		{
			float xFinalPos = Mathf.Abs( position.x ) + imageTooltipBG.width * 0.5f;
			if( xFinalPos > 360f )
			{
				// Pulls the tooltip back inside 360 units of the center, plus a 10-unit gap; for
				// example x 300 and width 200 give an outer edge of 400 and xGap -50, so x becomes
				// 250.
				float xGap = (360.0F - xFinalPos) - 10.0F;
				if( position.x > 0f )  position.x += xGap;
				else position.x -= xGap; 
			}
		}

        transform.localPosition = position;

        Show();
        gameObject.SetActive( true );
    }

    void Show()
    {
        TweensPlayer tweenPlayer = GetComponent<TweensPlayer>();

        if( tweenPlayer != null )
            tweenPlayer.PlayTween_Children( UITweener.ActionType.Show );

        active = true;
    }

    public void Hide()
    {
        // Hiding is skipped when already hidden, and OnEnable sets active again through Show.
        if( active == false )
            return;

        TweensPlayer tweenPlayer = GetComponent<TweensPlayer>();

        if( tweenPlayer != null )
            tweenPlayer.PlayTween_Children( UITweener.ActionType.Show, true );

        active = false;
    }

    public void OnEnable()
    {
        Show();
    }
}
