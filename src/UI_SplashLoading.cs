/*
 * Splash screen that plays its child show tweens on Start and cycles numbered loading frames by
 * rescheduling NextProgressImage with Invoke, spawning a projectile copy at one chosen frame. The
 * skip button forwards to the scene's PreTitle, found once in Start, and OnDestroy cancels the
 * frame loop.
 */
using UnityEngine;

public class UI_SplashLoading : MonoBehaviour
{
    public int loadingProgressImgCount;
    public UISprite progressImage;
    public UISprite projectileImage;
    public int projectileSpawnImgIdx;

    public GameObject skip;

    public float progressRepeatTime = 0.1f;

    int _currImageIndex;
    PreTitle _preTitle;

    void Start()
    {
        _preTitle = FindObjectOfType<PreTitle>();

        TweensPlayer tweensPlayer = GetComponent<TweensPlayer>();

        if (null != tweensPlayer)
        {
            tweensPlayer.PlayTween_Children(global::UITweener.ActionType.Show, false);
        }
        
        NextProgressImage();
    }

    void NextProgressImage()
    {
        if (progressImage != null)
        {
            progressImage.spriteName = string.Format("LoadingSequence_{0:0000}", _currImageIndex);

            if (_currImageIndex == projectileSpawnImgIdx && projectileImage != null)
            {
                GameObject projectile = GameObject.Instantiate(projectileImage.gameObject) as GameObject;
                if (projectile != null)
                {
                    projectile.SetActive(true);
                    projectile.transform.parent = projectileImage.gameObject.transform.parent;
                    projectile.transform.position = projectileImage.gameObject.transform.position;
                    projectile.transform.rotation = projectileImage.gameObject.transform.rotation;
                    projectile.transform.localScale = projectileImage.gameObject.transform.localScale;
                }
            }

            ++_currImageIndex;
            // Frames run from 0 through loadingProgressImgCount inclusive, so a count of 5 shows
            // six frames per cycle.
            if (_currImageIndex > loadingProgressImgCount)
            {
                _currImageIndex = 0;
            }
            Invoke("NextProgressImage", progressRepeatTime);
        }
    }

    public void OnDestroy()
    {
        CancelInvoke("NextProgressImage");
    }

    public void OnOpeningMovieSkip()
    {
        // Does nothing when no PreTitle was in the scene at Start.
        if (null != _preTitle)
        {
            _preTitle.OnMovieEnd();
        }
    }
}
