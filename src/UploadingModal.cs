/*
 * Post-race modal that stays hidden until either the ghost upload starts or GhostController
 * reports no new record. It then shows the matching message and lets the player return to the
 * leaderboard. The upload start and upload completion listeners are one-shot. IsEnabled toggles
 * the collider and the renderers of children and grandchildren.
 */
using UnityEngine;

public class UploadingModal : MonoBehaviour {
	
	[SerializeField] tk2dTextMesh LoadingMessage;
	[SerializeField] ClickButton BackToLeaderboardButton;
	[SerializeField] ClickButton BackButton;
	
	void Awake() {
		GhostService.ON_GHOST_UPLOAD_STARTED.AddOnce(gameObject, "OnGhostUploadStarted");
		GhostService.ON_GHOST_UPLOADED.AddOnce(gameObject, "OnGhostUploadCompleted");
		
		GhostController.ON_NEW_RECORD_SET.Add(gameObject, "OnRecordSet");
		
		IsEnabled = false;
		BackToLeaderboardButton.ON_CLICK.Add(this.gameObject, "OnBackButton");
		BackToLeaderboardButton.isEnabled = false;
	}
	
	/// <summary>
	/// On a record the modal stays hidden and waits for the upload signals; only the plain back
	/// button is disabled.
	/// </summary>
	void OnRecordSet(bool wasRecord){
		if (wasRecord)
			this.BackButton.isEnabled = false;
		else{
			IsEnabled = true;
			BackToLeaderboardButton.isEnabled = true;
			LoadingMessage.text = "You finished, but it was not your best time.  try again.";
		}
	}
	
	void OnBackButton(){
		SceneManager.ChangeScene("Leaderboard");
	}
	
	void OnGhostUploadStarted() {
		IsEnabled = true;
		
		LoadingMessage.text = "You set a new record!  Uploading data...";
	}
	
	void OnGhostUploadCompleted(bool status) {
		// Leaving is allowed whether the upload succeeded or failed.
		BackToLeaderboardButton.isEnabled = true;
		Debug.Log("ON GHOST UPLOADED FROM MODAL! "+status);
		if (status) {
			LoadingMessage.text = "Race data uploaded!";
		} else {
			LoadingMessage.text = "Upload failed! :(";
		}
	}
	
	bool IsEnabled {
		set {
			BoxCollider2D col = gameObject.GetComponent<BoxCollider2D>();
			if(col != null) {
				col.enabled = value;
			}
			
			// Only two levels below this object are touched; this object's own renderer and any
			// deeper ones keep their state.
			foreach (Transform t in this.gameObject.transform) {
				Renderer render = t.gameObject.GetComponent<Renderer>();
				if (render != null)
					t.gameObject.GetComponent<Renderer>().enabled = value;
				
				foreach (Transform tt in t) {
					render = tt.gameObject.GetComponent<Renderer>();
					if (render != null)
						tt.gameObject.GetComponent<Renderer>().enabled = value;
				}
			}
		}
	}
}
