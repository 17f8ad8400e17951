using UnityEngine;

/// <summary>
/// A click pauses the game, and the next resumes it.
/// </summary>
[RequireComponent(typeof(ClickButton))]
public class PauseButton : MonoBehaviour
{
	public static Signal ON_PAUSE_TOGGLE = new Signal(typeof(bool));

	void Awake()
	{
		GetComponent<ClickButton>().ON_CLICK.Add(gameObject, "OnClick");
	}

	void OnClick()
	{
		Time.timeScale = Time.timeScale == 0 ? 1 : 0;
		ON_PAUSE_TOGGLE.Dispatch(Time.timeScale == 0);
	}
}
