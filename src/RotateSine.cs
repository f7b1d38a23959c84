/*
 * Swings the Euler angles every frame around those captured on enable by sin(elapsed * frekvency)
 * * rotateAmmount, e.g. within plus or minus 30 degrees on an axis set to 30.
 */
using UnityEngine;

public class RotateSine : MonoBehaviour {

	public Vector3 rotateAmmount;
	public float frekvency;

	private Vector3 originalRotation, nextRotation;
	private float startingTime;

	private void OnEnable() {
		originalRotation = transform.eulerAngles;
		nextRotation = originalRotation;
		startingTime = Time.time;
	}

	private void Update() {
		nextRotation = originalRotation + (Mathf.Sin((Time.time - startingTime) * frekvency) * rotateAmmount);
		transform.eulerAngles = nextRotation;
	}
}
