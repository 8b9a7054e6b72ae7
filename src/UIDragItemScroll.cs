/*
 * Drag item variant that alternates between two sprites by index parity and ignores drag start and
 * stop.
 */
using UnityEngine;

public class UIDragItemScroll : UIDragItem
{
    public override void OnUpdateAppearance(int index)
    {
        _index = index;
        SetSpriteName(this.spriteName, index);
    }

	public override void OnStartDrag()
	{
	}

	public override void OnStopped()
	{
	}

    protected override void SetSpriteName(string prefixSpriteName, int index)
    {
        UISprite sprite = GetComponent<UISprite>();
        // The prefix argument is ignored: even indices show spriteName and odd ones show
        // stoppedSpriteName. For example, index 4 shows spriteName.
        sprite.spriteName = index % 2 == 0 ? this.spriteName : this.stoppedSpriteName;
        sprite.MakePixelPerfect();
    }

    public int GetIndex()
    {
        return _index;
    }
}
