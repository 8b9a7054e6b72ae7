/*
 * Cross-fades two UI widgets through the UIAlphaProcessor singleton: appearImage fades in above
 * currentImage, then currentImage fades out. OnFinished then notifies FinishListener and drops the
 * references. As a plain class it has no frame loop; the processor drives the alpha, and FrameEnd
 * and ForceFinish let callers end the fade early. Do must be called first to set the speeds and
 * the started flag.
 */
using UnityEngine;

public class UIDissolve
{
    public delegate void FinishDelegate();
    public FinishDelegate FinishListener;

    public UIWidget currentImage;
    public UIWidget appearImage;
    private float _appearSpeed;
    private float _currentSpeed;
    private bool _finished;
    private bool _started;
    /// <summary>
    /// When false, OnFinished keeps currentImage; ForceFinish destroys it either way.
    /// </summary>
    public bool deleteCurrentImageAtFinish = true;

    public void Do(float time)
    {
        _started = true;
        // Speed is the reciprocal of time: a time of 0.5 gives 2 for the appear fade and -2 for
        // the current fade.
        _appearSpeed = 1.0f / time;
        _currentSpeed = -1.0f / time;

        // With only one widget set, just that one is queued and an instant message is posted. With
        // neither set, nothing is queued, though _started is still true.
        if (null != currentImage && null == appearImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(currentImage.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(currentImage, 0f, 1f, _currentSpeed, OnFinished);
            Singleton<UIManager>.Instance.AddInstantMessage("Do appear 이미지 null!", 0);
        }
        else if (null != appearImage && null == currentImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(appearImage.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(appearImage, 0f, 1f, _appearSpeed, OnFinished);
            Singleton<UIManager>.Instance.AddInstantMessage("Do current 이미지 null!", 0);
        }
        else if (null != appearImage && null != currentImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(appearImage.gameObject);
            Singleton<UIAlphaProcessor>.Instance.Remove(currentImage.gameObject);
            
            currentImage.alpha = 1f;
            // One depth above keeps the incoming image drawn over the outgoing one during the
            // fade.
            appearImage.depth = currentImage.depth + 1;
            // Chained: OnRemoveCurrent starts the fade-out only after this fade-in completes.
            Singleton<UIAlphaProcessor>.Instance.AddUI(appearImage, 0f, 1f, _appearSpeed, OnRemoveCurrent);
        }
        
        
    }

    public void FrameEnd()
    {
        if(_started == false)
            return;

        if (_finished)
            return;

        // Ends a dissolve that was started but has not finished by running the finish steps
        // directly, whatever alpha has been reached.
        OnFinished(null, 1f);
    }

    void OnFinished(UIRect rect, float alpha)
    {        
        _finished = true;

        if(FinishListener != null)
            FinishListener();

        if(null != currentImage && deleteCurrentImageAtFinish)
        {
            MonoBehaviour.Destroy(currentImage.gameObject);
            currentImage = null;
        }
        appearImage = null;
    }

    void OnRemoveCurrent(UIRect rect, float alpha)
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(currentImage, 1f, 0f, _currentSpeed, OnFinished);
    }

    public float GetAppearSpeed()
    {
        return _appearSpeed;
    }

    public float GetCurrentSpeed()
    {
        return _currentSpeed;
    }

    /// <summary>
    /// speedRatio scales the stored speeds (2 doubles them), and each fade resumes from its current
    /// alpha; the stored speeds themselves stay unchanged.
    /// </summary>
    public void ChangeSpeed(float speedRatio)
    {
        if (null != currentImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(currentImage.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(currentImage, currentImage.alpha, 0f, _currentSpeed * speedRatio, OnFinished);
        }

        if (null != appearImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(appearImage.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(appearImage, appearImage.alpha, 1f, _appearSpeed * speedRatio, OnFinished);
        }
    }

    /// <summary>
    /// Sets the final alphas directly and never calls FinishListener; currentImage is destroyed
    /// regardless of deleteCurrentImageAtFinish.
    /// </summary>
    public void ForceFinish()
    {
        if (_finished)
            return;

        _finished = true;

        if (null != currentImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(currentImage.gameObject);
            currentImage.alpha = 0f;
            MonoBehaviour.Destroy(currentImage.gameObject);
            currentImage = null;
        }

        if (null != appearImage)
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(appearImage.gameObject);
            appearImage.alpha = 1f;
            appearImage = null;
        }
    }
}
