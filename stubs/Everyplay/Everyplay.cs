// Stand-in for the screen recording service's Unity SDK (Everyplay): keeps its state for tests; records nothing.
using System.Collections.Generic;

/// <summary>The screen recorder. Pausing keeps the recording going; stopping ends both.</summary>
public static class Everyplay
{
	static bool recording, paused;

	public static int MaxRecordingMinutes { get; private set; }
	public static Dictionary<string, object> Metadata { get; } = new();
	public static bool SharingModalShown { get; private set; }

	public static void SetMaxRecordingMinutesLength(int minutes) => MaxRecordingMinutes = minutes;

	public static void StartRecording()
	{
		recording = true;
		paused = false;
	}

	public static void StopRecording() => recording = paused = false;
	public static void PauseRecording() => paused = recording;
	public static void ResumeRecording() => paused = false;
	public static bool IsRecording() => recording;
	public static bool IsPaused() => paused;
	public static void SetMetadata(string key, object value) => Metadata[key] = value;
	public static void ShowSharingModal() => SharingModalShown = true;

	/// <summary>Test only: forgets everything.</summary>
	public static void Reset()
	{
		StopRecording();
		MaxRecordingMinutes = 0;
		Metadata.Clear();
		SharingModalShown = false;
	}
}
