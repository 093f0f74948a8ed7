/*
 * Writes "Build: " plus Version.BuildNumber into a UI label on start.
 */
using UnityEngine;

public class BuildVersion : MonoBehaviour {
	
	[SerializeField]
	private UILabel buildTextArea;

	
	void Start () {
		buildTextArea.text = "Build: " + Version.BuildNumber;
	}
	
}
