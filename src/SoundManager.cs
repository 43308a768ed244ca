/*
 * Plays the game's sound effects. One persistent object keeps two pools of AudioSources
 * (AudioSourcePool): 2D sources on the object itself and 3D sources on child objects that are
 * moved to where the sound happens. Sounds that come with their own AudioSource play through it.
 * Every sound plays at the effects volume, which Blackboard sets from the saved game; at volume 0
 * nothing is played.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private const int MAX_2D_SOUNDS = 8;
    private const int MAX_3D_SOUNDS = 8;

    private static SoundManager instance;

    public float volume = 1f;

    private AudioSourcePool audioSources2D;
    private AudioSourcePool audioSources3D;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, which sets instance and prepares the sources.
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
        volume = Blackboard.Instance.saveData.soundVolume;
        PrepareAudioSources();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SetVolume(float _volume)
    {
        volume = _volume;
    }

    /// <summary>
    /// Makes the pools the first time; later calls let go of the clips the pools still hold.
    /// </summary>
    public void PrepareAudioSources()
    {
        if (audioSources2D == null)
        {
            audioSources2D = new AudioSourcePool(MAX_2D_SOUNDS, gameObject, false);
            audioSources3D = new AudioSourcePool(MAX_3D_SOUNDS, gameObject, true);
        }
        else
        {
            audioSources2D.FreeResources();
            audioSources3D.FreeResources();
        }
    }

    public void Play2DSound(AudioClip _clip)
    {
        Play2DSound(_clip, 1f, 0f, 1f);
    }

    public void Play2DSound(AudioClip _clip, float _pitch, float _delay, float _volume)
    {
        if (_clip == null || volume == 0)
            return;

        AudioSource source = audioSources2D.getAudioSource();
        source.spatialBlend = 0f;
        Play(_clip, source, _pitch, _delay, _volume);
    }

    public void Play2DSound(AudioClip _clip, AudioSource _source)
    {
        if (_clip == null || _source == null || volume == 0)
            return;

        _source.spatialBlend = 0f;
        Play(_clip, _source, 1f, 0f, 1f);
    }

    public void Play3DSound(AudioClip _clip, AudioSource _source)
    {
        if (_clip == null || _source == null || volume == 0)
            return;

        _source.spatialBlend = 1f;
        Play(_clip, _source, 1f, 0f, 1f);
    }

    public void Play3DSound(AudioClip _clip, float _minDistance, float _maxDistance, Vector3 _position)
    {
        if (_clip == null || volume == 0)
            return;

        AudioSource source = audioSources3D.getAudioSource();
        source.transform.position = _position;
        source.spatialBlend = 1f;
        source.minDistance = _minDistance;
        source.maxDistance = _maxDistance;
        Play(_clip, source, 1f, 0f, 1f);
    }

    private void Play(AudioClip _clip, AudioSource _source, float _pitch, float _delay, float _volume)
    {
        _source.clip = _clip;
        _source.loop = false;
        _source.pitch = _pitch;
        _source.volume = volume * _volume;

        if (_delay > 0f)
            _source.PlayDelayed(_delay);
        else
            _source.Play();
    }
}
