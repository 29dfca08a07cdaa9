/*
 * Instance makes the object on first use and keeps it across scene loads; Awake gives it two
 * sources, a looping one for BGM and one for effects. A cross-fade is a fade-out followed by a new
 * start: PlayBgmCrossFade sets isFadeOut and a pending name, and Update lowers the volume each
 * frame until it reaches zero. It then stops the track, restores full volume and plays the pending
 * track. A PlayBgm call made during a fade only replaces the pending name.
 */
using UnityEngine;

/// <summary>
/// Lazy singleton kept across scenes that plays sound effects and one BGM track; clips come from
/// Resources/Sound/Se and Resources/Sound/Bgm.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private const float FADE_SEC = 0.5f;

	private static AudioManager _instance;
	public static AudioManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("AudioManager").AddComponent<AudioManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private AudioSource bgmSource;
	private AudioSource seSource;
	private bool isFadeOut;
	// Played once the fade-out ends; StopBgmImmediately cancels it.
	private string pendingBgmName;
	private bool muteMode;

	public bool MuteMode
	{
		get { return muteMode; }
		set {
			muteMode = value;
			bgmSource.mute = value;
			seSource.mute = value;
		}
	}

	void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSource = gameObject.AddComponent<AudioSource>();
	}

	void Update()
	{
		if (!isFadeOut) {
			return;
		}
		// From a volume of 1, this reaches 0 after 0.5 s, for example 30 frames of 1/60 s.
		bgmSource.volume -= Time.deltaTime / FADE_SEC;
		if (bgmSource.volume <= 0) {
			// isFadeOut is cleared first, so the PlayBgm below starts the track instead of
			// queueing it again.
			isFadeOut = false;
			bgmSource.Stop();
			bgmSource.volume = 1;
			if (pendingBgmName != null) {
				string name = pendingBgmName;
				pendingBgmName = null;
				PlayBgm(name);
			}
		}
	}

	public void PlaySe(string name, float pitch = 1f, float volume = 1f)
	{
		seSource.pitch = pitch;
		seSource.PlayOneShot(Resources.Load<AudioClip>("Sound/Se/" + name), volume);
	}

	public void PlayBgm(string name)
	{
		if (isFadeOut) {
			pendingBgmName = name;
			return;
		}
		bgmSource.clip = Resources.Load<AudioClip>("Sound/Bgm/" + name);
		bgmSource.volume = 1;
		bgmSource.Play();
	}

	public void PlayBgmCrossFade(string name)
	{
		if (bgmSource.isPlaying) {
			isFadeOut = true;
			pendingBgmName = name;
		} else {
			PlayBgm(name);
		}
	}

	public void StopBgm()
	{
		// When nothing is playing, no fade starts; otherwise the track fades out with nothing to
		// follow it.
		isFadeOut = bgmSource.isPlaying;
		pendingBgmName = null;
	}

	public void StopBgmImmediately()
	{
		isFadeOut = false;
		pendingBgmName = null;
		bgmSource.Stop();
		bgmSource.volume = 1;
	}

	public void PauseBgm()
	{
		bgmSource.Pause();
	}

	public void ResumeBgm()
	{
		bgmSource.UnPause();
	}
}
