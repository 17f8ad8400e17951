/*
 * Keeps one scene-surviving instance whose two audio sources play short effects and looping music,
 * picked by enum index from clip lists filled in the inspector. Awake must run before any static
 * call, because every call goes through the instance most recently registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour {
	
	/// <summary>
	/// Each value is used directly as a list index, so Button_2 plays Clips[1]; the list order must
	/// match the enum.
	/// </summary>
	public enum FxClip
	{
		Button_1 =0,
		Button_2 =1,
		Button_3 =2
	}
	
	public enum MusicLoop
	{
		Ambient_Loop =0,
		Leaderboard_Loop =1,
		Title_Loop =2
	}
	
	private static AudioPlayer _instance;
	
	[SerializeField] private AudioSource MusicPlayer;
	[SerializeField] private AudioSource FXPlayer;
	
	[SerializeField] private List<AudioClip> Clips = new List<AudioClip>();
	[SerializeField] private List<AudioClip> Music = new List<AudioClip>();
	
	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}
	
	public static void PlayFX(FxClip clip)
	{
		_instance.FXPlayer.PlayOneShot(_instance.Clips[(int)clip]);
	}
	
	public static void PlayMusic(MusicLoop clip)
	{
		// A clip restarts only when none is loaded, a clip with a different name is loaded, or
		// playback has stopped; asking for the current loop while it plays leaves it running.
		if (_instance.MusicPlayer.clip == null || _instance.MusicPlayer.clip.name != _instance.Music[(int)clip].name || !_instance.MusicPlayer.isPlaying)
		{
			_instance.MusicPlayer.clip = _instance.Music[(int)clip];
			_instance.MusicPlayer.Play();
		}
	}

	public static void StopMusic()
	{
		_instance.MusicPlayer.Stop();
	}
}
