/*
 * Oscillates local scale between startingScale and endScale on a sine wave. Midpoint and
 * half-range are computed on enable, e.g. 1 and 3 give midpoint 2 and amplitude 1, starting from
 * the midpoint.
 */
using UnityEngine;

public class ScaleSin : MonoBehaviour 
{
	public Vector3 startingScale;
	public Vector3 endScale;
	public float frekvency;

	private Vector3 middlePoint;
	private Vector3 amplitude;
	private Vector3 newScale;
	private float startingTime;

	private void OnEnable() {
		newScale = Vector2.zero;
		middlePoint = (startingScale + endScale)/2;
		amplitude = endScale - middlePoint;
		startingTime = Time.time;
	}

	private void Update() {
		newScale = middlePoint + (Mathf.Sin((Time.time - startingTime) * frekvency) * amplitude);
		transform.localScale = newScale;
	}
}
