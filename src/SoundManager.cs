/*
 * Plays background music and sound effects through Unity AudioSources owned by a single scene
 * object. Init creates two looping BGM sources and one shared one-shot source, loads clips from
 * settingVariable.soundArray into dicSound keyed by name, and subscribes to game mode changes.
 * Music switches crossfade between the two BGM sources, and Update ramps each source's fadeVolume.
 * Effects play in one of three ways: as one-shots on the shared source, on separately created
 * stoppable or unique sources tracked in lists, or after a delay through coroutines. Each output
 * volume comes from the default volume setting, a per-source volume and the mute flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProjectA;

public class SoundManager : Singleton<SoundManager>
{
	/// <summary>
	/// Pairs an AudioSource with a per-source volume multiplier. When the source's volume is
	/// recalculated, this multiplier is multiplied by the global default volume.
	/// </summary>
	public class SoundSource
	{
		public AudioSource audioSource;
		public float volume = 1.0f;
	}

	/// <summary>
	/// fadeVolume is a 0..1 multiplier that Update steps toward its target according to
	/// playingState.
	/// </summary>
	public class BGM : SoundSource
	{
		public float fadeVolume;
		public PlayingState playingState;
	}

	/// <summary>
	/// Update treats FadeOut as ramping fadeVolume up to 1. It treats FadeIn as ramping it down to
	/// 0 and then stopping the source. Stop and Playing are left untouched.
	/// </summary>
	public enum PlayingState
	{
		Stop,
		Playing,
		FadeOut,
		FadeIn,
	}

	/// <summary>
	/// seKey is the handle returned to callers for stopping the effect. Stoppable and unique
	/// effects take it from GenerateStoppableKey.
	/// </summary>
	public class SE : SoundSource
	{
		public int seKey;
	}

	/// <summary>
	/// Handle returned by the int overload of ReservePlaySE. Pass it to RemoveReserveSE to cancel
	/// the delayed play.
	/// </summary>
	public class ReserveSoundInfo
	{
		public int _SoundID = 0;
		public Coroutine _ReserveCoroutine = null;
	}
	

	public SoundManagerSettingVar settingVariable;

	private bool _isMute = false;


	/// <summary>
	/// Two sources let an outgoing track fade down while the incoming one fades up.
	/// _bgmPlayingIndex selects the current source and is -1 until the first track starts.
	/// </summary>
	private BGM[] _bgmArray = new BGM[2];
	private int _bgmPlayingIndex = 0;
	/// <summary>
	/// Shared source for fire-and-forget effects. PlayOneShot lets many clips overlap on it, so
	/// these clips cannot be stopped individually.
	/// </summary>
	private SE _nonStopSe = new SE();
	private List<SE> _stoppableSeList = new List<SE>();
	private List<SE> _stoppableSeFadeOutList = new List<SE>();
	private List<SE> _uniqueSeList = new List<SE>();

	private string _currentBgmName = string.Empty;
	public string CurrentBGMName { get { return _currentBgmName; } }

	/// <summary>
	/// Indexed by the UI_Sound value cast to int, so only enum values below 20 can be registered.
	/// Unregistered slots stay null.
	/// </summary>
	private SoundInfo[] _uiSoundList = new SoundInfo[20];


	/// <summary>
	/// 테이블로 관리되는 사운드 리스트 관리.
	/// </summary>
	private Dictionary<SoundName, SoundInfo> _soundList = new Dictionary<SoundName, SoundInfo>();

	public Dictionary<string, SoundInfo> dicSound = new Dictionary<string, SoundInfo>();

	private List<ReserveSoundInfo> _reserveSoundInfoList = new List<ReserveSoundInfo>();

	private float fadeOutTIme = 0.3f;

	/// <summary>
	/// Must run before the UI_Sound overloads are used, and Init calls it last. Each SoundInfo is
	/// built from a clip name, and playback later resolves it to an id through GetID.
	/// </summary>
	public void InitUISound()
	{
		_uiSoundList[(int)UI_Sound.GET_ITEM] = new SoundInfo("IG_SE_GetItem");
		_uiSoundList[(int)UI_Sound.DIRECT_CARD] = new SoundInfo("UI_Popup_HighLight1");
		_uiSoundList[(int)UI_Sound.SHOW_RESULT] = new SoundInfo("UI_VictoryStamp");
		_uiSoundList[(int)UI_Sound.CHAPTEROPEN] = new SoundInfo("UI_NewWay");
		_uiSoundList[(int)UI_Sound.STAGEOPEN] = new SoundInfo("UI_NewStageOpen");
		_uiSoundList[(int)UI_Sound.BUFF_HERO] = new SoundInfo("UI_EquipItem");
		_uiSoundList[(int)UI_Sound.STAGE_START] = new SoundInfo("UI_StageClear");
		_uiSoundList[(int)UI_Sound.VICTORY_FIRE] = new SoundInfo("UI_VictoryFire");
		_uiSoundList[(int)UI_Sound.WIN_LOSE] = new SoundInfo("UI_StageDefeat");
		_uiSoundList[(int)UI_Sound.USERLEVELUP] = new SoundInfo("UI_LevelUP");
		_uiSoundList[(int)UI_Sound.SUBJUGATION_WIND] = new SoundInfo("dragon-swing");
		_uiSoundList[(int)UI_Sound.SUBJUGATION_ROCK] = new SoundInfo("IG_SE_ShootSoldier");
		_uiSoundList[(int)UI_Sound.REMOVE_EQUIP_ITEM] = new SoundInfo("UI_RemoveItem");
		_uiSoundList[(int)UI_Sound.GUILD_RAID_RANKING_SLIDE] = new SoundInfo("UI_ConqRankingSlide");
		_uiSoundList[(int)UI_Sound.TREASURE_OPEN] = new SoundInfo("UI_ModeStart");
		_uiSoundList[(int)UI_Sound.SKILLRING] = new SoundInfo("UI_Popup_Normal1");
		_uiSoundList[(int)UI_Sound.REFORGERESULT] = new SoundInfo("UI_ConqRewardRolling");
		_uiSoundList[(int)UI_Sound.REFORGESTATSUP] = new SoundInfo("UI_ConqReward1");
        _uiSoundList[(int)UI_Sound.REFORGESTATNOCHANGE] = new SoundInfo("UI_ConqReward2");
        _uiSoundList[(int)UI_Sound.REFORGESTATSDOWN] = new SoundInfo("UI_ConqReward3");
    }

	/// <summary>
	/// Out-of-range or unregistered values are ignored silently. The stoppable variant below
	/// returns -1 for the same cases.
	/// </summary>
	public void PlayUISound(UI_Sound uiSound, float vol = 1.0f)
	{
		if( (int)uiSound < _uiSoundList.Length)
		{
			SoundInfo info = _uiSoundList[(int)uiSound];

			if(info != null)
			{
				PlaySE(info.GetID(), vol);
			}
		}
	}

	public int PlayUISoundStoppable(UI_Sound uiSound, float vol = 1.0f, bool loop = false)
	{
		if( (int)uiSound < _uiSoundList.Length)
		{
			SoundInfo info = _uiSoundList[(int)uiSound];

			if(info != null)
			{
				return PlaySeStoppable(info.GetID(), vol, loop);
			}
		}

		return -1;
	}

	public SoundInfo GetUISound(UI_Sound uiSound)
	{
		if( (int)uiSound < _uiSoundList.Length)
		{
			return _uiSoundList[(int)uiSound];
		}

		return null;
	}
	/// <summary>
	/// Looks up the table-driven list filled by InitSoundDataByTable. It returns false until that
	/// method has run, or when the name has no entry.
	/// </summary>
	public bool PlaySE(SoundName soundName, float vol = 1.0f)
	{
		SoundInfo info = null;
		if (!_soundList.TryGetValue(soundName, out info))
		{
			return false;
		}
		PlaySE(info.GetID(), vol);
		return true;
	}
	public int PlaySoundStoppable(SoundName soundName, float vol = 1.0f, bool loop = false) 
	{
		SoundInfo info = null;
		if (!_soundList.TryGetValue(soundName, out info))
		{
			return -1;
		}
		return PlaySeStoppable(info.GetID(), vol, loop);
	}


	public SoundInfo GetSoundInfo(SoundName soundName)
	{
		SoundInfo info = null;
		if (_soundList.TryGetValue(soundName, out info))
		{
			return info;
		}
		return null;
	}
	/// <summary>
	/// Rebuilds dicSound from soundArray, and each entry's id becomes its array index, so ids
	/// double as indexes for the PlaySE overloads. An entry whose clip fails to load gets id -1 but
	/// is still added, so name lookups find it while playback rejects it. When names repeat, only
	/// the first entry is loaded and stored. Example: names [a, b, a] with all clips present give
	/// a.id 0 and b.id 1, and the third entry is skipped.
	/// </summary>
	public void LoadSoundData()
	{ 
		dicSound.Clear();

		for (int sv = 0; sv < settingVariable.soundArray.Length; ++sv)
		{
			if(!dicSound.ContainsKey(settingVariable.soundArray[sv].name))
            {
				UnityEngine.AudioClip clip = Util.ResourceLoad<UnityEngine.AudioClip>(ResourceType.Anything, "6.Sounds", settingVariable.soundArray[sv].name);
				
				if (null == clip)
				{
					settingVariable.soundArray[sv].id = -1; //Invalid ID..
				}
				else
				{
					settingVariable.soundArray[sv].id = sv;
					settingVariable.soundArray[sv].clip = clip;
				}
				
				dicSound.Add(settingVariable.soundArray[sv].name, settingVariable.soundArray[sv]);
            }
        }
	}
	public void Init()
	{
		// The two BGM sources loop and get priority 1, above the default, so music is kept over
		// default-priority effects when voices run short. The SE source keeps its defaults.
		GameObject source1 = new GameObject();
		GameObject source2 = new GameObject();
		GameObject sourceSe = new GameObject();
		AudioSource audioSource1 = source1.AddComponent<AudioSource>();
		AudioSource audioSource2 = source2.AddComponent<AudioSource>();
		AudioSource seSource = sourceSe.AddComponent<AudioSource>();
		audioSource1.loop = true;
		audioSource2.loop = true;
		audioSource1.priority = 1;
		audioSource2.priority = 1;
		source1.transform.parent = transform;
		source2.transform.parent = transform;
		sourceSe.transform.parent = transform;

		// Clips must be loaded before any play call, because every id-based overload indexes
		// soundArray for its clip.
		LoadSoundData();

		Load();

		// -1 makes the first PlayBGM call start immediately instead of crossfading.
		_bgmPlayingIndex = -1;
		_bgmArray[0] = new BGM();
		_bgmArray[1] = new BGM();
		_bgmArray[0].fadeVolume = 0;
		_bgmArray[1].fadeVolume = 0;
		_bgmArray[0].volume = 1;
		_bgmArray[1].volume = 1;
		_bgmArray[0].playingState = PlayingState.Stop;
		_bgmArray[1].playingState = PlayingState.Stop;
		_bgmArray[0].audioSource = audioSource1;
		_bgmArray[1].audioSource = audioSource2;
		_nonStopSe.audioSource = seSource;
		_nonStopSe.volume = 1.0f;

		// Applies the current default volumes and mute flag to the new sources.
		UpdateBGMVolume();
		UpdateSEVolume();
		InitUISound();

		// Finished unique effects are swept every 0.2 seconds rather than every frame.
		InvokeRepeating("UpdateUniqueSe", 0.2f, 0.2f);

		// From here on, each mode change except Lobby switches music to the mode's configured
		// track.
		Singleton<GameFramework>.Instance.OnChangedModeListenter += onChangeGameMode;
	}

	public void onChangeGameMode(GameModeType type)
	{
		if( type == GameModeType.Lobby)
			return;

		string bgmName = GetGameModeBGM(type);
		if (!string.IsNullOrEmpty(bgmName))
			PlayBGM(bgmName, 0.0f);
	}

	/// <summary>
	/// Returns the first gameModeBGMInfo entry matching the mode. When none matches it returns an
	/// empty string, which onChangeGameMode treats as keeping the current music.
	/// </summary>
	public string GetGameModeBGM(GameModeType type)
	{
		GameModeBGMInfo bgmInfo = null;

		for (int i = 0; i < settingVariable.gameModeBGMInfo.Length; ++i)
		{
			if (type == settingVariable.gameModeBGMInfo[i].ModeType)
			{
				bgmInfo = settingVariable.gameModeBGMInfo[i];
				break;
			}
		}

		if (bgmInfo == null)
			return string.Empty;

		return bgmInfo.ModeBGMName;
	}

	/// <summary>
	/// Rows with empty names are skipped, and a repeated name keeps its first row. Enum.Parse
	/// throws when a _Name is not a SoundName member, which ends the loop for the remaining rows.
	/// </summary>
	public void InitSoundDataByTable()
	{
		// Static dictionary로 관려되던 SoundList 를
		// Test Table로 관리되도록 임시 적용시킴.
		_soundList.Clear();

		List<SoundData> soundData = Singleton<GameDataManager>.Instance.soundDataHandler.GetDataList();
		for (int i = 0; i < soundData.Count; ++i)
		{
			SoundData data = soundData[i];
			if (data == null || string.IsNullOrEmpty(data._Name))
				continue;

			SoundName soundName = (SoundName)System.Enum.Parse(typeof(SoundName), data._Name);
			if (_soundList.ContainsKey(soundName))
			{
				// 같은 이름의 사운드가 있다.
				continue;
			}

			SoundInfo info = new SoundInfo(data._FileName);
			_soundList.Add(soundName, info);
		}
	}

	private void Load()
	{
	}

	public void Save()
	{
	}

	void OnApplicationQuit()
	{
	}

	void OnDestroy()
	{
		OnApplicationQuit();
	}

	/// <summary>
	/// BGM fades use unscaled delta time, so they still run while game time is paused or scaled.
	/// Example: with volumeFadeOutSpeed 2, a source in FadeOut goes from 0 to 1 in about half a
	/// second of real time.
	/// </summary>
	void Update()
	{
		for( int i = 0; i < _bgmArray.Length; ++i )
		{
			switch( _bgmArray[i].playingState )
			{
				case PlayingState.Stop: break;
				case PlayingState.Playing: break;
				case PlayingState.FadeOut:
				{

					_bgmArray[i].fadeVolume += TimeManager.GetUnscaledDeltaTime() * settingVariable.volumeFadeOutSpeed;
					if(1 <= _bgmArray[i].fadeVolume)
					{
						_bgmArray[i].fadeVolume = 1;
						_bgmArray[i].playingState = PlayingState.Playing;
					}

					this.UpdateBGMVolume(_bgmArray[i]);
					break;
				}

				case PlayingState.FadeIn:
				{
					// Reaching 0 stops the source so it does not keep playing silently.
					_bgmArray[i].fadeVolume -= TimeManager.GetUnscaledDeltaTime() * settingVariable.volumeFadeInSpeed;
					if(0 >= _bgmArray[i].fadeVolume)
					{
						_bgmArray[i].fadeVolume = 0;
						_bgmArray[i].playingState = PlayingState.Stop;
						_bgmArray[i].audioSource.Stop();
					}

					this.UpdateBGMVolume(_bgmArray[i]);
					break;
				}
			}
		}
		
		UpdateFadeOut();
		UpdateStoppableSe();
	}

	/// <summary>
	/// The first loop removes at most one finished or destroyed entry per call. The second loop
	/// lowers each remaining volume by deltaTime / fadeOutTIme. Example: at 60 fps with 0.3 s, each
	/// frame takes about 0.056, so a source at volume 1 reaches 0 in about 18 frames and is stopped
	/// and dropped on the next call.
	/// </summary>
	private void UpdateFadeOut()
	{
		if(_stoppableSeFadeOutList.IsNullOrEmpty())
			return;

		for (int i = 0; i < _stoppableSeFadeOutList.Count; ++i)
		{
			SE se = _stoppableSeFadeOutList[i];
			if (null == se || null == se.audioSource)
			{
				_stoppableSeFadeOutList.RemoveAt(i);
				break;
			}

			if (se.audioSource.volume <= 0)
			{
				se.audioSource.Stop();
				_stoppableSeFadeOutList.RemoveAt(i);
				break;
			}
		}

		for (int i = 0; i < _stoppableSeFadeOutList.Count; ++i)
		{
			SE se = _stoppableSeFadeOutList[i];
			if (null == se || null == se.audioSource)
			{
				_stoppableSeFadeOutList.RemoveAt(i);
				break;
			}

			// Uses scaled Time.deltaTime, so unlike the BGM fades this fade halts at a time scale
			// of 0.
			float temp = Time.deltaTime / fadeOutTIme;
			se.audioSource.volume = Mathf.Clamp01(se.audioSource.volume - temp);
		}
	}

	/// <summary>
	/// Returns after the first removal, so at most one finished effect is destroyed per frame.
	/// </summary>
	private void UpdateStoppableSe()
	{
		for (int i = 0; i < _stoppableSeList.Count; ++i)
		{
			SE se = _stoppableSeList[i];
			if (null == se || null == se.audioSource)
			{
				_stoppableSeList.RemoveAt(i);
				return;
			}

			if (!se.audioSource.isPlaying)
			{
				GameObject.Destroy(se.audioSource.gameObject);
				_stoppableSeList.RemoveAt(i);
				return;
			}
		}
	}

	private void UpdateUniqueSe()
	{
        // Resetting i to -1 restarts the scan after each removal, so every finished or destroyed
        // entry is cleared in one call.
        for (int i = 0; i < _uniqueSeList.Count; ++i)
		{
			SE se = _uniqueSeList[i];
			if (null == se || null == se.audioSource)
			{
				_uniqueSeList.RemoveAt(i);
				i = -1;
				continue;
			}
			if (!se.audioSource.isPlaying)
			{
				GameObject.Destroy(se.audioSource.gameObject);
				_uniqueSeList.RemoveAt(i);
				i = -1;
			}
		}
	}

	/// <summary>
	/// Incremented before use, so the first key handed out is 2. A return of -1 from the play
	/// methods means nothing was started.
	/// </summary>
	private int _stoppableKey = 1;
    /// <summary>
    /// Does not remove the entry; UpdateStoppableSe destroys it once playback stops, which the
    /// fade does on reaching zero volume.
    /// </summary>
    public void StopSeFadeOut(int key)
    {
        for (int i = 0; i < _stoppableSeList.Count; ++i)
        {
			SE se = _stoppableSeList[i];
			if (key != se.seKey)
				continue;
			
			_stoppableSeFadeOutList.Add(se);
        }
    }
	/// <summary>
	/// Stops and destroys the first matching effect at once, with no fade. Unknown keys do nothing.
	/// </summary>
	public void StopSe(int key)
	{
		for (int i = 0; i < _stoppableSeList.Count; ++i)
		{
			SE se = _stoppableSeList[i];
			if (key.Equals(se.seKey))
			{
				se.audioSource.Stop();
				GameObject.Destroy(se.audioSource.gameObject);
				_stoppableSeList.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Within one frame a given id plays only once, because the list of ids played this frame is
	/// cleared whenever the frame number changes. Example: two calls for id 5 in the same frame
	/// give one sound, while a call in the next frame plays again. The clip plays at the shared
	/// source's volume, which UpdateSEVolume sets from the default SE volume.
	/// </summary>
	public void PlaySE(int id)
	{
		if (id < 0)
			return;
		if (id >= this.settingVariable.soundArray.Length)
			return;

		if (playSELastSoundFrame == Time.frameCount)
		{
			for (int i = 0; i < playSESoundIds.Count; i++)
			{
				if (playSESoundIds[i] == id)
				{
					return;
				}
			}
		}
		else
		{
			playSELastSoundFrame = Time.frameCount;
			playSESoundIds.Clear();
		}

		_nonStopSe.volume = 1.0f;
		_nonStopSe.audioSource.PlayOneShot(this.settingVariable.soundArray[id].clip, _nonStopSe.volume);
		playSESoundIds.Add(id);
	}

	private List<int> playSESoundIds = new List<int>();

	/// <summary>
	/// Stopping every match and restarting the last one leaves a single playing instance of that
	/// clip. When no tracked source matches, a new non-looping source with its own key is created.
	/// </summary>
	public void PlayUniqueSE(int id, float vol = 1.0f )
	{
		if (id < 0)
			return;
		if (id >= this.settingVariable.soundArray.Length)
			return;
		//Optimize when playing one-shot loops of the same sound clip
		//We recycle our AudioSources to avoid excess allocations--
		//if we only need one instance of a sound, it's easier and more accurate to use the same channel
		//We have another function, because not every SE is safe to multi-channel--your enemy charging noise shouldn't be one of them.

		SE existingSE = null;
		for (int i = 0; i < _uniqueSeList.Count; ++i)
		{
			SE se = _uniqueSeList[i];
			if (null != se.audioSource && se.audioSource.clip.Equals(this.settingVariable.soundArray[id].clip))
			{
				se.audioSource.Stop();
				existingSE = se;
			}
		}

		//No active unique SE playing; instance a new one.
		if (existingSE == null)
		{
			GameObject seObject = new GameObject("UniqueSe");

			AudioSource audioSource = seObject.AddComponent<AudioSource>();
			existingSE = new SE();
			existingSE.seKey = GenerateStoppableKey();
			existingSE.audioSource = audioSource;
			existingSE.audioSource.clip = this.settingVariable.soundArray[id].clip;
			// Loop を共通で設定してしまうとストップするまでループしまくりになるので、Falseを設定する。
			existingSE.audioSource.loop = false;
			existingSE.volume = vol;
			UpdateSEVolume(existingSE);
			

		}
		existingSE.audioSource.Play();
		_uniqueSeList.Add(existingSE);
	}
	private int playSELastSoundFrame = 0;

	private float playOneShotStartTime;
	private float playOneShotSoundLength;

	/// <summary>
	/// True while less than playOneShotSoundLength has passed since playOneShotStartTime, measured
	/// on TimeManager's clock.
	/// </summary>
	public bool playOneShotIsPlaying()
	{
		return ( ! (TimeManager.GetTime() - playOneShotStartTime >= playOneShotSoundLength) );
	}

	/// <summary>
	/// Uses the same per-frame duplicate filter as PlaySE(int), but passes vol as the PlayOneShot
	/// scale instead of 1.
	/// </summary>
	public void PlaySE(int id, float vol)
	{
		if (id < 0)
			return;
		if (id >= this.settingVariable.soundArray.Length)
			return;
		if (playSELastSoundFrame == Time.frameCount)
		{
			for (int i = 0; i < playSESoundIds.Count; i++)
			{
				if (playSESoundIds[i] == id)
				{
					return;
				}
			}
		}
		else
		{
			playSELastSoundFrame = Time.frameCount;
			playSESoundIds.Clear();
		}

		_nonStopSe.audioSource.PlayOneShot(this.settingVariable.soundArray[id].clip, vol);
		playSESoundIds.Add(id);
	}

	// string 에 의한 SE 플레이 서포트.
	public void PlaySE(string soundName, float vol)
	{
		// Names missing from dicSound are ignored. Names whose clip failed to load carry id -1,
		// which the id check rejects.
		SoundInfo info = null;
		if(dicSound.TryGetValue(soundName, out info))
		{
			this.PlaySE(info.id, vol);	
		}
	}

	/// <summary>
	/// Each call creates a new GameObject and source. It lives until StopSe, or until
	/// UpdateStoppableSe finds it no longer playing, so a looping effect stays until it is stopped
	/// by key.
	/// </summary>
	public int PlaySeStoppable(int id, float vol = 1.0f, bool loop = false)
	{
		if (id < 0 || id >= this.settingVariable.soundArray.Length)
			return -1;
		GameObject seObject = new GameObject("StoppableSe");
		AudioSource audioSource = seObject.AddComponent<AudioSource>();
		SE se = new SE();
		se.seKey = GenerateStoppableKey();
		se.audioSource = audioSource;
		se.audioSource.clip = this.settingVariable.soundArray[id].clip;
		se.audioSource.loop = loop;
		se.volume = vol;
		UpdateSEVolume(se);

		se.audioSource.Play();

		_stoppableSeList.Add(se);

		return se.seKey;
	}

	private int GenerateStoppableKey()
	{
		return ++_stoppableKey;
	}

	/// <summary>
	/// Resolves the clip by name against soundArray. A clip with no matching entry yields -1 and
	/// plays nothing.
	/// </summary>
	public void PlaySeByAudioClip(AudioClip seClip)
	{
		if (null == seClip)
			return;

		int id = Singleton<SoundManager>.Instance.GetSeIDByAudioClip(seClip);
		this.PlaySE(id);
	}

	/// <summary>
	/// For music only the entry's name is used; the volume and loop arguments are ignored and the
	/// track loops. Looping effects take the stoppable path, and other effects play as one-shots.
	/// </summary>
	public void PlaySound(int id, bool isBgm, float volume, bool loop)
	{
		if (isBgm)
		{
			this.PlayBGM(this.settingVariable.soundArray[id].name);
		}
		else
		{
			if (loop)
				this.PlaySeStoppable(id, volume, loop);
			else
				this.PlaySE(id, volume);

		}

	}

	public void PlayBGM(string name, float startTime = 0.0f)
	{
		PlayBGM(name, true, startTime);
	}

	public void PlayBGM(string name, bool isLoop, float startTime = 0.0f)
	{
		// The name is recorded even when it has no entry in dicSound and nothing starts.
		_currentBgmName = name;

		if(_bgmPlayingIndex == -1)
		{
			this.PlayBGMImmediatelly(name, isLoop);
			return;
		}

		SoundInfo tempBGMInfo;
		this.dicSound.TryGetValue(name, out tempBGMInfo);
		if(null != tempBGMInfo)
		{		
			// Requesting the clip already playing on the current source does nothing, so repeated
			// calls don't restart the track.
			if(!(_bgmArray[_bgmPlayingIndex].playingState == PlayingState.Playing && _bgmArray[_bgmPlayingIndex].audioSource.clip == tempBGMInfo.clip))
			{
				int oldIndex = _bgmPlayingIndex;
				// Crossfade example: with source 0 playing track A, a request for B sets the index
				// to 1 and loads B there. B starts ramping up from 0, while source 0 ramps down
				// from 1 and stops at 0.
				if(++_bgmPlayingIndex > 1)
					_bgmPlayingIndex = 0;
								
				_bgmArray[_bgmPlayingIndex].audioSource.clip = (AudioClip)tempBGMInfo.clip;
				_bgmArray[_bgmPlayingIndex].audioSource.loop = isLoop;
				
				FadeOutBGM(_bgmPlayingIndex);
				if(oldIndex != -1)
					FadeInBGM(oldIndex);
				// startTime is applied after FadeOutBGM has called Play, and it sets the position
				// within the new clip.
				_bgmArray[_bgmPlayingIndex].audioSource.time = startTime;
			}
		}
	}
	
	/// <summary>
	/// Returns false on an index of -1, before any BGM has started.
	/// </summary>
	public bool IsPlaying()
	{
		if (_bgmPlayingIndex < 0)
			return false;
		return _bgmArray[_bgmPlayingIndex].audioSource.isPlaying;
	}

	public float GetBgmCurrentTime()
	{
		if( _bgmPlayingIndex < 0 || _bgmPlayingIndex + 1 > _bgmArray.Length)
			return 0f;

		if (null == _bgmArray[_bgmPlayingIndex].audioSource)
			return 0f;

		return _bgmArray[_bgmPlayingIndex].audioSource.time;
	}
	
	/// <summary>
	/// Uses source 0 at full fade volume and leaves source 1 unchanged.
	/// </summary>
	public void PlayBGMImmediatelly(string name, bool isLoop)
	{
		SoundInfo tempBGMInfo;
		if(dicSound.TryGetValue(name, out tempBGMInfo))
		{
			_bgmPlayingIndex = 0;
			_bgmArray[_bgmPlayingIndex].audioSource.clip = (AudioClip)tempBGMInfo.clip;
			_bgmArray[_bgmPlayingIndex].playingState = PlayingState.Playing;
			_bgmArray[_bgmPlayingIndex].fadeVolume = 1;
			UpdateBGMVolume(_bgmArray[_bgmPlayingIndex]);
			_bgmArray[_bgmPlayingIndex].audioSource.Play();
			_bgmArray[_bgmPlayingIndex].audioSource.loop = isLoop;
		}
	}

	/// <summary>
	/// A match requires a soundArray entry with the clip's name, so the result is either the clip's
	/// own name or an empty string.
	/// </summary>
	public string GetBgmNameByAudioClip(AudioClip clip)
	{
		if (null == clip)
			return string.Empty;

		foreach(SoundInfo soundInfo in settingVariable.soundArray)
		{
			if (soundInfo.name.Equals(clip.name))
				return soundInfo.name;
		}

		return string.Empty;
	}

	/// <summary>
	/// The returned id is -1 both for an entry whose clip failed to load and for no match.
	/// </summary>
	public int GetSeIDByAudioClip(AudioClip clip)
	{
		if (null == clip)
			return -1;

		foreach (SoundInfo soundInfo in settingVariable.soundArray)
		{
			if (soundInfo.name.Equals(clip.name))
				return soundInfo.id;
		}

		return -1;
	}

	/// <summary>
	/// Returns 0 when the name is missing, which is also the id of the first soundArray entry.
	/// </summary>
	public int GetSoundId( string soundName )
	{
		SoundInfo info = null;
		if ( dicSound.TryGetValue( soundName, out info ) )
		{
			return info.id;
		}
		return 0;
	}

	/// <summary>
	/// Starts the source at zero fade volume, and Update then raises it to 1.
	/// </summary>
	private void FadeOutBGM(int bgmSourceIndex)
	{
		_bgmArray[bgmSourceIndex].playingState = PlayingState.FadeOut;
		_bgmArray[bgmSourceIndex].fadeVolume = 0;	
		_bgmArray[bgmSourceIndex].audioSource.Play();	
		this.UpdateBGMVolume(_bgmArray[bgmSourceIndex]);
	}
	
	/// <summary>
	/// Update then lowers fadeVolume from 1 and stops the source at 0.
	/// </summary>
	private void FadeInBGM(int bgmSourceIndex)
	{
		_bgmArray[bgmSourceIndex].playingState = PlayingState.FadeIn;
		_bgmArray[bgmSourceIndex].fadeVolume = 1;
		this.UpdateBGMVolume(_bgmArray[bgmSourceIndex]);
	}
	
	private void UpdateBGMVolume(BGM bgm)
	{
		// Example: a default of 0.8, a per-source volume of 1 and a fadeVolume of 0.5 give 0.4.
		bgm.audioSource.volume = _isMute ? 0f : (settingVariable.defaultBGMVolume * bgm.volume) * bgm.fadeVolume;
	}
	
	/// <summary>
	/// With isFadeIn, both sources ramp down and Update stops them. Otherwise both stop at once and
	/// reset to zero fade volume.
	/// </summary>
	public void StopBGM(bool isFadeIn = false)
	{
		if(isFadeIn)
		{
			for(int i=0; i<_bgmArray.Length; i++)
			{
				this.FadeInBGM(i);
			}	
		}
		else
		{
			for(int i=0; i<_bgmArray.Length; i++)
			{
				_bgmArray[i].audioSource.Stop();
				_bgmArray[i].playingState = PlayingState.Stop;
				_bgmArray[i].fadeVolume = 0;
			}	
		}
	}
	
	/// <summary>
	/// Clamps the value to 0..1 (for example, 1.3 becomes 1) and applies it to both BGM sources
	/// immediately.
	/// </summary>
	public void SetBGMVolume(float volume)
	{
		if(volume > 1)
		{
			volume = 1;
		}	
		else if(volume < 0)
		{
			volume = 0;
		}
		
		settingVariable.defaultBGMVolume = volume;
		this.UpdateBGMVolume();
	}
	
	/// <summary>
	/// Clamps the value to 0..1 and reapplies it to the shared and stoppable sources. Unique
	/// sources keep the volume set when they were created.
	/// </summary>
	public void SetSEVolume(float volume)
	{
		if(volume > 1)
		{
			volume = 1;
		}	
		else if(volume < 0)
		{
			volume = 0;
		}
		
		settingVariable.defaultSEVolume = volume;
		this.UpdateSEVolume();
	}
	
	/// <summary>
	/// While muted every source is set to zero volume.
	/// </summary>
	private void UpdateBGMVolume()
	{
		for(int i=0; i<this._bgmArray.Length; i++)
		{
			this.UpdateBGMVolume(_bgmArray[i]);
		}
	}

	private void UpdateSEVolume(SE se)
	{
		se.audioSource.volume = _isMute ? 0f : settingVariable.defaultSEVolume * se.volume;
	}
	
	private void UpdateSEVolume()
	{
		UpdateSEVolume(_nonStopSe);
		foreach(SE se in _stoppableSeList)
		{
			this.UpdateSEVolume(se);
		}
	}
	
	/// <summary>
	/// Mute zeroes volumes without stopping playback. Unmuting recomputes them from the stored
	/// settings.
	/// </summary>
	public void SetMute(bool isMute)
	{
		_isMute = isMute;
		UpdateBGMVolume();
		UpdateSEVolume();
	}

	/// <summary>
	/// The info is registered before the coroutine starts, and the coroutine removes it after
	/// playing. RemoveReserveSE on a finished reservation therefore finds nothing and does nothing.
	/// </summary>
	public ReserveSoundInfo ReservePlaySE(int id, float delay)
	{
		ReserveSoundInfo info = new ReserveSoundInfo();
		this._reserveSoundInfoList.Add(info);
		info._SoundID = id;
		info._ReserveCoroutine = StartCoroutine( this.coReservePlaySE(id, delay, info) );

		return info;
	}

	public void RemoveReserveSE(ReserveSoundInfo info)
	{
		var reserveInfo = this._reserveSoundInfoList.Find(X => X == info);
		if( null != reserveInfo )
		{
			StopCoroutine(reserveInfo._ReserveCoroutine);
			this._reserveSoundInfoList.Remove(info);
		}
	}

	private IEnumerator coReservePlaySE(int id, float delay, ReserveSoundInfo info)
	{
		yield return new WaitForSeconds(delay);
		this.PlaySE(id);

		this._reserveSoundInfoList.Remove(info);
	}

	/// <summary>
	/// This overload returns no handle, so RemoveReserveSE cannot cancel the delayed play.
	/// </summary>
	public void ReservePlaySE(SoundName soundName, float delay)
	{
		StartCoroutine(this.coReservePlaySE(soundName, delay));
	}

	private IEnumerator coReservePlaySE(SoundName soundName, float delay)
	{
		yield return new WaitForSeconds(delay);
		this.PlaySE(soundName);
	}

	/// <summary>
	/// Preload: false인 BGM들만.
	/// </summary>
	public void UnloadSoundData()
	{
		// Skips the clip on the current BGM source and any clip not loaded. Clips marked
		// preloadAudioData stay in memory.
		foreach (KeyValuePair<string, SoundInfo> sound in this.dicSound)
		{
			if (null != sound.Value.clip && false == sound.Value.clip.preloadAudioData)
			{
				if (-1 != _bgmPlayingIndex && _bgmArray[_bgmPlayingIndex].audioSource.clip == sound.Value.clip)
					continue;

				if (AudioDataLoadState.Loaded == sound.Value.clip.loadState)
					sound.Value.clip.UnloadAudioData();
			}
		}
	}


	/// <summary>
	/// 캐싱 리스트 => enumNameList
	/// </summary>
	private static List<string> _enumNameList = null;

	/// <summary>
	/// 일치하는 이름의 Enum을 반환
	/// </summary>
	public static SoundName GetSoundNameType(string name)
	{
		//캐싱
		if (null == _enumNameList)
		{
			// The name list is built once and shared by all callers through the static field.
			// Checking membership first lets unknown names return SoundName.None instead of making
			// Enum.Parse throw.
			_enumNameList = new List<string>();
			string[] TempNameList = System.Enum.GetNames(typeof(SoundName));
			for (int i = 0; i < TempNameList.Length; ++i)
			{
				_enumNameList.Add(TempNameList[i]);
			}
		}
		//iter - enumNameList의 성분 체크
		if (null == _enumNameList.Find(x => x == name))
			return SoundName.None;
		//일치 Enum 반환
		return (SoundName)System.Enum.Parse(typeof(SoundName), name);
	}

}
