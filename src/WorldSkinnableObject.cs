using UnityEngine;

public class WorldSkinnableObject : MonoBehaviour{

	/// <summary>
	/// Removes any known world prefix from each sprite name and prefixes the current world, so one
	/// prefab reskins for every world.
	/// </summary>
	void Awake () {
		tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
		foreach( tk2dSprite spr in sprites ){
			string name = spr.CurrentSprite.name ;
			name = name.Replace( "grass" , string.Empty );
			name = name.Replace( "snow" , string.Empty );
			name = name.Replace( "sand" , string.Empty );
			name = name.Replace( "magma" , string.Empty );
			name = name.Insert( 0 , ProgressModel.CurrentWorld.ToString().ToLower() );
			spr.SetSprite( name );
		}
	}
}
