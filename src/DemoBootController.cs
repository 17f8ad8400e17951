/*
 * Boot menu for the demo. Create loads the Profile scene, while Select and Close show and hide the
 * player-select panel, which starts hidden once Awake has registered the three click handlers.
 */
using UnityEngine;

public class DemoBootController : MonoBehaviour {

	[SerializeField] private ClickButton SelectButton;
	[SerializeField] private ClickButton CreateButton;
	[SerializeField] private GameObject PlayerSelectPanel;
	[SerializeField] private ClickButton CloseButton;

	private void Awake(){
		CreateButton.ON_CLICK.Add(gameObject, "OnCreate");
		SelectButton.ON_CLICK.Add(gameObject, "OnSelect");
		CloseButton.ON_CLICK.Add(gameObject, "OnClose");
		PlayerSelectPanel.SetActive(false);
	}

	private void OnCreate(){
		SceneManager.ChangeScene("Profile");
	}

	private void OnSelect(){
		PlayerSelectPanel.SetActive(true);
	}

	private void OnClose(){
		PlayerSelectPanel.SetActive(false);
	}
}
