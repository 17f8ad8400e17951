/*
 * One-time game start-up, run from the first scene. Every Start turns off vsync, caps the frame
 * rate at 60, and shows an error canvas when the data path contains ".obb". The static _hasBooted
 * flag makes the rest run once per process. That rest keeps this object across scene loads, picks
 * the tk2d texture set from the GPU limit and screen width, creates the services and models, and
 * then loads the "Stable" scene with a new SceneManager.
 */
using UnityEngine;
using Holoville.HOTween;

public class BootSequence : MonoBehaviour {

	[SerializeField]
	private SceneManager 	sm;

	[SerializeField]
	private Canvas			OBBErrorMessage;

	[SerializeField]
	private Scene			InitialScene;

    private enum Scene : int { Bank, Market, Profile, DemoBoot };
    /// <summary>
    /// Static, so the flag survives scene reloads. Later copies of this object skip initialisation.
    /// </summary>
    private static bool _hasBooted = false;


    void Start () {

		if(Application.dataPath.Contains(".obb")) {
			OBBErrorMessage.enabled = true;
		}


        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        
        //Skip if Booted
        if(_hasBooted) return;

		// The rest of Start runs only on the first boot.
		DontDestroyOnLoad(gameObject); 


		// Resets time scale in case an earlier state left the game paused or slowed.
		Time.timeScale = 1;

		// Texture selection comes before any scene load, so tk2d resources load from the chosen
		// platform set.
		SelectTextures();
		InitServices();
		InitModels();

		//Go to initial scene
		Boot();
    }

    /*
     * ╔════════════════╗
     * ║ Load the Game ║
     * ╚════════════════╝
     */

    //Use the correct textures for the current screen size
    private void SelectTextures () {

		//set GUI texutre...
		string textureSetting = "1x";
        // Both conditions are needed. A 2048 texture limit with width 1280 picks "2x". A 4096
        // limit with width 1024 stays "1x".
        if (GetMaxTextureSize() >= 2048 && Screen.width > 1024) {
            textureSetting = "2x";
        }
        Debug.Log("Loading Textures: " + textureSetting);
        tk2dSystem.CurrentPlatform = textureSetting;

	}

	private void InitServices () {
		//Init services
		new GhostService();
		new PlayerService();
	}

	private void InitModels () {
		//load Models
		new MarketModel();
		new LeaderboardModel();
		new CustomiseModel();
		new GameModel();
        new FlagBearerModel();
    }

	private void Boot () {
        // The flag is set before the level load, so a BootSequence in the loaded scene returns
        // early.
        _hasBooted = true;

		//Init scene..
		Instantiate(sm);
		Application.LoadLevel("Stable");

	}


    //more 2048 textures
    public static int GetMaxTextureSize () {

        // Goes through JNI into Android's GLES20. It allocates a one-int IntBuffer, passes it to
        // glGetIntegerv with GL_MAX_TEXTURE_SIZE, and returns element 0. The Java class handles
        // are disposed by the using blocks.
        using (AndroidJavaClass openglClass = new AndroidJavaClass("android.opengl.GLES20")) {
            using (AndroidJavaClass intClass = new AndroidJavaClass("java.nio.IntBuffer")) {
                AndroidJavaObject textureSizeBuffer = intClass.CallStatic<AndroidJavaObject>("allocate", new object[] { 1 });
                int GL_MAX_TEXTURE_SIZE = openglClass.GetStatic<int>("GL_MAX_TEXTURE_SIZE");
                openglClass.CallStatic("glGetIntegerv", new object[] { GL_MAX_TEXTURE_SIZE, textureSizeBuffer });
                return textureSizeBuffer.Call<int>("get", new object[] { 0 });
            }
        }

    }

}
