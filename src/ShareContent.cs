/*
 * Renders a chosen character into a PNG for sharing. TakeScreenShot swaps the character under
 * rootForCharacter, then a coroutine renders the camera into a 1536 by 864 texture, writes the
 * file under Application.persistentDataPath and passes its path to complete. ShareStarted is true
 * while the coroutine runs.
 */
using System.Collections;
using UnityEngine;
using System.IO;

public class ShareContent : MonoBehaviour {

	[SerializeField]
	private UILabel characterName;
	[SerializeField]
	private GameObject rootForCharacter;
	private GameObject characterObject;

	public System.Action<string> complete;
	public Camera camera;

	private bool shareStarted;

	public bool ShareStarted { get { return shareStarted; } }

	int resWidth = 1536;
	int resHeight = 864;

	public void TakeScreenShot(int characterId) {
		UpdateScene(characterId);
		StartCoroutine(CreateTexture());
	}

	void UpdateScene(int id) {
		InicializeCurrentCharacter (id);
	}

	/// <summary>
	/// An id of -1 selects the current character, and an id with no config leaves the previous
	/// character in place.
	/// </summary>
	void InicializeCurrentCharacter(int id) {
		if (id == -1) {
			id = CharacterController.Instance.CurrentCharacter;
		}
		CharacterConfig characterConfig = CharactersConfig.Instance.characters.Find(p => p.id == id);
		if(characterConfig != null) {
			if (characterObject != null) {
				Destroy (characterObject);
			}
			characterObject = NGUITools.AddChild (rootForCharacter, (GameObject)Resources.Load (characterConfig.path, typeof(GameObject)));
			characterObject.transform.localScale = Vector3.one;
			characterObject.transform.eulerAngles = rootForCharacter.transform.eulerAngles;
			characterObject.transform.localPosition = Vector3.zero;
			rootForCharacter.layer = 10;
			characterName.text = characterConfig.name;

			// GetComponentsInChildren includes the root itself, so the root and every child end on
			// layer 12.
			var allChildren = rootForCharacter.GetComponentsInChildren<Transform>(true);
			foreach(var child in allChildren){
				child.gameObject.layer = 12;
			}
		}

		
	}

	IEnumerator CreateTexture() {
		shareStarted = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		string fileName = GetFileNamePng();
		string destination = System.IO.Path.Combine(Application.persistentDataPath, fileName);
		
		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		camera.Render();
		// ReadPixels copies from the active render texture; both it and the camera target are
		// cleared afterwards.
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

		byte[] bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);
		System.IO.File.WriteAllBytes(destination, bytes);

		if (complete != null) {
			complete (destination);
		}
		shareStarted = false;
	}

	/// <summary>
	/// Names cycle through four files: stored 0 gives jumpyTree1.png, then 2 and 3, and after 3 the
	/// counter wraps to jumpyTree0.png.
	/// </summary>
	private string GetFileNamePng() {
		int gameSharePrefs = PlayerPrefs.GetInt ("fileShareName", 0);
		if (gameSharePrefs >= 3) {
			gameSharePrefs = 0;
		} else {
			gameSharePrefs+=1;
		}
		PlayerPrefs.SetInt ("fileShareName", gameSharePrefs);
		PlayerPrefs.Save ();
		return "jumpyTree" + gameSharePrefs + ".png";
	}
}
