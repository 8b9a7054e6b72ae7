/*
 * Plays a flipbook on a UISprite. The tween factor picks an entry of spriteNameList, which becomes
 * the sprite's name, optionally followed by MakePixelPerfect.
 */
using UnityEngine;

/// <summary>
/// Tween the sprite through a list of sprite names.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Sprite Animation")]
public class TweenSpriteAnimation : UITweener
{
    private UISprite sprite;
    
    public string[] spriteNameList;

    public bool makePixelPerfect = true;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (spriteNameList == null || spriteNameList.Length <= 0)
            return;
        int count = spriteNameList.Length;
        int finalIndex = count - 1;
        // Lerp maps the factor 0..1 onto 0..count, so each name gets an equal share of the run.
        // With 4 names, factor 0.6 gives 2.4, truncated to 2; factor 1 gives 4, which is clamped
        // to the last index 3.
        int frameNum = (int)Mathf.Lerp(0, count, factor);

        frameNum = Mathf.Clamp(frameNum, 0, finalIndex);
        setSprite(frameNum);
    }

    private void setSprite(int frameNum)
    {
        if (spriteNameList == null || spriteNameList.Length <= 0 || frameNum < 0 || frameNum >= spriteNameList.Length)
        {
            return;
        }

        // The UISprite is looked up lazily; if there is none, the tween disables itself rather
        // than retrying every frame.
        if (null == sprite)
        {
            sprite = gameObject.GetComponent<UISprite>();
            if (null == sprite)
            {
                enabled = false;
                return;
            }
        }
        
        sprite.spriteName = spriteNameList[frameNum];
        if (makePixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
    }
}
