/*
 * Drives an obstacle that hops on its own through a list of directions, pausing between hops, and
 * falls when there is no ground below it. Initialise starts the cycle: NextHop, then Jump, then
 * HopInDirection, then LandedOnPlatform, which starts NextHop again. GameOver stops a landing from
 * queuing the next hop. BlowUp stops all coroutines, hides the obstacle and plays its destroy
 * particles. Reset restores the original pose without restarting the hops.
 */
using UnityEngine;
using System.Collections;

public class JumpingObstacle : HopCharacter
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }

    [Header("Hop settings:")]

    public Direction[] hopDirections;
    public float waitBetweenHops;
    public bool pingPongMovement;

    public GameObject shadow;

    public ParticleSystem destroyParticle, destroyParticleSpike;

    int directionIndex;
    /// <summary>
    /// Position in hopDirections and the step through it: 1 going forward, or -1 on the way back in
    /// ping-pong mode. The step also reverses each hop's direction.
    /// </summary>
    int indexModifier;

    bool inGameOver;

    Vector3 GetDirection(Direction d)
    {
        switch(d)
        {
            case Direction.Up:
                return Vector3.forward;

            case Direction.Down:
                return Vector3.back;

            case Direction.Left:
                return Vector3.left;

            case Direction.Right:
                return Vector3.right;

            default:
                return Vector3.right;
        }
    }

    protected override void LandedOnEmpty()
    {
        StartCoroutine("Fall");
    }

    protected override void LandedOnPlatform(string platformName)
    {
        if(!inGameOver)
        {
            StartCoroutine("NextHop");

            if(GetComponent<Renderer>().isVisible)
            {
                AudioManager.Instance.PlayBallJumpClip();
            }
        }
    }

    public override void Initialise()
    {
        // startingPosition is the position HopInDirection hops from, so it is set again here;
        // Reset moves the transform back but does not change it.
        originalPosition = transform.position;
        startingPosition = transform.position;

        directionIndex = 0;
        indexModifier = 1;

        StartCoroutine("NextHop");
    }

    public override void BlowUp()
    {
        StopAllCoroutines();

        characterState = CharacterState.Idle;

        GetComponent<Renderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        shadow.SetActive(false);

        destroyParticle.Play();
        destroyParticleSpike.Play();
    }

    public override void Reset()
    {
        StopAllCoroutines();

        directionIndex = 0;
        indexModifier = 1;

        characterState = CharacterState.Idle;

        inGameOver = false;

        shadow.SetActive(false);

        transform.localScale = originalScale;
        transform.position = originalPosition;

        GetComponent<Renderer>().enabled = true;
        GetComponent<Collider>().enabled = true;
        
        shadow.SetActive(true);
    }

    public override void GameOver()
    {
        inGameOver = true;
    }

    IEnumerator NextHop()
    {
        float i = 0.0f;
        float rate = 1.0f/waitBetweenHops;

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            if(!HasObjectBelow())
            {
                StartCoroutine("Fall");
                // Setting i above 1 ends the wait early; a hop starts afterwards only if ground is
                // still found below.
                i = 2.0f;
            }

            yield return 0;
        }

        if(HasObjectBelow())
        {            
            // With three directions d0, d1, d2 and ping-pong on, the hops go d0, d1, d2, -d2, -d1,
            // -d0, d0 and so on, retracing the path; without ping-pong they go d0, d1, d2, d0.
            StartCoroutine(Jump(indexModifier * GetDirection(hopDirections[directionIndex])));

            directionIndex += indexModifier;

            if(directionIndex >= hopDirections.Length)
            {
                if(pingPongMovement)
                {
                    indexModifier = -1;
                    directionIndex--;
                }
                else
                {
                    directionIndex = 0;
                }
            }
            else if(directionIndex < 0)
            {
                indexModifier = 1;
                directionIndex++;
            }
        }    
    }

    IEnumerator Fall()
    {
        float i = 0.0f;
        // rate 0.2 makes the fall last about 5 seconds at 5 units per second, dropping the
        // obstacle about 25 units.
        float rate = 2.0f/10.0f;

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            transform.Translate(Vector3.down * 5.0f * Time.deltaTime);

            yield return 0;
        }
    }
}
