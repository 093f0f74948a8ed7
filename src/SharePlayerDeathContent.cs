/*
 * TakeScreenShot writes the scores into the labels and then starts a coroutine. That coroutine
 * renders the given camera into a 1024×1024 texture, saves it as PNG in the persistent data folder
 * and passes the file path and texture to complete. File names rotate through a small counter kept
 * in PlayerPrefs, so older pictures are overwritten rather than piling up.
 */
using System.Collections;
using UnityEngine;

public class SharePlayerDeathContent : MonoBehaviour
{
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private UILabel bestScoreLabel;

	public System.Action<string, Texture2D> complete;
	public Camera camera;

	int resWidth = 1024;
	int resHeight = 1024;

	public void TakeScreenShot()
	{
		scoreLabel.text = string.Format("#{0}", ScoreManager.score);
		bestScoreLabel.text = string.Format(Localization.Get("lbl_best_score"), ScoreManager.highScore);
		StartCoroutine(CreateTexture());
	}

	IEnumerator CreateTexture()
	{
		// The two end-of-frame waits put the render at least one full frame after the labels were
		// changed.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		string destination = System.IO.Path.Combine(Application.persistentDataPath, GetFileNamePng());

		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		camera.targetTexture = rt;
		Texture2D polaroid = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		camera.Render();
		// ReadPixels copies from the active render texture, so rt is made active before the read
		// and cleared afterwards.
		RenderTexture.active = rt;
		polaroid.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		polaroid.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

		System.IO.File.WriteAllBytes(destination, polaroid.EncodeToPNG());

		if (complete != null)
		{
			complete(destination, polaroid);
		}
	}

	private string GetFileNamePng()
	{
		int index = PlayerPrefs.GetInt("fileShareDeathName", 0);
		// The stored counter goes 1, 2, 3, then back to 0. A missing key reads as 0 and yields 1,
		// and a stored 3 yields 0, so the four names jumpyTreeDeath0 to jumpyTreeDeath3 are reused
		// in turn.
		index = (index >= 3) ? 0 : index + 1;
		PlayerPrefs.SetInt("fileShareDeathName", index);
		PlayerPrefs.Save();
		return "jumpyTreeDeath" + index + ".png";
	}
}
