using UnityEngine;

/// <summary>
/// The Stable's achievements button: a click signs the racer in, so achievements can be reported.
/// </summary>
[RequireComponent(typeof(ClickButton))]
public class AchievementsButton : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<ClickButton>().ON_CLICK.Add(gameObject, "OnClick");
	}

	private void OnClick()
	{
		AchievementService.SignIn();
	}
}
