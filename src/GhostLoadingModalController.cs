/*
 * Swaps the loading message: StartLoad shows the first stage's text, OnLoadComplete the second's.
 */
using UnityEngine;
using Holoville.HOTween;

public class GhostLoadingModalController : MonoBehaviour {
	[SerializeField] tk2dTextMesh LoadingMessage;


	public void StartLoad() {
		LoadingMessage.text = "Feeding / Watering Yaks...";
	}
	
	public void OnLoadComplete() {
		LoadingMessage.text = "Herding Yaks...";
	}

}
