/*
 * Plays sound effects and music through two growable pools of AudioSource components, each on its
 * own child GameObject, and keeps an on/off switch for each kind in PlayerPrefs. Init must run
 * first, since it reads the switches and creates the listener and both lists. PlayAudio loads a
 * clip, renames it to the requested name and gives it to a free source from the matching pool. The
 * stop and loop methods later find sources by that clip name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundCtrl : PCompSingleTon<SoundCtrl>
{
    public AudioListener mAudioListener;
    public List<AudioSource> mAudioSourceList;
    public List<AudioSource> mMusicSourceList;
    AudioSource mTempAudioSource;
    AudioClip mTempAudioClip;
    /// <summary>
    /// PlayerPrefs keys, each holding 1 for on and 0 for off.
    /// </summary>
    const string MUSCION = "MusciOn";
    const string AUDIOON = "AudioOn";
    public bool IsMusicOn = true;
    public bool IsAudioOn = true;

    /// <summary>
    /// Cached pool sizes that bound every loop below; they change only when a Get...Source method
    /// adds a source.
    /// </summary>
    int mAudioCount;
    int mMusicCount;

    public void Init()
    {
        // A stored 1 means on and any other value means off; when the key is missing, the flag
        // keeps its default of true and 1 is written.
        if (PlayerPrefs.HasKey(MUSCION))
        {
            if (PlayerPrefs.GetInt(MUSCION) == 1)
            {
                IsMusicOn = true;
            }
            else
            {
                IsMusicOn = false;
            }
        }
        else
        {
            PlayerPrefs.SetInt(MUSCION, 1);
        }

        if (PlayerPrefs.HasKey(AUDIOON))
        {
            if (PlayerPrefs.GetInt(AUDIOON) == 1)
            {
                IsAudioOn = true;
            }
            else
            {
                IsAudioOn = false;
            }
        }
        else
        {
            PlayerPrefs.SetInt(AUDIOON, 1);
        }
        
		mAudioListener = gameObject.AddComponent<AudioListener>();
        // The pools exist only after this, so PlayAudio and the stop methods depend on Init having
        // run.
        mAudioSourceList = new List<AudioSource>();
        mMusicSourceList = new List<AudioSource>();

    }

    public void ChangeListenerParent(Transform partTrans)
    {
        // Passing false keeps local position, rotation and scale, so the listener and pooled
        // sources move with the new parent.
        transform.SetParent(partTrans, false);
    }

    public void PlayAudio(string name, bool isLoop = false, bool isMusic = false)
    {
        // When the matching switch is off, nothing is loaded and the call does nothing.
        if (isMusic)
        {
            if (IsMusicOn)
            {
                mTempAudioClip = PResMgr.GetAudio(name);
                // Renaming lets StopSoundByName and ChangeSoundLoopByName match this clip later.
                mTempAudioClip.name = name;
                mTempAudioSource = GetEnableMusicSource();
                mTempAudioSource.clip = mTempAudioClip;
                mTempAudioSource.loop = isLoop;
                mTempAudioSource.Play();
            }
        }
        else
        {
            if (IsAudioOn)
            {
                mTempAudioClip = PResMgr.GetAudio(name);
                mTempAudioClip.name = name;
                mTempAudioSource = GetEnableAudioSource();
                mTempAudioSource.clip = mTempAudioClip;
                mTempAudioSource.loop = isLoop;
                mTempAudioSource.Play();
            }
        }
    }

	// Stop audio play by name
	public void StopSoundByName(string name)
	{
        // Every matching source in both pools stops, so several copies of one effect end together.
        for (int i = 0; i < mMusicCount; i++)
        {
            if (mMusicSourceList[i].clip != null &&
                mMusicSourceList[i].clip.name == name)
            {
                mMusicSourceList[i].Stop();
            }
        }

        for (int i = 0; i < mAudioCount; i++)
        {
            if (mAudioSourceList[i].clip != null &&
                mAudioSourceList[i].clip.name == name)
            {
                mAudioSourceList[i].Stop();
            }
        }
	}

    // Change audio loop by name
    public void ChangeSoundLoopByName(string name, bool val)
    {
        // Only the first match changes, checking music first; if one effect plays on two sources,
        // only the lower-index one gets the new value.
        for (int i = 0; i < mMusicCount; i++)
        {
            if (mMusicSourceList[i].clip != null &&
                mMusicSourceList[i].clip.name == name)
            {
                mMusicSourceList[i].loop = val;
                return;
            }
        }

        for (int i = 0; i < mAudioCount; i++)
        {
            if (mAudioSourceList[i].clip != null &&
                mAudioSourceList[i].clip.name == name)
            {
                mAudioSourceList[i].loop = val;
                return;
            }
        }
    }

    public void StopAllMusic()
    {
        for (int i = 0; i < mMusicCount; i++)
        {
            mMusicSourceList[i].Stop();
        }
    }

    public void StopAllAudio()
    {
        for (int i = 0; i < mAudioCount; i++)
        {
            mAudioSourceList[i].Stop();
        }
    }

    AudioSource GetEnableAudioSource()
    {
        // Finished sources are reused, and a new child is added only when all are busy. For
        // example, with two playing sources the new object is "AudioSource2" and the count becomes
        // 3.
        for (int i = 0; i < mAudioCount; i++)
        {
            if (mAudioSourceList[i] != null &&
                !mAudioSourceList[i].isPlaying)
            {
                return mAudioSourceList[i];
            }
        }

        var go = new GameObject("AudioSource" + mAudioCount);
        go.transform.SetParent(transform, false);
        mTempAudioSource = go.AddComponent<AudioSource>();
        mAudioSourceList.Add(mTempAudioSource);
        mAudioCount = mAudioSourceList.Count;
        return mTempAudioSource;		
    }

    AudioSource GetEnableMusicSource()
    {
        for (int i = 0; i < mMusicCount; i++)
        {
            if (mMusicSourceList[i] != null &&
                !mMusicSourceList[i].isPlaying)
            {
                return mMusicSourceList[i];
            }
        }
        var go = new GameObject("MusicSource" + mMusicCount);
        go.transform.SetParent(transform, false);
        mTempAudioSource = go.AddComponent<AudioSource>();
        mMusicSourceList.Add(mTempAudioSource);
        mMusicCount = mMusicSourceList.Count;
        return mTempAudioSource;
    }

    public void TurnOffMusic()
    {
        IsMusicOn = false;
        PlayerPrefs.SetInt(MUSCION, 0);
        StopAllMusic();
    }
    public void TurnOnMusic()
    {
        IsMusicOn = true;
        PlayerPrefs.SetInt(MUSCION, 1);
        // Turning music on also starts this track looping.
        PlayAudio("sound__bgm_game01", true, true);
    }
    public void TurnOffAudio()
    {
        IsAudioOn = false;
        PlayerPrefs.SetInt(AUDIOON, 0);
        StopAllAudio();
    }

    public void TurnOnAudio()
    {
        IsAudioOn = true;
        // Nothing is replayed here; only later PlayAudio calls make sound again.
        PlayerPrefs.SetInt(AUDIOON, 1);
    }


}
