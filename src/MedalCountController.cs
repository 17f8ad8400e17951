/*
 * Shows how many bronze, silver and gold medals the player holds in the selected world. It
 * recounts them from PlayerModel records each time WorldSelectController dispatches a world.
 */
using UnityEngine;
using Holoville.HOTween;

public class MedalCountController : MonoBehaviour {

	[SerializeField] private tk2dTextMesh BronzeText;
	[SerializeField] private tk2dTextMesh SilverText;
	[SerializeField] private tk2dTextMesh GoldText;

	// Use this for initialization
	void Awake () {
		WorldSelectController.OnWorldSelectSignal.Add(gameObject, "OnWorldSelect");
	}

	void OnWorldSelect(World world) {
		// Sized so each Medal value up to Gold can be used as an index.
		int[] count = new int[(int)Medal.Gold + 1];
		foreach(Mountain m in System.Enum.GetValues(typeof(Mountain))) {
			// A mountain belongs to a world when its first digit minus one equals the world's
			// value, e.g. mountain value 23 gives 2 - 1 = world 1.
			if(Helpers.GetFirstDigit((int)m) - 1 == (int)world) count[(int)FlagBearerModel.GetMedalFromTime(m, PlayerModel.GetRecord(m))]++;
		}
		BronzeText.text = count[(int)Medal.Bronze].ToString();
		SilverText.text = count[(int)Medal.Silver].ToString();
		GoldText.text = count[(int)Medal.Gold].ToString();
	}
}
