/*
 * Plays background music for a frame, either as the frame begins or after a delay. Load reads the
 * clip path, delay and loop flag. FrameBegin plays at once when the delay is zero; otherwise
 * Update counts time until the delay passes and then plays. Terminate stops the music only if this
 * frame started it, which _bgmPlay records.
 */
using System.Xml;
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class FrameDataBgm : FrameData
{
    public AudioClip bgm = null;
    public string bgmUrl = string.Empty;
    /// <summary>
    /// Zero means play in FrameBegin and finish at the first Update. Any other value is waited out
    /// in Update.
    /// </summary>
    public float bgmDelay = 0;
    public bool loop = true;

    /// <summary>
    /// Grows in Update at 2.4 times unscaled time. FrameBegin does not reset it.
    /// </summary>
    float _elapsedTime = 0;
    bool _bgmPlay = false;

    public FrameDataBgm()
    {
        this.type = FrameDataType.Bgm;
        this.bgmUrl = string.Empty;
        this.loop = true;
    }

    public override FrameData Clone()
    {
        FrameDataBgm frame = new FrameDataBgm();
        frame.CopyFrom(this, false);
        // Copies with isExcludeID false, then passes the frame through CloneBase.
        return CloneBase(frame);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        FrameDataBgm srcFrame = srcData as FrameDataBgm;

        this.bgm = srcFrame.bgm;
        this.bgmUrl = srcFrame.bgmUrl;
        this.bgmDelay = srcFrame.bgmDelay;
        this.loop = srcFrame.loop;
    }

    public override bool IsSame(FrameData data)
    {
        FrameDataBgm dest = data as FrameDataBgm;

        if (dest.bgm != this.bgm)
            return false;
        if (dest.bgmUrl.Equals(this.bgmUrl) == false)
            return false;
        if (dest.bgmDelay != this.bgmDelay)
            return false;
        if (dest.loop != this.loop)
            return false;

        return base.IsSame(dest);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // Bgm and BgmDelay are required and throw when missing. BgmLoop is optional and keeps the
        // default true.
        bgmUrl = node.Attributes["Bgm"].Value;
        bgmDelay = float.Parse(node.Attributes["BgmDelay"].Value, CultureInfo.InvariantCulture);

        if (null != node.Attributes["BgmLoop"])
        {
            loop = bool.Parse(node.Attributes["BgmLoop"].Value);
        }

        if (0 < bgmUrl.Length)
        {
            if (bgmUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources"))
            {
                bgmUrl = bgmUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length + 1);
            }
            else if (bgmUrl.StartsWith("Assets/ProjectA/Resources"))
            {
                bgmUrl = bgmUrl.Substring("Assets/ProjectA/Resources".Length + 1);
            }
        }
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        if (MathUtil.NearlyEqual(0, bgmDelay, float.Epsilon))
        {
            PlayBgm();
        }
    }

    public override bool Update()
    {
        if (MathUtil.NearlyEqual(0, bgmDelay, float.Epsilon))
            return false;

        // Time runs 2.4 times faster than real time on every frame, not only while touching: a
        // bgmDelay of 1.2 is reached after 0.5 s of unscaled time.
        _elapsedTime += TimeManager.GetUnscaledDeltaTime() * 2.4f;

        if (_elapsedTime >= bgmDelay)
        {
            PlayBgm();
            return false;
        }

        return true;
    }

    void PlayBgm()
    {
        if (false == string.IsNullOrEmpty(bgmUrl))
        {
            // Strips the last four characters, loads the clip through the framework's resource
            // type, maps it to a BGM name and plays it with the loop flag.
            Singleton<SoundManager>.Instance.PlayBGM(Singleton<SoundManager>.Instance.GetBgmNameByAudioClip(ProjectA.Util.ResourceLoad<AudioClip>(Singleton<GameFramework>.Instance.GetResourceType(), bgmUrl.Substring(0, bgmUrl.Length - 4))), loop);

            _bgmPlay = true;
        }
    }

    public override void Terminate()
    {
        base.Terminate();

        // A frame with an empty URL never sets _bgmPlay, so it leaves any other music playing.
        if (_bgmPlay)
        {
            Singleton<SoundManager>.Instance.StopBGM();
        }
    }
}
