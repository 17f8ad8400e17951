using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the sound effects and the music through two AudioSources on a hidden object kept across
/// scenes, made on first use (and again once destroyed). Each clip is named after its FX or Music
/// member. The bool arguments say whether to cut off what the source plays and start over.
/// </summary>
public class Sound : MonoBehaviour
{
	private static Sound _instance;
	private static Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

	private AudioSource _fx;
	private AudioSource _music;

	private static Sound Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("Sound");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<Sound>();
				_instance._fx = go.AddComponent<AudioSource>();
				_instance._music = go.AddComponent<AudioSource>();
				_instance._music.loop = true;
			}
			return _instance;
		}
	}

	/// <summary>
	/// The clips are blank placeholders, made once.
	/// </summary>
	private static AudioClip Clip(string name)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip))
		{
			clip = new AudioClip();
			clip.name = name;
			_clips[name] = clip;
		}
		return clip;
	}

	public static void PlayFX(FX fx)
	{
		PlayFX(fx, 1f, false);
	}

	public static void PlayFX(FX fx, float volume, bool interrupt)
	{
		if (interrupt) Instance._fx.Stop();
		Instance._fx.PlayOneShot(Clip(fx.ToString()), volume);
	}

	public static void PlayLoopedFX(FX fx, float volume, int times, float interval)
	{
		Instance.StartCoroutine(Looped(fx, volume, times, interval));
	}

	private static IEnumerator Looped(FX fx, float volume, int times, float interval)
	{
		for (int i = 0; i < times; i++)
		{
			PlayFX(fx, volume, false);
			yield return new WaitForSeconds(interval);
		}
	}

	/// <summary>
	/// Plays one of them at random.
	/// </summary>
	public static void PlayFromFX(FX[] fxs, float volume)
	{
		PlayFX(fxs[Random.Range(0, fxs.Length)], volume, false);
	}

	/// <summary>
	/// Without restart, the loop already playing goes on. While the music is off, the loop is only
	/// kept for when it is turned on.
	/// </summary>
	public static void PlayMusic(Music music, bool restart)
	{
		AudioSource source = Instance._music;
		AudioClip clip = Clip(music.ToString());
		if (restart || source.clip != clip) source.Stop();
		source.clip = clip;
		if (MusicEnabled && !source.isPlaying) source.Play();
	}

	/// <summary>
	/// Kept in PlayerPrefs, on until turned off. Turning it off stops the music; turning it on
	/// plays the last loop again.
	/// </summary>
	public static bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("music", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("music", value ? 1 : 0);
			if (!value) Instance._music.Stop();
			else if (!Instance._music.isPlaying) Instance._music.Play();
		}
	}
}
