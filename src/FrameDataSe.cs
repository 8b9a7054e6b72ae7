/*
 * Plays a sound effect when a frame begins and stops it when the frame is terminated. Load reads
 * the clip path and trims the asset-folder prefix. FrameBegin loads the clip, looks up its
 * registered SE id and plays it as a stoppable sound, keeping the returned key in _seKey. Update
 * returns false, so the frame ends at once while the sound goes on until Terminate stops it by
 * that key.
 */
using System.Xml;
using UnityEngine;

[System.Serializable]
public class FrameDataSe : FrameData
{
    public AudioClip soundEffect = null;
    public string soundEffectUrl = string.Empty;
    public string soundEffectGuid = string.Empty;

    /// <summary>
    /// Stays -1 until a sound plays. A frame that played nothing passes its current value to StopSe
    /// in Terminate.
    /// </summary>
    int _seKey = -1;

    public FrameDataSe()
    {
        this.type = FrameDataType.Se;
        this.soundEffectUrl = string.Empty;
        this.soundEffectGuid = string.Empty;
    }

    public override FrameData Clone()
    {
        // Copies the three fields directly rather than through CopyFrom, then applies CloneBase.
        FrameDataSe frame = new FrameDataSe();
        frame.soundEffect = this.soundEffect;
        frame.soundEffectUrl = this.soundEffectUrl;
        frame.soundEffectGuid = this.soundEffectGuid;
        return CloneBase(frame);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        FrameDataSe srcFrame = srcData as FrameDataSe;

        this.soundEffect = srcFrame.soundEffect;
        this.soundEffectUrl = srcFrame.soundEffectUrl;
        this.soundEffectGuid = srcFrame.soundEffectGuid;
    }

    public override bool IsSame(FrameData data)
    {
        FrameDataSe dest = data as FrameDataSe;

        if (dest.soundEffect != this.soundEffect)
            return false;
        if (dest.soundEffectUrl.Equals(this.soundEffectUrl) == false)
            return false;
        if (dest.soundEffectGuid.Equals(this.soundEffectGuid) == false)
            return false;

        return base.IsSame(dest);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // SoundEffect is required; a missing attribute throws.
        soundEffectUrl = node.Attributes["SoundEffect"].Value;

        if (0 < soundEffectUrl.Length)
        {
            if (soundEffectUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources"))
            {
                soundEffectUrl = soundEffectUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length + 1);
            }
            else if (soundEffectUrl.StartsWith("Assets/ProjectA/Resources"))
            {
                soundEffectUrl = soundEffectUrl.Substring("Assets/ProjectA/Resources".Length + 1);
            }
        }
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        if (string.IsNullOrEmpty(soundEffectUrl))
        {
            return;
        }

        // Loads by the path with its last four characters removed.
        AudioClip clip = ProjectA.Util.ResourceLoad<AudioClip>(Singleton<GameFramework>.Instance.GetResourceType(), soundEffectUrl.Substring(0, soundEffectUrl.Length - 4));

        int seID = Singleton<SoundManager>.Instance.GetSeIDByAudioClip(clip);

        // An id of -1 means the clip is not registered with SoundManager. A message box names the
        // path, and nothing plays.
        if (-1 == seID)
        {
            Singleton<UIManager>.Instance.MessageBox(string.Format("UI_Dialog::Se - 등록되지 않은 SE 입니다: {0}", soundEffectUrl));
            return;
        }

        _seKey = Singleton<SoundManager>.Instance.PlaySeStoppable(seID, 1.0f, false);
    }

    public override bool Update()
    {
        // Returning false ends the frame right after FrameBegin; the sound keeps playing until
        // Terminate.
        return false;
    }

    public override void Terminate()
    {
        base.Terminate();
        Singleton<SoundManager>.Instance.StopSe(_seKey);
    }
}
