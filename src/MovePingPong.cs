/*
 * Moves the object back and forth along travelDistance in an endless loop once Initialise is
 * called. After delayOnStart it lerps forward over forwardTravelTime, waits, lerps back over
 * backwardTravelTime, waits, and starts again. Reset stops every coroutine and snaps to the
 * position stored by Initialise, so Initialise must run first.
 */
using System.Collections;
using UnityEngine;

public class MovePingPong : MonoBehaviour {

	public Vector3 travelDistance;
	public float delayOnStart;
	public float forwardTravelTime, backwardTravelTime;
	public float forwardWaitTime, backwardWaitTime;

	private Vector3 originalPosition, startingPosition, endPosition;
	private float startTime;
	private float currentSpeed;

	public void Initialise()
	{
		originalPosition = transform.position;
		StartCoroutine("ActivateWithDelay");
	}

	public void Reset()
	{
		StopAllCoroutines();
		transform.position = originalPosition;
	}

	IEnumerator ActivateWithDelay(){
		yield return new WaitForSeconds(delayOnStart);
		StartCoroutine("MoveElement");
	}

	IEnumerator MoveElement()
	{
		startingPosition = transform.position;
		endPosition = startingPosition + travelDistance;
		float i = 0.0f;
		//go forward
		float rate = 1.0f/forwardTravelTime;
		while( i < 1.0f ) {
			// i grows by the frame's share of the travel time, e.g. 0.05 per 0.1 s frame when the
			// time is 2; Lerp clamps above 1, so the last step ends on the target.
			i += Time.deltaTime * rate;
			transform.position = Vector3.Lerp(startingPosition, endPosition, i);
			yield return 0;
		}

		yield return new WaitForSeconds(forwardWaitTime);
		//go backward
		endPosition = startingPosition;
		startingPosition = transform.position;
		i = 0.0f;
		rate = 1.0f/backwardTravelTime;

		while( i < 1.0f ) {
			i += Time.deltaTime * rate;
			transform.position = Vector3.Lerp(startingPosition, endPosition, i);
			yield return 0;
		}

		yield return new WaitForSeconds(backwardWaitTime);

		StartCoroutine("MoveElement");
	}
}
