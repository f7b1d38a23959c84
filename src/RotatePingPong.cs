/*
 * Rotates the object in timed phases after Initialise. Following delayOnStart, Update spins it at
 * forwardRotation degrees per second for forwardRotationTime, pauses, spins at backwardRotation
 * for backwardRotationTime, pauses, and repeats. Reset halts the cycle but leaves the current
 * rotation in place.
 */
using System.Collections;
using UnityEngine;

public class RotatePingPong : MonoBehaviour {
	
	public Vector3 forwardRotation, backwardRotation;
	public float delayOnStart;
	public float forwardRotationTime, backwardRotationTime;
	public float forwardWaitTime, backwardWaitTime;

	private Vector3 currentRotation;
	/// <summary>
	/// Starts true, but currentRotation is zero until the cycle begins, so Update leaves the
	/// rotation unchanged before then.
	/// </summary>
	private bool canRotate = true;

	private void Update() {
		if(canRotate){
			transform.Rotate (currentRotation * Time.deltaTime);
		}
    }

	public void Initialise()
	{
		StartCoroutine ("ActivateWithDelay");
	}

	public void Reset(){
		StopAllCoroutines ();
		canRotate = false;
	}

	IEnumerator ActivateWithDelay(){
		yield return new WaitForSeconds (delayOnStart);
		StartCoroutine ("ActivateStomper");
	}

	IEnumerator ActivateStomper()
	{
		//go forward
		currentRotation = forwardRotation;
		canRotate = true;

		yield return new WaitForSeconds(forwardRotationTime);
		canRotate = false;
		yield return new WaitForSeconds(forwardWaitTime);

		//go backward
		currentRotation = backwardRotation;
		canRotate = true;
		yield return new WaitForSeconds(backwardRotationTime);
		canRotate = false;
		yield return new WaitForSeconds(backwardWaitTime);

		StartCoroutine ("ActivateStomper");

	}
}
