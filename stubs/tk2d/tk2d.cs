// Stand-in for 2D Toolkit (tk2d). State only: sprites and texts draw through their MeshRenderer.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The toolkit's settings: the texture platform ("1x", "2x") chosen at boot.</summary>
public static class tk2dSystem
{
	public static string CurrentPlatform = "1x";
}

/// <summary>A sprite of a collection, by name.</summary>
public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>Base of the sprites: the sprite's name and colour, both kept by clones.</summary>
[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string m_SpriteName = "";
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = m_SpriteName ?? "" }; } }
	public void SetSprite(string name) { m_SpriteName = name; }
}

/// <summary>A plain sprite.</summary>
public class tk2dSprite : tk2dBaseSprite { }

/// <summary>A tiled sprite.</summary>
public class tk2dTiledSprite : tk2dBaseSprite { }

/// <summary>A nine-sliced sprite.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite { }

/// <summary>A sprite showing only ClipRect (fractions of it, 0 to 1).</summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

/// <summary>A text; text and colour are kept by clones.</summary>
[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

/// <summary>
/// A clip, by name. Lengths and wrap modes are art: a clip plays once over DefaultLength seconds
/// unless this placeholder table names it as looping.
/// </summary>
public class tk2dSpriteAnimationClip
{
	public const float DefaultLength = 0.5f;
	/// <summary>The looping clips the code names; "Loading" is the spinner's default clip.</summary>
	public static readonly HashSet<string> Looping = new HashSet<string> {
		"CoinIdle", "AppleIdle", "BadAppleLoop", "GoldenAppleLoop", "MedalIdleUnearned",
		"MedalIdleFinished", "MedalIdleBronze", "MedalIdleSilver", "MedalIdleGold", "Loading" };

	public string name;
	public bool Loops { get { return Looping.Contains(name); } }
}

/// <summary>
/// Plays clips. Update (by Time.deltaTime) and UpdateAnimation advance the clip; a one-shot clip
/// stops at its end, then AnimationCompleted is called. Play() plays m_DefaultClip (none if empty);
/// Play(clip) lets the clip already playing go on. CurrentClip stays when it stops; Playing holds
/// while paused.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] string m_DefaultClip = "";
	float _time;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public bool Playing { get; private set; }
	public bool Paused { get; private set; }

	public bool IsPlaying(string clip) { return Playing && CurrentClip.name == clip; }
	public void Play() { if (!string.IsNullOrEmpty(m_DefaultClip)) Play(m_DefaultClip); }

	public void Play(string clip)
	{
		Paused = false;
		if (IsPlaying(clip)) return;
		CurrentClip = new tk2dSpriteAnimationClip { name = clip };
		_time = 0;
		Playing = true;
	}

	public void Stop() { Playing = Paused = false; }
	public void StopAndResetFrame() { Stop(); _time = 0; }
	public void Pause() { Paused = Playing; }
	public void Resume() { Paused = false; }

	public void UpdateAnimation(float deltaTime)
	{
		if (!Playing || Paused) return;
		_time += deltaTime;
		if (CurrentClip.Loops) _time %= tk2dSpriteAnimationClip.DefaultLength;
		else if (_time >= tk2dSpriteAnimationClip.DefaultLength - 1e-4f)
		{
			Playing = false;
			AnimationCompleted?.Invoke(this, CurrentClip);
		}
	}

	void Update() { UpdateAnimation(Time.deltaTime); }
}

/// <summary>A scroll area: Value (0 to 1) is how far along ContentLength it is.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	[SerializeField] float m_Value;
	public float ContentLength;
	public float swipeCurrVelocity;
	public GameObject contentContainer;

	public float Value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }

	/// <summary>The height spanned by the active renderers under contentContainer (0 if none).</summary>
	public float MeasureContentLength()
	{
		float min = float.MaxValue, max = float.MinValue;
		if (contentContainer != null)
			foreach (Renderer r in contentContainer.GetComponentsInChildren<Renderer>())
			{
				min = Mathf.Min(min, r.bounds.min.y);
				max = Mathf.Max(max, r.bounds.max.y);
			}
		return max < min ? 0 : max - min;
	}
}

/// <summary>A scrollbar, only switched on and off.</summary>
public class tk2dUIScrollbar : MonoBehaviour { }

/// <summary>A text field: focus opens the device keyboard on its text, unfocus closes it; the open keyboard fills the text.</summary>
public class tk2dUITextInput : MonoBehaviour
{
	public TouchScreenKeyboard keyboard;
	public string text = "";

	public void SetFocus(bool focus)
	{
		if (focus && keyboard == null) keyboard = new TouchScreenKeyboard { text = text };
		else if (!focus && keyboard != null) { keyboard.active = false; keyboard = null; }
	}

	void Update() { if (keyboard != null) text = keyboard.text; }
}
