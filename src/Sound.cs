using UnityEngine;

/// <summary>SHELL (issue 11).</summary>
public class Sound
{
	public static void PlayFX(FX fx) { }
	public static void PlayFX(FX fx, float volume, bool x) { }
	public static void PlayLoopedFX(FX fx, float volume, int times, float interval) { }
	public static void PlayFromFX(FX[] fxs, float volume) { }
	public static void PlayMusic(Music m, bool x) { }
	public static bool MusicEnabled { get; set; }
}
