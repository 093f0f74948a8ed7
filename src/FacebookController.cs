/*
 * Initializes the Android Facebook plugin once when the component starts.
 */
using UnityEngine;

public class FacebookController : MonoBehaviour
{
	void Start () {
		Prime31.FacebookAndroid.init(true);
	}
}
