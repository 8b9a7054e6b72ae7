// Stand-in for EasyMovieTexture's MediaPlayerCtrl (opening movie): there is no movie, so Play plays nothing for a fixed number of frames, then ends it in Update and fires OnEnd.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }
    public delegate void VideoEnd();
    public VideoEnd OnEnd;
    const int MovieFrames = 60;   // 2 s at the engine stand-in's 30 frames a second
    MEDIAPLAYER_STATE m_state = MEDIAPLAYER_STATE.READY;
    int m_framesLeft;

    public MEDIAPLAYER_STATE GetCurrentState() => m_state;

    public void Play()
    {
        m_state = MEDIAPLAYER_STATE.PLAYING;
        m_framesLeft = MovieFrames;
    }

    public void Stop() { m_state = MEDIAPLAYER_STATE.STOPPED; }

    void Update()
    {
        if (m_state != MEDIAPLAYER_STATE.PLAYING || --m_framesLeft > 0) return;
        m_state = MEDIAPLAYER_STATE.END;
        OnEnd?.Invoke();
    }
}
