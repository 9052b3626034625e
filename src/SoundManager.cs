/*
 * Keeps one persistent audio object for the game. Awake builds pools of five one-shot and five
 * looping AudioSources, plus a music source and an AudioListener, all as children, and indexes the
 * inspector clips by name. Each effect request takes the next idle pooled source round-robin and
 * is dropped when all are busy. Looping sources follow a caller's transform until they are
 * stopped. Music is loaded from Resources by name, and Mute and the volume properties push their
 * values onto every source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a later SoundManager overwrites it.
    /// </summary>
    public static SoundManager Instance;
    public AudioClip[] allSFXClips;

    /// <summary>
    /// Awake fills both pools in pairs, so they always have equal counts, and the volume and stop
    /// loops rely on that. A looping entry becomes null if a transform it was attached to is
    /// destroyed, so looping code checks for null and refills the slot.
    /// </summary>
    private List<AudioSource> _SFXSources = new List<AudioSource>();
    private List<AudioSource> _SFXLoopingSources = new List<AudioSource>();
    /// <summary>
    /// Round-robin cursors: each holds the slot to try first on the next request and is kept in the
    /// range 0 to Count-1.
    /// </summary>
    private int	_currentSource = 0;
    private int	_currentLoopingSource = 0;
    private AudioSource _MusicSource;
    private AudioListener _mainAudioListener;
    private const int _cNumAudioClips = 5;

    private bool _mute = false;
    /// <summary>
    /// Needs Awake to have run first, because it writes to the music source. The flag is also saved
    /// to game data, as 0 when muted and 1 when not.
    /// </summary>
    public bool Mute { 
        get {
            return _mute;
        }
        set {
            _mute = value;
            _MusicSource.mute = _mute;
            foreach (AudioSource source in _SFXSources)
            {
                if (source == null)
                    continue;
                source.mute = _mute;
            }
            
            foreach (AudioSource source in _SFXLoopingSources)
            {
                if (source == null)
                    continue;
                source.mute = _mute;
            }
            
            if (Facades<GameDataFacade>.Instance != null)
            {
                GlobalDefines._globalDummyValue.setNumber(_mute ? 0 : 1);
                Facades<GameDataFacade>.Instance.ManageGameData(true, GameDataFacade.DATA_PARAM.SOUND, ref GlobalDefines._globalDummyValue);
                Facades<GameDataFacade>.Instance.Save("sound");
            }
        } 
    }

    private bool _isFading = false;

    private float _volumeSFX = 1f;
    private float _volumeMusic = 1f;
    /// <summary>
    /// Music plays at 35% of volumeMusic and effects at the full volumeSFX. For example,
    /// volumeMusic 0.5 gives a music source volume of 0.175.
    /// </summary>
    private const float _cMusicVolumeRatio = 0.35f;
    private const float _cSFXVolumeRatio = 1.0f;

    /// <summary>
    /// Keyed by clip name from allSFXClips; effect requests for names not in it are ignored.
    /// </summary>
    private Dictionary<string, AudioClip> _sfxLookup = new Dictionary<string,AudioClip>();


    public float volumeSFX
    {
        get{ return _volumeSFX; }
        set{ 
            _volumeSFX = value;
            int numAudioClips = _SFXSources.Count;
            for ( int i = 0; i < numAudioClips; ++i)
            {
                _SFXSources[i].volume = value * _cSFXVolumeRatio;
                if (_SFXLoopingSources[i] != null)
                    _SFXLoopingSources[i].volume = value * _cSFXVolumeRatio;
            }
        }
    }

    /// <summary>
    /// Sets the single music source to value times 0.35. PlayMusic reapplies it, which restores the
    /// volume after a fade.
    /// </summary>
    public float volumeMusic
    {
        get{ return _volumeMusic; }
        set{
            _volumeMusic = value;
            int numAudioClips = _SFXSources.Count;
            for ( int i = 0; i < numAudioClips; ++i)
            {
                _MusicSource.volume = value * _cMusicVolumeRatio;
            }
        }
    }
    
    public string CurrentMusic
    {
        get
        {
            if (_MusicSource != null && _MusicSource.isPlaying)
                return _MusicSource.clip.name;
            else
                return string.Empty;
        }
    }

    public void UseManagedAudioListener( bool use )
    {
        _mainAudioListener.enabled = use;
    }

    public void PlayOneShot3DSound( string soundName, Vector3 position) 
    {
        PlayOneShot3DSound( soundName, position, false );
    }

    /// <summary>
    /// Stopped looping sources are reparented to this object, so they no longer follow the object
    /// they were attached to.
    /// </summary>
    public void StopAllSFX()
    {
        int numAudioClips = _SFXSources.Count;
        for ( int i = 0; i < numAudioClips; ++i)
        {
            if ( _SFXSources[i].isPlaying ){
                _SFXSources[i].Stop();
            }
            if ( _SFXLoopingSources[i] != null && _SFXLoopingSources[i].isPlaying) {
                _SFXLoopingSources[i].Stop();
                _SFXLoopingSources[i].transform.parent = transform;
            }
        }
    }

    /// <summary>
    /// Only touches the slot at the looping cursor, and only when it is null, giving the new source
    /// the current effect volume.
    /// </summary>
    public void CreateLoopingSoundSource()
    {
        if ( _SFXLoopingSources[_currentLoopingSource] == null)
        {
            GameObject go = new GameObject("LoopingAudio");
            go.AddComponent<AudioSource>();
            go.transform.parent = transform;
            _SFXLoopingSources[_currentLoopingSource] = go.audio;
            _SFXLoopingSources[_currentLoopingSource].volume = _volumeSFX * _cSFXVolumeRatio;
        }
    }

    /// <summary>
    /// Looping effects are muted while paused and return to the manager's mute flag afterwards;
    /// one-shot effects and music are not touched.
    /// </summary>
    public void OnPause(bool paused)
    {
        foreach (AudioSource source in _SFXLoopingSources)
        {
            if (source == null)
                continue;
            source.mute = paused ? true : _mute;
        }
    }

    /// <summary>
    /// Stops every matching looping source, not just the first one, and hands each back to this
    /// object.
    /// </summary>
    public void StopLooping3DSound( string soundName)
    {
        for (int i=0; i<_SFXLoopingSources.Count; ++i)
        {
            if (_SFXLoopingSources[i] != null && _SFXLoopingSources[i].clip != null && _SFXLoopingSources[i].clip.name == soundName)
            {
                _SFXLoopingSources[i].Stop();
                _SFXLoopingSources[i].transform.parent = transform;
            }
        }
    }

    public void PlayLooping3DSound( string soundName, Transform parentToAttachTo)
    {

        if (!_sfxLookup.ContainsKey(soundName))
            return;

        if ( _SFXLoopingSources[_currentLoopingSource] == null)
        {
            CreateLoopingSoundSource();
        }

        // Searches from the cursor for an idle source, refilling null slots on the way, since a
        // new source is idle. Coming back to the start means every source is busy, and the request
        // is dropped. Example: with the cursor at 3 and slots 3 and 4 playing, it wraps to 0,
        // plays there and leaves the cursor at 1.
        int startSoundClips = _currentLoopingSource;
        while ( _SFXLoopingSources[_currentLoopingSource].isPlaying)
        {
            _currentLoopingSource++;

            if ( _currentLoopingSource >= _SFXLoopingSources.Count )
            {
                _currentLoopingSource = 0;
            }

            if ( _SFXLoopingSources[_currentLoopingSource] == null)
            {
                CreateLoopingSoundSource();
            }

            if ( _currentLoopingSource == startSoundClips ) 
                return;
        }

        // The source follows parentToAttachTo at its local origin until it is stopped.
        _SFXLoopingSources[_currentLoopingSource].transform.parent = parentToAttachTo;
        _SFXLoopingSources[_currentLoopingSource].transform.localPosition = Vector3.zero;
        
        _SFXLoopingSources[_currentLoopingSource].clip = _sfxLookup[soundName];
        _SFXLoopingSources[_currentLoopingSource].loop = true;
        _SFXLoopingSources[_currentLoopingSource].volume = _volumeSFX * _cSFXVolumeRatio;
        // Takes the manager's mute flag, whatever a previous use or OnPause left on the reused
        // source.
        _SFXLoopingSources[_currentLoopingSource].mute= _mute;
        _SFXLoopingSources[_currentLoopingSource].Play();

        _currentLoopingSource++;

        if ( _currentLoopingSource >= _SFXLoopingSources.Count )
        {
            _currentLoopingSource = 0;
        }
    }

    public void PlayOneShot3DSound( string soundName, Vector3 position, bool killOld)
    {
        if (!_sfxLookup.ContainsKey(soundName))
            return;

        // Stopping earlier copies of the clip also frees their sources for this request.
        if ( killOld )
        {
            for ( int i=0; i<_SFXSources.Count; ++i)
            {
                if (_SFXSources[i].clip != null && _SFXSources[i].clip.name == soundName)
                {
                    _SFXSources[i].Stop();
                }
            }
        }

        // Same round-robin search as for looping sounds, but without null refills; when all
        // sources are busy, the sound is skipped.
        int startSoundClips = _currentSource;
        while ( _SFXSources[_currentSource].isPlaying)
        {
            _currentSource++;

            if ( _currentSource >= _SFXSources.Count )
            {
                _currentSource = 0;
            }

            if ( _currentSource == startSoundClips ) 
                return;
        }

        _SFXSources[_currentSource].transform.position = position;
        _SFXSources[_currentSource].clip = _sfxLookup[soundName];
        _SFXSources[_currentSource].Play();

        _currentSource++;
        
        if ( _currentSource >= _SFXSources.Count )
        {
            _currentSource = 0;
        }
    }

    /// <summary>
    /// A call made while another fade is running does nothing.
    /// </summary>
    public void FadeMusicOut(float time)
    {
        StartCoroutine( doMusicFade(time));
    }

    IEnumerator doMusicFade(float time)
    {
        if (!_isFading) 
        {
            _isFading = true;

            float startTime = Time.time;

            bool done = false;
            while (!done)
            {
                // Mathf.Lerp clamps t. With volumeMusic 1 and a 2 second fade, the volume is 0.175
                // after one second and 0 at two seconds, when the source is stopped.
                float t = (Time.time - startTime) / time;

                _MusicSource.volume = Mathf.Lerp(_volumeMusic * _cMusicVolumeRatio, 0, t); 

                if (t >= 1.0f) {
                    _MusicSource.Stop();
                    done = true;
                }
                yield return null;
            }

            _isFading = false;
        }
    }

    public void StopMusic()
    {
        _MusicSource.Stop();
    }

    public void PlayMusic( string soundName)
    {
        PlayMusic( soundName, true, true );
    }

    public void PlayMusic( string soundName, bool restartIfAlreadyPlaying )
    {
        PlayMusic( soundName, restartIfAlreadyPlaying, true );
    }

    public void PlayMusic( string soundName, bool restartIfAlreadyPlaying, bool loop)
    {
        // Returns early only when that same clip is already playing and restart is not wanted; in
        // every other case the music plays from the start.
        if (_MusicSource.isPlaying && !restartIfAlreadyPlaying && soundName == _MusicSource.clip.name)
            return;
            
        Debug.Log("SoundManager::PlayMusic() - " + soundName);

        // A fade still running would lower and then stop the new music, so it ends here.
        StopAllCoroutines();
        _isFading = false;
        _MusicSource.Stop();
        // A different name drops the current clip so the new one is loaded; the same name keeps
        // the loaded clip and skips Resources.Load.
        if ( _MusicSource.clip != null && soundName != _MusicSource.clip.name)
        {
            _MusicSource.clip = null;
        }

        if ( _MusicSource.clip == null )
        {
            _MusicSource.clip = Resources.Load( soundName ) as AudioClip;
        }

        if ( _MusicSource.clip == null )
        {
            Debug.LogWarning("SoundManager: Unable to find music [" + soundName + "] in resources. Cannot play.");
            return;
        }

        // Reapplies the music volume, undoing what a finished or stopped fade left behind.
        volumeMusic = _volumeMusic;
        _MusicSource.loop = loop;
        _MusicSource.Play();

        Debug.Log("SoundManager::~PlayMusic()");
    }

    void Awake()
    {
        Debug.Log("Initialising Sound Manager");

        // Because we only want one instance of sound manager.
        // Need to do it this way instead of singleton
        // so that we can reference the public fields
        // in the editor
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // grab a bunch of AudioSourceObjects
        for ( int i = 0; i < _cNumAudioClips; ++i )
        {
            // setup a SFX audiosource
            GameObject go = new GameObject("Audio");
            go.AddComponent<AudioSource>();
            go.transform.parent = transform;
            _SFXSources.Add( go.audio );

            // setup a Looping SFX audio source
            GameObject loopGo = new GameObject("LoopingAudio");
            loopGo.AddComponent<AudioSource>();
            loopGo.transform.parent = transform;
            _SFXLoopingSources.Add( loopGo.audio );
        }

        // setup the music player - Loops by default.
        GameObject musicGO = new GameObject("Music");
        _MusicSource = musicGO.AddComponent<AudioSource>();
        musicGO.transform.parent = transform;

        // setup the audio listener so that we dont need to have
        // one attached to the camera when we switch.
        // this should be disabled whenever our camera are off disabled.
        GameObject audioListenerGO = new GameObject("AudioListener");
        _mainAudioListener = audioListenerGO.AddComponent<AudioListener>();
        audioListenerGO.transform.parent = transform;
        //END SETUP AUDIO

        //Cache SFX audio lookups
        for ( int i = 0; i < allSFXClips.Length; i++)
        {
            // If a clip name appears twice, the later clip is kept.
            _sfxLookup[allSFXClips[i].name] = allSFXClips[i];
        }
        
        // Effects start at volume 1.0 and music at 0.35.
        volumeSFX = 1;
        volumeMusic = 1.0f;
    }
}
