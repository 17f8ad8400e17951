/*
 * Reskins every child sprite for the current world by stripping a leading world name and
 * prepending the current one, so "snowrock" in the Grass world becomes "grassrock".
 */
using UnityEngine;

public class WorldSkinnableObject : MonoBehaviour{

	void Awake () {
		tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
		foreach( tk2dSprite spr in sprites ){
			string name = spr.CurrentSprite.name ;
			if( name.StartsWith( "grass" ) ) name = name.Substring( "grass".Length );
			if( name.StartsWith( "snow" ) ) name = name.Substring( "snow".Length );
			if( name.StartsWith( "sand" ) ) name = name.Substring( "sand".Length );
			if( name.StartsWith( "magma" ) ) name = name.Substring( "magma".Length );
			name = name.Insert( 0 , ProgressModel.CurrentWorld.ToString().ToLower() );
			spr.SetSprite( name );
		}
	}
}
