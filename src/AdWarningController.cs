using UnityEngine;

/// <summary>
/// The warning shown before the first rewarded ad; confirming it marks it seen, hides it and
/// lets the market show the ad.
/// </summary>
public class AdWarningController : MonoBehaviour
{
	public static Signal ON_WARNING_CONFIRMED = new Signal();

	[SerializeField]
	private ClickButton ConfirmButton;

	void Awake()
	{
		ConfirmButton.ON_CLICK.Add(gameObject, "OnConfirm");
	}

	void OnConfirm()
	{
		PlayerPrefs.SetInt("SeenAdWarning", 1);
		gameObject.SetActive(false);
		ON_WARNING_CONFIRMED.Dispatch();
	}
}
