/*
 * Wires a button that shares a screenshot with the rider and yak names, hiding the button when
 * InstagramShare reports no app. A click starts a coroutine that waits for the end of the frame,
 * renders this object's camera into a screen-sized render texture, reads it back as PNG bytes and
 * passes them to InstagramShare with a caption.
 */
using UnityEngine;
using System.Collections;

public class InstagramShareButton : MonoBehaviour 
{
	[SerializeField] private ClickButton button;
	[SerializeField] private tk2dTextMesh NameField;

	private Texture2D _texture;
	private RenderTexture _renderTexture;
	private Camera cam;

	private void Awake()
	{
		if (!InstagramShare.HasInstragram())
		{
			button.gameObject.SetActive(false);
		}

		cam = GetComponent<Camera>();
		button.ON_CLICK.Add(gameObject, "OnInstaShared");
		NameField.text = PlayerModel.riderName +" + "+ PlayerModel.yakName;
	}

	private void OnInstaShared()
	{
		Debug.Log("On InstaShared");
		StartCoroutine(PostToInstagram());
	}

	 private byte[] GrabScreenshot()
	{

		// The previous capture is destroyed first, so repeated shares keep only one texture.
		if(_texture != null)
		{
			Destroy(_texture);
		}

		_renderTexture = new RenderTexture(Screen.width,Screen.height, 24);
		cam.targetTexture = _renderTexture;
		cam.Render();
		// ReadPixels reads from the active render texture, so it is set before the read and
		// cleared afterwards.
		RenderTexture.active = _renderTexture;
		_texture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,false);
		_texture.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
		cam.targetTexture = null;
		RenderTexture.active = null;
		DestroyImmediate(_renderTexture);

		return _texture.EncodeToPNG();
	}

	private IEnumerator PostToInstagram()
	{
		yield return new WaitForEndOfFrame();
		string data = PlayerModel.riderName +" + "+PlayerModel.yakName+ " #instayak #yakdash";

		InstagramShare.PostToInstagram(data,GrabScreenshot());

	}
}
