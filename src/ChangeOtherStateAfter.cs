/*
 * On enable, waits delay seconds, then sets another object's active state and, by default,
 * deactivates its own object; disabling first stops the pending change.
 */
using System.Collections;
using UnityEngine;

public class ChangeOtherStateAfter : MonoBehaviour
{	
	public GameObject objectToChange;
	public bool setActive;
	public bool disableThisAfter = true;
	public float delay;

	private void OnEnable() {
		StartCoroutine("ChangeCoroutine");
	}

	private void OnDisable() {
		StopCoroutine("ChangeCoroutine");
	}

	IEnumerator ChangeCoroutine()
	{
		yield return new WaitForSeconds(delay);
		objectToChange.SetActive(setActive);

		if(disableThisAfter){
			gameObject.SetActive(false);
		}
	}
}
