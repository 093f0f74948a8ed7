/*
 * Wraps a character's optional particle and trail effects, and each method does nothing if its
 * reference is unassigned. The trail methods toggle SmoothTrail emission or deactivate its object.
 */
using System.Collections;
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class CharacterParticlesSystem : MonoBehaviour
{
	public ParticleSystem particleSystemPrefab;
	[HideInInspector]
	public ParticleSystem instantiateParticleObject;
	[SerializeField]
	private ParticleSystem idleParticleSystem;
	[SerializeField]
	private SmoothTrail smoothTrail;

	private Coroutine smothCoroutina;

	/// <summary>
	/// Clones the prefab under rootParticle, resets local position and scale, copies the prefab's
	/// rotation and keeps the instance in instantiateParticleObject. Returns null when no prefab is
	/// set.
	/// </summary>
	public ParticleSystem InstantiateParticle(GameObject rootParticle)
	{
		if(particleSystemPrefab == null)
		{
			return null;
		}
		GameObject particleObject = NGUITools.AddChild(rootParticle, particleSystemPrefab.gameObject);
		particleObject.transform.localPosition = Vector3.zero;
		particleObject.transform.localScale = Vector3.one;
		particleObject.transform.rotation = particleSystemPrefab.transform.rotation;
		instantiateParticleObject = particleObject.GetComponent<ParticleSystem>();
		return instantiateParticleObject;
	}

	public void PlayIdleParticleSystem()
	{
		if(idleParticleSystem != null)
		{
			idleParticleSystem.Play ();
		}
	}

	public void StartTrailParticleSystem()
	{
		if(smoothTrail != null)
		{
			smoothTrail.Emit = true;
		}
	}

	public void StopTrailParticleSystem()
	{
		if(smoothTrail != null)
		{
			smoothTrail.Emit = false;
		}
	}

	public void DisableTrailParticleSystem()
	{
		if(smoothTrail != null)
		{
			smoothTrail.gameObject.SetActive(false);
		}
	}

	private IEnumerator TrailStopCoroutina()
	{
		yield return null;
	}
}
