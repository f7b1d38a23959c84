/*
 * Bobs a collectible along its local z axis on a sine wave and scales its projected shadow in
 * step. Initialise starts the motion. Reset parks it at the rest pose cached in Start and stops
 * it. Collect stops it, hides it and plays its particles.
 */
using UnityEngine;

public class Crystal : LevelObject
{
    [Header("Shadow settings:")]

    public ParticleSystem particle;
    public ParticleSystem scoreGainParticle;
    public Projector shadow;

    [Header("Movement settings:")]

    public float maxMovement;
    public float movementSpeed;

    float originalZPosition;
    float originalShadowSize;
    float offset;

    Vector3 nextPosition;

    bool canMove;

	// Use this for initialization
	void Start ()
    {
        Initialise();

        originalZPosition = transform.localPosition.z;
        originalShadowSize = shadow.orthographicSize;
	}

    void Update()
    {
        if(canMove)
        {
            // offset swings between -1 and 1; with maxMovement 0.2 the crystal moves up to 0.2
            // either side of its rest z while the shadow changes by at most 0.05.
            offset = Mathf.Sin(Time.time * movementSpeed);

            nextPosition.z = originalZPosition + (offset * maxMovement);
            shadow.orthographicSize = originalShadowSize + (offset * 0.05f);

            transform.localPosition = nextPosition;
        }
    }

    public override void Initialise()
    {
        nextPosition = transform.localPosition;
        canMove = true;

        shadow.gameObject.SetActive(true);
    }

    public override void Reset()
    {
        nextPosition.z = originalZPosition;
        transform.localPosition = nextPosition;
        shadow.orthographicSize = originalShadowSize;

        GetComponent<Renderer>().enabled = true;
        canMove = false;
    }

    public void Collect()
    {
        canMove = false;
        GetComponent<Renderer>().enabled = false;
        particle.Play();

        scoreGainParticle.Play();
        shadow.gameObject.SetActive(false);
    }
}
