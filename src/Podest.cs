/*
 * Shows, hides and toggles the particle emission of a teleport podest, and becomes visible and
 * touchable again each time it is enabled.
 */
using UnityEngine;

/// <summary>
/// Podest.
/// </summary>
public class Podest : MonoBehaviour
{
	public ParticleSystem emissionParticle;
	public GameObject emissionHalo;

	public void OnEnable()
	{
		emissionParticle.Play ();
		emissionHalo.SetActive(true);

		GetComponent<Collider>().enabled = true;
		GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// This hides the podest and turns off its collider, so it can't start a second teleport.
	/// </summary>
	public void Deactive()
	{
		emissionParticle.Stop ();
		emissionHalo.SetActive(false);
		
		GetComponent<Collider> ().enabled = false;
		GetComponent<Renderer> ().enabled = false;
	}

	/// <summary>
	/// These methods stop or restart only the particles and leave the collider and renderer as they
	/// are.
	/// </summary>
	public void DisableEmission()
	{
		emissionParticle.Stop ();
	}

	public void EnableEmission()
	{
		emissionParticle.Play ();
	}
}
