/*
 * Drag item variant that numbers its sprites from index + 1 and always draws through the UISprite.
 * It records its Y position at Init, restores it on drag start, and raises the item 4 units above
 * it when stopped.
 */
using UnityEngine;
using ProjectA;

public class UIDragItemRank : UIDragItem
{
	private float _localY;

    public override void Init()
    {
        base.Init();

		// This Y is the baseline for both drag positions, so Init must run while the item sits at
		// its resting height.
		_localY = this.transform.localPosition.y;
    }

    protected override void SetSpriteName(string prefixSpriteName, int index)
    {
        UISprite sprite = GetComponent<UISprite>();
        sprite.spriteName = prefixSpriteName + Util.GetZeroNumberString(index + 1, this.zeroCount) + "_Img";
		sprite.MakePixelPerfect();
    }

	public override void OnStartDrag()
	{
        base.OnStartDrag();
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, this._localY, this.transform.localPosition.z);
	}

	public override void OnStopped()
	{
        base.OnStopped();
        SetSpriteName(this.stoppedSpriteName, _index);
		// The offset is always taken from _localY, so repeated stops do not push the item higher
		// each time.
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, this._localY + 4f, this.transform.localPosition.z);
	}
}
