/*
 * When the player finishes, slides every top element up and every bottom element down by 350 local
 * units.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIController : MonoBehaviour {
	
	[SerializeField] List<GameObject> TOP_UI_ELEMENTS = new List<GameObject>();
	[SerializeField] List<GameObject> BOTTOM_UI_ELEMENTS = new List<GameObject>();
	
	// Use this for initialization
	void Awake () {
		GameController.ON_PLAYER_FINISH_SIGNAL.Add(gameObject, "OnPlayerFinish");
	}
	
	void OnPlayerFinish() {
		foreach(GameObject go in TOP_UI_ELEMENTS){
			// The shift is relative and nothing here undoes it, so a second finish signal would
			// move them another 350.
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 350, go.transform.localPosition.z);
		}
		
		foreach(GameObject go in BOTTOM_UI_ELEMENTS){
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - 350, go.transform.localPosition.z);
		}
	}
}
