/*
 * Moves a stomper in a loop. It rises travelDistance over forwardSpeed seconds, waits, and returns
 * over backwardSpeed seconds. It then plays its landing particles, sound and camera stomp, waits,
 * and repeats. While it moves, Update interpolates the position and the shadow size from the
 * coroutine's start time and rate. GameOver lets the current cycle finish and stops the next one;
 * BlowUp hides it, and Reset restores the position captured at Initialise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingObstacle : LevelObject
{
    [Header("Shadow settings:")]
    public Projector shadow;
    public float maxShadowScale;
    public float minShadowScale;

    [Header("Movement settings:")] 
    public float travelDistance;
    public float delayOnStart;
    public float forwardSpeed;
    public float backwardSpeed;
    public float forwardWaitTime;
    public float backwardWaitTime;
    public ParticleSystem particle;
    public ParticleSystem destroyParticle;
    private Vector3 originalPosition;
    private Vector3 startingPosition;
    private Vector3 endPosition;
    private float shadowStartingScale;
    private float shadowEndScale;
    private float startTime;
    private float currentSpeed;
    private bool canMove;
    private bool inGameOver;

    private void Update()
    {
        if (canMove)
        {
            // The factor is elapsed time times currentSpeed. With forwardSpeed 0.5, currentSpeed
            // is 2 and the factor reaches 1 after half a second.
            transform.position = Vector3.Slerp(startingPosition, endPosition, (Time.time - startTime) * currentSpeed);
            shadow.orthographicSize = Mathf.Lerp(shadowStartingScale, shadowEndScale, (Time.time - startTime) * currentSpeed);
        }
    }

    public override void Initialise()
    {
        originalPosition = transform.position;
		StartCoroutine("ActivateWithDelay");
	}
	
	public override void BlowUp()
	{
		StopAllCoroutines();
		canMove = false;
        particle.Stop();
        shadow.gameObject.SetActive(false);
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
        destroyParticle.Play();
	}

	public override void Reset()
	{
		GetComponent<Renderer>().enabled = true;
		GetComponent<Collider>().enabled = true;
		StopAllCoroutines();
		canMove = false;
		particle.Stop();
		inGameOver = false;
		shadow.gameObject.SetActive(true);
		transform.position = originalPosition;
	}

	public override void GameOver()
	{
		inGameOver = true;
	}

	private IEnumerator ActivateWithDelay()
	{
		yield return new WaitForSeconds(delayOnStart);
		StartCoroutine("ActivateStomper");
	}

	private IEnumerator ActivateStomper()
	{
		startingPosition = transform.position;
		endPosition = startingPosition + Vector3.up * travelDistance;
		// The shadow shrinks from maxShadowScale to minShadowScale as the stomper rises.
		shadowStartingScale = maxShadowScale;
		shadowEndScale = minShadowScale;
		currentSpeed = 1 / forwardSpeed;
		startTime = Time.time;
		canMove = true;

		// Waiting 1/currentSpeed equals the move duration, so movement stops when the factor
		// reaches 1.
		yield return new WaitForSeconds(1 / currentSpeed);
		canMove = false;
		yield return new WaitForSeconds(forwardWaitTime);
		// The return leg runs from the top back to the recorded start.
		endPosition = startingPosition;
		startingPosition = transform.position;
		shadowStartingScale = minShadowScale;
		shadowEndScale = maxShadowScale;
		currentSpeed = 1 / backwardSpeed;
		startTime = Time.time;
		canMove = true;

		yield return new WaitForSeconds(1 / currentSpeed);
        canMove = false;
		if (particle)
		{
			particle.Play();
		}
		if (GetComponent<Renderer>().isVisible)
		{
			AudioManager.Instance.PlayStompClip();
		}
		CameraManager.Instance.Stomp(transform.position);
		
		yield return new WaitForSeconds(backwardWaitTime);

		if (!inGameOver)
		{
			// Restarting by name keeps the loop stoppable by StopAllCoroutines in Reset and
			// BlowUp.
			StartCoroutine("ActivateStomper");
		}
	}
}
