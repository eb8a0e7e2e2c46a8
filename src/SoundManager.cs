/*
 * Plays the car engine, tyre skid and background music through three child AudioSources, with the
 * music and sound switches stored in obscured prefs. Awake seeds both settings to on for a first
 * run, and Start applies them. Update then drives the engine pitch from the player's speed, and
 * whenever the music has stopped while it is enabled and not paused, it starts a new random track.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundManager : MonoBehaviour {

    public static SoundManager instance;

    AudioSource mSkidEffect;
    AudioSource mCarEngine;
    AudioSource mBGM;

    Player mPlayer;

    public AudioClip[] kBGMSuffleList;

    public bool kIsMusic;
    public bool kIsSound;

    /// <summary>
    /// Each side skids independently; the shared skid sound stops only when both sides are off.
    /// </summary>
    bool mRightSkidOff = true;
    bool mLeftSkidOff = true;
    bool mIsMusicPause = false;

	// Use this for initialization
    void Awake()
    {
        instance = this;

        if (ObscuredPrefs.HasKey(StrDef.SETTING_MUSIC) == false)
        {
            ObscuredPrefs.SetInt(StrDef.SETTING_MUSIC, 1);
        }

        if (ObscuredPrefs.HasKey(StrDef.SETTING_SOUND) == false)
        {
            ObscuredPrefs.SetInt(StrDef.SETTING_SOUND, 1);
        }

    }

	void Start ()
    {
        mCarEngine = transform.Find("CarEngine").GetComponent<AudioSource>();
        mSkidEffect = transform.Find("SkidEffect").GetComponent<AudioSource>();
        mBGM = transform.Find("BackgroundMusic").GetComponent<AudioSource>();

        if (ObscuredPrefs.GetInt(StrDef.SETTING_MUSIC) == 1)
        {
            SetMusic(true);
        }
        else
        {
            SetMusic(false);
        }

        if (ObscuredPrefs.GetInt(StrDef.SETTING_SOUND) == 1)
        {
            SetSound(true);
        }
        else
        {
            SetSound(false);
        }


    }
	
	// Update is called once per frame
	void Update ()
    {
        // The player is picked up lazily from HierarchyMember, since it may not exist yet when
        // this starts; the frame that finds it does nothing else.
        if(mPlayer == null)
        {
            mPlayer = HierarchyMember.instance._Player;
            return;
        }

        if(mPlayer.kIsFallen)
        {
            mCarEngine.pitch = 2.6f;
        }
        else
        {
            // Pitch grows linearly with speed: stopped gives 0.3, half of max velocity gives 1.3,
            // and max gives 2.3.
            mCarEngine.pitch = (mPlayer.kCurrentVelocity / mPlayer.kMaxVelocity) * 2.0f + 0.3f;
        }

        //SoundSetting
        if (kIsMusic && mIsMusicPause == false && mBGM.isPlaying == false)
        {
            // Because each call picks a random clip, a track that ends here is followed by another
            // random one, which gives the shuffle.
            SetMusic(true);
        }
	}

    public void Pause(bool _isEffect, bool isMusic)
    {
        if (_isEffect)
        {
            mSkidEffect.Stop();
            mCarEngine.Stop();
        }

        if(isMusic)
        {
            // Setting this flag stops Update from restarting the music until Continue clears it.
            mIsMusicPause = true;
            mBGM.Stop();
        }


    }

    public void Continue()
    {
        mIsMusicPause = false;
        // Only the sound setting is reapplied here; music resumes on a later frame through Update
        // if it is enabled.
        instance.SetSound(instance.kIsSound);
    }

    public void SetMusic(bool _on)
    {
        kIsMusic = _on;

        if(kIsMusic)
        {
            ObscuredPrefs.SetInt(StrDef.SETTING_MUSIC, 1);
        }
        else
        {
            ObscuredPrefs.SetInt(StrDef.SETTING_MUSIC, 0);
        }

        if(_on)
        {
            if(kBGMSuffleList.Length > 0)
            {
                // The integer overload of Random.Range excludes the upper bound, so the index
                // stays within the list.
                int randomIndex = Random.Range(0, kBGMSuffleList.Length);
                Debug.Log("SOUND INDEX " + randomIndex.ToString());
                mBGM.clip = kBGMSuffleList[randomIndex];
                mBGM.Play();
            }
        }
        else
        {
            mBGM.Stop();
        }
    }

    public void SetSound(bool _on)
    {
        kIsSound = _on;

        if (kIsSound)
        {
            ObscuredPrefs.SetInt(StrDef.SETTING_SOUND, 1);
        }
        else
        {
            ObscuredPrefs.SetInt(StrDef.SETTING_SOUND, 0);
        }

        if (_on == false)
        {
            mSkidEffect.Stop();
            mCarEngine.Stop();
        }
        else
        {
            mCarEngine.Play();
        }
    }

    public float CarEnginePitch()
    {
        return mCarEngine.pitch;
    }

    public void Skid(bool _on, bool _right)
    {
        // With sound off, the side flags are left untouched.
        if (kIsSound == false)
            return;

        if (_on) // 자동차 스키드 발동
        {
            if (_right)
                mRightSkidOff = false;
            else
                mLeftSkidOff = false;


            if (mSkidEffect.isPlaying == false)
                mSkidEffect.Play();
        }
        else // 자동차 스키드 오프
        {
            if (_right)
                mRightSkidOff = true;
            else
                mLeftSkidOff = true;

            if(mSkidEffect.isPlaying
                && mLeftSkidOff == true 
                && mRightSkidOff == true)
                mSkidEffect.Stop();
        }
    }
}
