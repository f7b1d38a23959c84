/*
 * Acts as a power-up pickup that hides and disables itself when collected and shows itself again
 * each time its object is enabled.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
	public ParticleSystem particle;
	public GameObject shadow;

	public void OnEnable()
	{
		GetComponent<Renderer> ().enabled = true;
		GetComponent<Collider> ().enabled = true;
		shadow.SetActive (true);
	}

	/// <summary>
	/// Turning off the collider stops further trigger contacts until OnEnable runs again.
	/// </summary>
	public void Collect()
	{
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
		shadow.SetActive (false);
		particle.Play ();
	}
}
