/*
 * Plays UI appear and disappear animations from clips loaded by animation type. Awake plays every
 * non-disappear entry on its target at once. OnDisappear later plays the disappear entries, either
 * on the target itself or on a copy built from its sprite or texture while the original is hidden.
 * Each entry's completeEventDelegate runs when its clip finishes. Disappear completion also
 * destroys the added Animation or the copy, which it finds through the entry's animation field.
 * Clips play through PlayUnscaleTime as coroutines on this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProjectA;

/// <summary>
/// One animated entry; animation is filled at runtime by the disappear methods, not in the
/// Inspector.
/// </summary>
[System.Serializable]
public class UIAnimationData
{
    public EventDelegate completeEventDelegate;
    public GameObject targetObject;
    public UIAnimationType animationType;
    public bool useClone;

    [HideInInspector]
    public Animation animation;
}

public class UIAnimation : MonoBehaviour
{

    public UIAnimationData[] animationDataArray;

    void Awake()
    {
        int count = animationDataArray.Length;
        for (int i = 0; i < count; i++)
        {
            UIAnimationData data = animationDataArray[i];

            // Disappear types are left for OnDisappear.
            if (data.animationType == UIAnimationType.ScaleDisappear || data.animationType == UIAnimationType.AlphaDisappear)
                continue;

            Animation animation = data.targetObject.GetComponent<Animation>();
            if (null == animation)
                animation = data.targetObject.AddComponent<Animation>();

            // The path is the prefix plus the enum name, so the ScaleDisappear type resolves to
            // 1.Prefabs/5.UI/Animation/UIScaleDisappear.
            AnimationClip clip = Util.ResourceLoad<AnimationClip>(ResourceType.Anything, "1.Prefabs/5.UI/Animation/UI" + data.animationType.ToString());
            // A missing clip skips the entry.
            if (clip == null) continue;
            
            animation.AddClip(clip, clip.name);
            animation.clip = clip;

            // data is declared inside the loop, so each lambda captures its own entry.
            StartCoroutine(animation.PlayUnscaleTime(clip.name, () => AppearComplete(data)));
        }
    }

    public void OnDisappear()
	{
        int count = animationDataArray.Length;
        for(int i = 0; i < count; i++)
        {
            UIAnimationData data = animationDataArray[i];
            // Both methods return early for entries of non-disappear types.
            if(data.useClone)
                DisappearByClone(data, i);
            else
                DisappearTarget(data, i);
        }
	}

    

    void DisappearTarget(UIAnimationData data, int index)
    {
        if (data.animationType != UIAnimationType.ScaleDisappear && data.animationType != UIAnimationType.AlphaDisappear)
            return;

        UISprite sprite = data.targetObject.GetComponent<UISprite>();
        UITexture texture = data.targetObject.GetComponent<UITexture>();
        Animation animation = data.targetObject.GetComponent<Animation>();
        if (null == animation)
            animation = data.targetObject.AddComponent<Animation>();

        data.animation = animation;

        AnimationClip clip = Util.ResourceLoad<AnimationClip>(ResourceType.Anything, "1.Prefabs/5.UI/Animation/UI" + data.animationType.ToString());
        // The index keeps clip names distinct per entry: a sprite at index 2 gives
        // "DisappearSprite2". A target with neither widget still gets the "Texture" name.
        string clipName = "Disappear" + ((null != sprite) ? "Sprite" : "Texture") + index;
        animation.AddClip(clip, clipName);
        animation.clip = clip;

        // The target stays active; DisappearComplete later removes only its Animation component.
        StartCoroutine(animation.PlayUnscaleTime(clipName, () => DisappearComplete(data)));
	}

    void DisappearByClone(UIAnimationData data, int index)
    {
        if (data.animationType != UIAnimationType.ScaleDisappear && data.animationType != UIAnimationType.AlphaDisappear)
            return;

        // The copy takes the target's parent and local transform so it appears in the same spot.
        GameObject clone = new GameObject("DisappearAni");
        clone.transform.parent = data.targetObject.transform.parent;
        clone.transform.localScale = data.targetObject.transform.localScale;
        clone.transform.localEulerAngles = data.targetObject.transform.localEulerAngles;
        clone.transform.localPosition = data.targetObject.transform.localPosition;

        UISprite sprite = data.targetObject.GetComponent<UISprite>();
        UITexture texture = data.targetObject.GetComponent<UITexture>();

        // A sprite is copied in preference to a texture; with neither, the copy has no widget.
        if (null != sprite)
        {
            UISprite cloneSprite = clone.AddComponent<UISprite>();
            cloneSprite.atlas = sprite.atlas;
            cloneSprite.spriteName = sprite.spriteName;
            cloneSprite.width = sprite.width;
            cloneSprite.height = sprite.height;
            cloneSprite.depth = sprite.depth;            
        }
        else if (null != texture)
        {
            UITexture cloneTexture = clone.AddComponent<UITexture>();            
            cloneTexture.mainTexture = texture.mainTexture;
            cloneTexture.width = texture.width;
            cloneTexture.height = texture.height;
            cloneTexture.depth = texture.depth;
        }

        Animation animation = clone.GetComponent<Animation>();
        if (null == animation)
            animation = clone.AddComponent<Animation>();

        data.animation = animation;

        AnimationClip clip = Util.ResourceLoad<AnimationClip>(ResourceType.Anything, "1.Prefabs/5.UI/Animation/UI" + data.animationType.ToString());
        string clipName = "Disappear" + ((null != sprite) ? "Sprite" : "Texture") + index;
        animation.AddClip(clip, clipName);
        animation.clip = clip;

        StartCoroutine(animation.PlayUnscaleTime(clipName, () => DisappearComplete(data)));
        // Hidden only after the copy starts, so the copy stands in for it on screen.
        data.targetObject.SetActive(false);
    }

    void AppearComplete(UIAnimationData data)
    {
        if (data.completeEventDelegate != null)
            data.completeEventDelegate.Execute();
    }

    void DisappearComplete(UIAnimationData data)
    {
        if (data.completeEventDelegate != null)
            data.completeEventDelegate.Execute();

        // data.animation was set by whichever disappear method started this clip, so it names
        // either the copy's Animation or the one on the target.
        if (data.useClone)
            Destroy(data.animation.gameObject);
        else
            Destroy(data.animation);
    }
}
