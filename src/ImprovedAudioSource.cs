using UnityEngine;

/// <summary>
/// A sound source with a volume from 0 to 1, heard only while the player has music (for music
/// sources) or sounds switched on in the options.
/// </summary>
public class ImprovedAudioSource : MonoBehaviour
{
	public AudioClip clip;
	public bool isMusic;

	float volume = 1f;
	bool playing;
	bool initialized = false;
	AudioSource source;

	void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (initialized)
		{
			return;
		}

		source = gameObject.AddComponent<AudioSource>();
		volume = 1f;
		initialized = true;
	}

	public AudioClip Clip
	{
		get { return clip; }
		set { clip = value; }
	}

	public float Volume
	{
		get { return volume; }
		set
		{
			Init();
			volume = source.volume = Mathf.Clamp01(value);
		}
	}

	/// <summary>
	/// Playing and not muted by the options.
	/// </summary>
	public bool IsPlaying
	{
		get { return playing && IsEnabledInOptions; }
	}

	bool IsEnabledInOptions
	{
		get { return isMusic ? Options.MusicEnabled : Options.SoundEnabled; }
	}

	public void Play()
	{
		Init();
		playing = true;
		source.clip = clip;
		source.mute = !IsEnabledInOptions;
		source.Play();
	}

	/// <summary>
	/// A switch in the options reaches a sound that is already playing.
	/// </summary>
	void Update()
	{
		if (playing)
			source.mute = !IsEnabledInOptions;
	}

	public void Stop()
	{
		Init();
		playing = false;
		source.Stop();
	}
}
