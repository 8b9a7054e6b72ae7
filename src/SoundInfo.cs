/*
 * A named sound entry that resolves its id and AudioClip lazily from the matching entry in
 * SoundManager.dicSound, loading the clip once and sharing it with that entry.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using ProjectA;

[Serializable]
public class SoundInfo : CodeMap
{
    public AudioClip clip;

    public SoundInfo()
    {
        clip = null;
    }

	public SoundInfo(string name) : base(name)
    {
		
	}

    public override int GetID()
    {
        // -2 marks an unresolved entry. A missing name or a failed load leaves -1, which is
        // returned from then on without retrying.
        if(id == -2)
        {
            SoundInfo info;
            if(Singleton<SoundManager>.Instance.dicSound.TryGetValue(this.name, out info))
            {
                if(info != null)
                {
                    this.id = info.id;

                    if(info.clip == null)
                    {
                        info.clip = this.LoadSound();
                    }

                    this.clip = info.clip;
                }
            }

            if(id == -2) id = -1;
        }

		return id;
    }

    public AudioClip LoadSound()
    {
        if(id == -1)
        {
            return null;
        }

        AudioClip newClip = Util.ResourceLoad<AudioClip>(ResourceType.Anything, "6.Sounds", this.name);

        if(newClip == null) 
        {
            id = -1;
            return null; 
        }

        return newClip;
    }
}
