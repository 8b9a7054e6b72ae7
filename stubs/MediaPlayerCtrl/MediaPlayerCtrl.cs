// Stand-in for EasyMovieTexture's MediaPlayerCtrl (opening movie): there is no movie, so Play ends it at once and fires OnEnd.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }
    public delegate void VideoEnd();
    public VideoEnd OnEnd;
    MEDIAPLAYER_STATE m_state = MEDIAPLAYER_STATE.READY;

    public MEDIAPLAYER_STATE GetCurrentState() => m_state;

    public void Play()
    {
        m_state = MEDIAPLAYER_STATE.END;
        OnEnd?.Invoke();
    }

    public void Stop() { m_state = MEDIAPLAYER_STATE.STOPPED; }
}
