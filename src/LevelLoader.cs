/*
 * Builds the level when the scene starts. It loads a background and a terrain prefab from
 * Resources by names derived from the current world and mountain, instantiates them and then
 * dispatches ON_LEVEL_LOADED. A missing resource is logged and skipped, so the signal still fires.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {

	public static Signal ON_LEVEL_LOADED = new Signal();

	void Start () {
		AddBackground();
		Debug.Log("Add Background");
		AddTerrain();
		Debug.Log("Add Terrain");
		ON_LEVEL_LOADED.Dispatch () ;
	}

	void AddBackground(){
		// With world Grass the resource name is GrassBackground.
		string bgName = ProgressModel.CurrentWorld.ToString()+"Background" ;
		Object bgResource = Resources.Load (bgName, typeof(GameObject));
		if (bgResource == null) {
			Debug.Log(bgName + " does not exist!");
			return ;
		} 
		GameObject bgprefab = (GameObject)Instantiate (bgResource);

		// The background is forced to z -10 whatever the prefab holds; ParallaxLayers is
		// positioned only when a background loaded.
		bgprefab.transform.position = new Vector3 (bgprefab.transform.position.x, bgprefab.transform.position.y, -10f);
		
		GameObject layers = GameObject.Find ("ParallaxLayers");
		if (layers != null) {
			PositionBackgroundLayers (layers);
		}
	}

	void AddTerrain(){
		// Drops the first digit of the mountain's numeric value: a value of 23 yields "3", so the
		// name becomes the world plus "_3".
		string filename = ProgressModel.CurrentWorld.ToString() + "_" + ( (int)ProgressModel.CurrentMountain ).ToString().Remove(0,1) ;
		Debug.Log ( "Load Level: " + filename );
		Object terrainResource = Resources.Load ( filename , typeof(GameObject) );
		if( terrainResource == null ){
			Debug.LogError(filename + " does not exist!");
			return ;
		}
		GameObject terrain = (GameObject)Instantiate ( terrainResource );
	}

	/// <summary>
	/// Maps mountains to terrain names; any mountain not listed falls back to Grass_1.
	/// </summary>
	string GetTerrainFileName ( Mountain m ) {
		switch (m) {
			case Mountain.Tutorial : 
				return "Grass_1" ;
			case Mountain.Eagle : 
				return "Grass_2" ;
			case Mountain.Elk : 
				return "Grass_3" ;
			case Mountain.Tiger : 
				return "Grass_4" ;
			case Mountain.Dragon : 
				return "Grass_5" ;
			case Mountain.Fox : 
				return "Snow_1" ;
			case Mountain.Owl : 
				return "Snow_2" ;
			case Mountain.Wolf : 
				return "Snow_3" ;
			case Mountain.Bear : 
				return "Snow_4" ;
			default : 
				return "Grass_1" ;
		} 
	}

	void PositionBackgroundLayers ( GameObject layers ) {
		float ypos = 0 ;
		// Each offset is two figures summed; for example, Tutorial gives -193 + -343 = -536. A
		// mountain not listed leaves 0.
		switch ( ProgressModel.CurrentMountain ){
			case Mountain.Tutorial : ypos = -193 + -343 ; break ;
			case Mountain.Eagle : ypos = -180 + -364 ; break ;
			case Mountain.Elk : ypos = -187 + -353 ; break ;
			case Mountain.Tiger : ypos = -200 + -346 ; break ;
			case Mountain.Dragon : ypos = -205 + -345 ; break ;
			case Mountain.Fox : ypos = -199 + -350 ; break ;
			case Mountain.Owl : ypos = -200 + -344 ; break ;
			case Mountain.Wolf : ypos = -202 + -348 ; break ;
			case Mountain.Bear : ypos = -205 + -343 ; break ;
			case Mountain.Scarab : ypos = -206 + -352 ; break ;
			case Mountain.Scorpion : ypos = -204 + -349 ; break ;
			case Mountain.Spider : ypos = -207 + -349 ; break ;
			case Mountain.Jackal : ypos = -203 + -338 ; break ;
			case Mountain.Gecko : ypos = -209 + -354 ; break ;
			case Mountain.Snake : ypos = -207 + -353 ; break ;
			case Mountain.Raptor : ypos = -203 + -350 ; break ;
			case Mountain.Rex : ypos = -225 + -359 ; break ;
		}
		// Only y changes; x and z keep their local values.
		layers.transform.localPosition = new Vector3 ( layers.transform.localPosition.x , ypos , layers.transform.localPosition.z );
	}
}
