/*
 * Builds a scrolling list of the locally stored players. Awake fetches them and pools the row
 * prefab, and Start spawns one row per player, stacked downward by Padding. Picking a row selects
 * that player and loads the Stable scene; Add Racer loads Profile, and Close hides the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoPlayerSelectController : MonoBehaviour {
	[SerializeField] private DemoPlayerSelectView PlayerPrefab;
	[SerializeField] private tk2dUIScrollableArea ScrollArea;
	[SerializeField] private ClickButton CloseButton;
	[SerializeField] private GameObject ContentContainer;
	[SerializeField] private ClickButton AddRacerButton;
	private List<int> Players;
	private List<PlayerObj> PlayerObjs;
	public float Padding = 100f;
	private float yPos;
	private int counter;

	private void Awake(){
		counter = 0;
		yPos = 0f;
		ObjectPool.CreatePool(PlayerPrefab);
		PlayerObjs = PlayerService.GetLocalPlayerObjects();
		AddRacerButton.ON_CLICK.Add(gameObject, "OnAddRacer");
		CloseButton.ON_CLICK.Add(gameObject, "OnClose");
	}

	private void OnAddRacer(){
		SceneManager.ChangeScene("Profile");
	}

	private void OnClose(){
		gameObject.SetActive(false);
	}

	void Start(){
		if(PlayerObjs.Count > 0){
			foreach(PlayerObj p in PlayerObjs){
				Debug.Log("Get ID: " + p.id);
				OnPlayerFetched(p);
			}
		}
	}

	void OnPlayerFetched(PlayerObj data){
		DemoPlayerSelectView newPlayer = ObjectPool.Spawn(PlayerPrefab);
		// Rows stack downward from the container: with Padding 100, row 0 sits at +0, row 1 at
		// -100 and row 2 at -200.
		yPos = -(counter*Padding);
		newPlayer.gameObject.transform.position = new Vector3(gameObject.transform.position.x-30f, ContentContainer.transform.position.y + yPos, ContentContainer.transform.position.z);
		newPlayer.gameObject.transform.parent = ContentContainer.transform;
		newPlayer.transform.name = "PlayerObj Item " + counter;
		newPlayer.Init(data.id);
		newPlayer.ON_SELECTED.Add(gameObject, "OnPlayerSelected");
		// The content is measured again after every row, so the scroll range grows with the list;
		// 100 is taken off the measured length.
		ScrollArea.ContentLength = ScrollArea.MeasureContentLength() - 100f;
		counter += 1;
	}

	void OnPlayerSelected(int ID){
		PlayerService.SelectPlayer(ID);
		SceneManager.ChangeScene("Stable");
	}


}
