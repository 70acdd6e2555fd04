using UnityEngine;

/// <summary>
/// Plays the music track and the sound effects from one persistent object. The mute flags are
/// kept in PlayerPrefs.
/// </summary>
public static class NBSoundManager
{
	private static AudioSource music;
	private static AudioSource sfx;
	private static int musicTrack = -1;

	public static void Init()
	{
		if (music != null) {
			return;
		}
		GameObject go = new GameObject("NB Sound Manager");
		GameObject.DontDestroyOnLoad(go);
		music = go.AddComponent<AudioSource>();
		music.loop = true;
		sfx = go.AddComponent<AudioSource>();
	}

	public static bool isMusicMuted {
		get { return PlayerPrefs.GetInt("musicMuted", 0) == 1; }
		set {
			PlayerPrefs.SetInt("musicMuted", value ? 1 : 0);
			PlayerPrefs.Save();
			if (value) {
				Init();
				music.Stop();
			} else if (musicTrack >= 0) {
				PlayMusicTrack(musicTrack);
			}
		}
	}

	public static bool isSFXMuted {
		get { return PlayerPrefs.GetInt("sfxMuted", 0) == 1; }
		set {
			PlayerPrefs.SetInt("sfxMuted", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Loops Sounds/music{n}. While music is muted the track is only remembered.
	/// </summary>
	public static void PlayMusicTrack(int n)
	{
		musicTrack = n;
		if (isMusicMuted) {
			return;
		}
		Init();
		music.clip = Resources.Load<AudioClip>("Sounds/music" + n);
		if (music.clip == null) {
			Debug.Log("Music track not found: " + n);
			return;
		}
		music.Play();
	}

	public static void PlaySound(string name, float volume = 1f)
	{
		if (isSFXMuted) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
		if (clip == null) {
			Debug.Log("Sound not found: " + name);
			return;
		}
		Init();
		sfx.PlayOneShot(clip, volume);
	}
}
