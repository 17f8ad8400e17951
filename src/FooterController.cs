using UnityEngine;

/// <summary>
/// The mountain picker's footer: the selected mountain's name and the racer's best time on it.
/// </summary>
public class FooterController : MonoBehaviour
{
	[SerializeField] private tk2dTextMesh MountainNameText;
	[SerializeField] private tk2dTextMesh TimeText;

	public void UpdateFooter(Mountain m)
	{
		MountainNameText.text = m.ToString();
		TimeText.text = Helpers.FormatTimeStamp(PlayerModel.GetRecord(m));
	}
}
