/*
 * Moves the object every frame along a sine wave around the position captured on enable, offset by
 * sin(elapsed * frekvency) * movementAmmount, so it swings within plus or minus that vector.
 */
using UnityEngine;

public class HoverSine : MonoBehaviour {

	public Vector3 movementAmmount;
	public float frekvency;

	Vector3 originalPosition, nextPosition;
	float startingTime;

	private void OnEnable() {
		originalPosition = transform.position;
		nextPosition = originalPosition;
		startingTime = Time.time;
	}

	private void Update() {
		nextPosition = originalPosition + (Mathf.Sin((Time.time - startingTime) * frekvency ) * movementAmmount);
		transform.position = nextPosition;
	}
}
