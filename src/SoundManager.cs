using UnityEngine;

/// <summary>
/// Sound effects of the scene. Clips by index: 0 click, 2 crash of a rival, 3 wall, 4-7 nitro by
/// car grade, 9 traffic cone. Each clip gets its own source so a looping one can be stopped.
/// Nothing starts while sound is off in the settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip[] clips;
	public AudioSource engineSource;
	public AudioSource skidSource;

	private AudioSource[] sources;

	private static SoundManager _instance = null;

	void Awake()
	{
		_instance = this;
		sources = new AudioSource[clips == null ? 0 : clips.Length];
		for (int i = 0; i < sources.Length; i++)
		{
			if (clips[i] == null)
			{
				continue;
			}
			sources[i] = gameObject.AddComponent<AudioSource>();
			sources[i].clip = clips[i];
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	static bool IsSoundOn()
	{
		return GamePreferences.Instance.IsSoundOn;
	}

	public static void PlaySound(int index, bool play)
	{
		PlaySound(index, play, false);
	}

	public static void PlaySound(int index, bool play, bool loop)
	{
		if (_instance == null || index < 0 || index >= _instance.sources.Length || _instance.sources[index] == null)
		{
			return;
		}
		Play(_instance.sources[index], play, loop);
	}

	// Starts the source (while sound is on) or stops it.
	static void Play(AudioSource source, bool play, bool loop)
	{
		if (play && IsSoundOn())
		{
			source.loop = loop;
			source.Play();
		}
		else if (!play)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// The skid loops while the car drifts, its volume following the drift angle.
	/// </summary>
	public static void PlaySkidSound(bool play, float volume)
	{
		if (_instance == null || _instance.skidSource == null)
		{
			return;
		}
		AudioSource source = _instance.skidSource;
		if (play && IsSoundOn())
		{
			source.volume = volume;
			if (!source.isPlaying)
			{
				source.loop = true;
				source.Play();
			}
		}
		else if (!play)
		{
			source.Stop();
		}
	}

	public static void AdjustEngineSound(float pitch)
	{
		if (_instance == null || _instance.engineSource == null)
		{
			return;
		}
		_instance.engineSource.pitch = pitch;
	}

	public static void PlayEngineSound(bool play)
	{
		if (_instance == null || _instance.engineSource == null)
		{
			return;
		}
		Play(_instance.engineSource, play, true);
	}
}
