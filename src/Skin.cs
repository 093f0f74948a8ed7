/*
 * Manages a skin's weather objects, which are spawned from prefabs and parented under the clouds
 * controller's camera target. The first ActivateWeather call creates one instance per non-null
 * prefab and caches it. Later calls only re-enable the cached instances, DeactivateWeather hides
 * them, and OnDestroy destroys them along with the skin. CreateWeather picks between activating
 * and deactivating by testing its value against 0.5.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skin : MonoBehaviour
{	
	public bool disableArtObjects = false;
	public GameObject backgroundDecor;
	public bool disableBackGroundDecor = false;
	
	public List<GameObject> weatherListPrefabs = new List<GameObject>();
	private List<GameObject> weatherList = new List<GameObject>();

	public void CreateWeather()
	{
		float value = UnityEngine.Random.Range(0f, 1f);
		value = 1f;
		if (value >= 0.5f)
		{
			ActivateWeather();
		}
		else
		{
			DeactivateWeather();
		}
	}

	public void ActivateWeather()
	{
		// An empty cache means nothing has been spawned yet, so the else branch creates the
		// instances instead of toggling them.
		if (weatherList.Count > 0)
		{
			if (weatherList.Count > 0)
			{
				foreach (var weather in weatherList)
				{
					if (weather != null)
					{
						weather.SetActive(true);
					}
				}
			}
		}
		else
		{
			foreach (GameObject weatherObject in weatherListPrefabs)
			{
				if (weatherObject == null) continue;
				
				GameObject weatherInstance = Instantiate(weatherObject);

				Transform weatherTransform = weatherInstance.transform;
				// Assigning parent this way keeps the world position, so the instance's local
				// position becomes relative to the camera target.
				weatherTransform.parent = CloudsController.Instance.cameraTarget.transform;
				// The camera target's own local position is then added to that relative offset.
				weatherTransform.transform.localPosition += weatherTransform.parent.transform.localPosition;

				weatherList.Add(weatherInstance);
			}
		}
	}
	
	public void DeactivateWeather()
	{
		if (weatherList.Count > 0)
		{
			foreach (var weather in weatherList)
			{
				weather.SetActive(false);
			}
		}
	}

	public void OnDestroy()
	{
		foreach (var weather in weatherList)
		{
			Destroy(weather);
		}
	}
}
