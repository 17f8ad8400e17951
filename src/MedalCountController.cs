using UnityEngine;
using Holoville.HOTween;

public class MedalCountController : MonoBehaviour {

	[SerializeField] private tk2dTextMesh BronzeText;
	[SerializeField] private tk2dTextMesh SilverText;
	[SerializeField] private tk2dTextMesh GoldText;

	// Use this for initialization
	void Awake () {
		// Subscribes by method name, so OnWorldSelect must keep that name.
		WorldSelectController.OnWorldSelectSignal.Add(gameObject, "OnWorldSelect");
	}

	void OnWorldSelect(World world) {
	}
}
