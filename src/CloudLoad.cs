/*
 * Drifts a cloud along local z at the loading view's direction times a speed picked at random from
 * 0.8 to 1.5 on each enable. Once it passes the bound it is heading toward, it wraps to the
 * opposite bound, pushed 0 to 4 units further out.
 */
using UnityEngine;

public class CloudLoad : MonoBehaviour
{
	public LoadingView loadingView;

	private Vector3 position;

	public float speed = 1;

	private float rightBound = 50;
	private float leftBound = -50;

	public void OnEnable()
	{
		speed = Random.Range(0.8f, 1.5f);
	}

	public void Update()
	{
		position = Vector3.zero;
		position.z = loadingView.direction * Time.deltaTime * speed;
	
		transform.localPosition += position;

		if (transform.localPosition.z > rightBound && loadingView.direction > 0)
		{
			position = transform.localPosition;
			position.z = leftBound - Random.Range(0, 5);
			transform.localPosition = position;
		}
		else
		if (transform.localPosition.z < leftBound && loadingView.direction < 0)
		{
			position = transform.localPosition;
			position.z = rightBound + Random.Range(0, 5);
			transform.localPosition = position;
		}
	}

}
