/*
 * A single persistent sound player: the first instance survives scene loads and later ones destroy
 * themselves. It maps titles to clips and builds the ball-landing and coin-pickup clip sets from
 * lists of titles. It plays one-shots, or randomly chosen and randomly pitched effects, on the
 * game source. It mutes both sources when the sound setting event fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
    private static SoundManager instance;
    [SerializeField] private List<SoundData> _musicData;
    [SerializeField] private AudioSource uiAudioSource;
    [SerializeField] private AudioSource gameAudioSource;
    [SerializeField] private List<SoundTitle> ballHitsTitles;
    [SerializeField] private List<SoundTitle> coinsPickupTitles;
    [SerializeField] private float lowPitchRange = .95f;				//The lowest a sound effect will be randomly pitched.
    [SerializeField] private float highPitchRange = 1.05f;

    private AudioClip[] ballHits;
    private AudioClip[] coinPickups;

    private readonly Dictionary<SoundTitle, AudioClip> _soundsDictionary = new Dictionary<SoundTitle, AudioClip>();
    public static SoundManager Instance => instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } 
        else if (instance != this)
        {
            // Destroy runs at frame end, so the duplicate returns here rather than run the rest of
            // Awake this frame.
            Destroy(gameObject);
            return;
        }
        
        // Only the surviving instance reaches this point, so the settings handler and the clip map
        // are set up once.
        DontDestroyOnLoad(gameObject);
      
        GameEventsSystem<SettingEvent,bool>.Instance.Subscribe(SettingEvent.IsSoundEnabledValueChanged, OnEnableSoundsChanged);
        foreach (var sound in _musicData)
        {
            _soundsDictionary.Add(sound.title, sound.audioClip);
        }

        ballHits =  GetClipsArray(ballHitsTitles);
        coinPickups =  GetClipsArray(coinsPickupTitles);
    }

    /// <summary>
    /// Titles without a clip are skipped, so the array can be shorter than the title list, or
    /// empty.
    /// </summary>
    private AudioClip[] GetClipsArray(IEnumerable<SoundTitle> titles)
    {
        var audioClips = new List<AudioClip>();
        foreach (var soundTitle in titles)
        {
            _soundsDictionary.TryGetValue(soundTitle, out var audioClip);
            if (audioClip != null)
            {
                audioClips.Add(audioClip);
            }
        }

        return audioClips.ToArray();
    }
    
    private void OnEnableSoundsChanged(bool soundsEnabled)
    {
        uiAudioSource.mute = !soundsEnabled;
        gameAudioSource.mute = !soundsEnabled;
    }
    public void PlaySingle(SoundTitle soundTitle, float volumeScale = 1f)
    {
        _soundsDictionary.TryGetValue(soundTitle, out var audioClip);
        if (audioClip != null)
        {
            PlaySingle(audioClip, volumeScale);
        }
    }

    public void PlayBallLanding()
    {
        RandomizeSfx(ballHits);
    }
    
    public void PlayCoinPickup()
    {
        RandomizeSfx(coinPickups);
    }
    

    public void PlaySingle (AudioClip clip, float volumeScale)
    {
        gameAudioSource.PlayOneShot (clip, volumeScale);
    }
    
    public void RandomizeSfx (params AudioClip[] clips)
    {
        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can come
        // up; an empty array makes the indexing throw.
        int randomIndex = Random.Range(0, clips.Length);
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        // The pitch stays set on the game source, so later PlayOneShot calls on it use it too.
        gameAudioSource.pitch = randomPitch;
        // Setting the clip and calling Play replaces whatever that source was playing, unlike
        // PlayOneShot, which layers sounds.
        gameAudioSource.clip = clips[randomIndex];
        gameAudioSource.Play (); 
    }
}
