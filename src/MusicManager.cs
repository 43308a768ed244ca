/*
 * Keeps one persistent object that loops a single AudioClip through its AudioSource. Instance
 * creates the object on demand, and Awake adds the looping source and applies the saved music
 * volume. Volume and pitch can be set at once or tweened with iTween, which calls ChangeVolume or
 * SetPitch by name on each update; ForceSet stops those tweens. The stopped flag separates an
 * explicit Stop from the pause at volume zero.
 */
using UnityEngine;

/*! @brief Utility class to manage song playback parameters.
 */
public class MusicManager : MonoBehaviour
{
	public AudioClip songToPlay;

	private static MusicManager instance;

	public float volume = 1f;
	public float pitch = 1f;

	private bool stopped = true;

	public static MusicManager Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake at once, which sets instance and adds the AudioSource.
				instance = new GameObject("MusicManager").AddComponent<MusicManager>();
			}
			return instance;
		}
	}

	public void OnApplicationQuit()
	{
		// Cleared on quit so the getter does not keep the old reference.
		instance = null;
	}

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			
			gameObject.AddComponent<AudioSource>();
			GetComponent<AudioSource>().loop = true;

			// Goes through SetVolume, which skips values equal to the field, so a saved volume of
			// 1 leaves the source at its default.
			ChangeVolume(Blackboard.Instance.saveData.musicVolume);
		}

		DontDestroyOnLoad(gameObject);
		
		// A second manager is only reported, not removed.
		if(FindObjectsOfType(typeof(MusicManager)).Length > 1)
		{
			Debug.LogError("Only a music manager can exist in the scene");
		}

	}

	void Start ()
	{
        if (songToPlay != null && GetComponent<AudioSource>() != null)
        {
            Play();
        }
	}

	
	public void ForceSet(float _volume, float _pitch)
	{
		iTween.Stop (gameObject);
		SetVolume (_volume);
		SetPitch (_pitch);
	}

	/*!
		Set the music volume
	*/
	public void SetVolume(float _volume)
	{
        // Equal values are ignored, so the field must stay in step with the source.
        if (_volume != volume)
        {
            volume = _volume;

            GetComponent<AudioSource>().volume = _volume;

            // Volume 0 pauses; raising it again resumes playback unless Stop was called.
            if (_volume == 0)
            {
                GetComponent<AudioSource>().Pause();
            }
            else if (!GetComponent<AudioSource>().isPlaying && !stopped)
            {
                GetComponent<AudioSource>().Play();
            }
        }
	}

    /*!
		Animte the current volume to a new volume it uses iTween
	*/
    public void SetVolume(float _volume, float _time)
    {
		// iTween calls ChangeVolume by name on each update, so its name matters; ignoretimescale
		// keeps the fade running while the time scale is 0.
		iTween.ValueTo (gameObject, iTween.Hash("time", _time, "onupdate", "ChangeVolume", "from", volume, "to", _volume, "ignoretimescale", true));
    }

	public void SetPitch(float _pitch)
	{
        pitch = _pitch;
        GetComponent<AudioSource>().pitch = _pitch;

	}

	public void SetPitch(float _from, float _to, float _time, float _delay = 0f, bool _ignoreTimeScale = false)
	{
		iTween.ValueTo (gameObject, iTween.Hash("time", _time, "onupdate", "SetPitch", "from", _from, "to", _to, "delay", _delay, "ignoretimescale", _ignoreTimeScale));
	}

	public void Play()
	{
		if (songToPlay == null)
		{
			Debug.Log("Song yo play must be setted");
			return;
		}

		GetComponent<AudioSource>().clip = songToPlay;
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().Play();

		stopped = false;
	}

    public void Play(AudioClip _newSong)
    {
        // Restarts only for a different clip or when nothing is playing; the same clip already
        // playing carries on.
        if ((songToPlay != null && _newSong != songToPlay ) || (songToPlay == null || !GetComponent<AudioSource>().isPlaying))
        {
            songToPlay = _newSong;
            Play();
        }

    }

	public void Stop()
	{
		if (GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().Stop ();
			// stopped changes only if something was playing.
			stopped = true;
		}
	}

    #region Internal Void

    private void ChangeVolume(float _newVolume)
    {
        SetVolume(_newVolume);
    }

    #endregion
}
