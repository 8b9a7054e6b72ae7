/*
 * Switches a sprite between the colour it had at Awake and colorUnequip, either through the tween
 * or at once.
 */
using UnityEngine;

public class UIChangeColor : MonoBehaviour {

    public UISprite spriteEffect;
    public Color colorUnequip;
	public TweenColor tweenColor;

    Color colorDefault;
    bool changeColor = false;
    public bool smooth = true;

    void Awake() {
        this.colorDefault = this.spriteEffect.color;
    }

    public void SetColor(bool color)
    {
        // Repeated calls with the same state do nothing, and because changeColor starts false, a
        // first SetColor(false) is ignored.
        if (changeColor == color)
            return;

        this.changeColor = color;
        
		if( smooth)
		{
			if (this.changeColor)
			{
				this.tweenColor.from = this.colorDefault;
				this.tweenColor.to = this.colorUnequip;
			}
			else
			{
				this.tweenColor.from = this.colorUnequip;
				this.tweenColor.to = this.colorDefault;
			}

			tweenColor.ResetToBeginning();
			tweenColor.PlayForward(0);
		}
		else
		{
			if (this.changeColor)
			{
				// The instant switch keeps the sprite's current alpha.
				this.colorUnequip.a = this.spriteEffect.color.a;
       			this.spriteEffect.color = this.colorUnequip;
			}
			else
			{
				this.spriteEffect.color = this.colorDefault;
			}
		}
    }
}
