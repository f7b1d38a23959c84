/*
 * Moves the camera diagonally, by equal amounts in x and z, and keeps pace with the player through
 * four states: Stopped, Scrolling at a steady speed, Chasing faster when the player gets too far
 * ahead, and Stopping, which eases to a halt. Each frame Update measures the player's lead along
 * the travel diagonal, advances the unshaken nextPosition, then adds any stomp shake on top.
 * Outside callers switch the states. MoveToOriginalPosition restores what MoveToVoidPosition
 * saved, so the two must be called in that order.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    enum LevelState { Stopped, Scrolling, Chasing, Stopping };

    public static CameraManager Instance;

    Vector3 movementVector;
    Vector3 chasingVector;
    Vector3 relativePosition;
    Vector3 startingPosition;
    Vector3 nextPosition;
    Vector3 savedPosition;

    public GameManager gameManager;
    public Transform voidStartingPos;

    float currentShakeAmmount;
    float currentShakelength;
    float distanceToPlayer;
    float cameraStopTime;

    LevelState levelState;

    public Transform player;

    [Header("Camera movement:")]
    public float scrollingSpeed;
    public float chasingSpeed;
    public float fatalDistanceToPlayer;
    public float maxDistanceToPlayer;
    public float chasingStopDistance;

    [Header("Shake settings:")]
    public float shakeAmmount = 0.7f;
    public float maxShapeDistance;
    public float shakeLength;
    public float shakeDecreaseFactor = 1f;

    [Header("Void Particle:")]
    public ParticleSystem voidParticle;

    [Header("Tutorial Position")]
    public Vector3 tutorialStartingPos;


    void Start()
    {
        Instance = this;
        movementVector = new Vector3(scrollingSpeed, 0, scrollingSpeed);
        chasingVector = new Vector3(chasingSpeed, 0, chasingSpeed);
        relativePosition = Vector3.zero;
        startingPosition = transform.position;
        nextPosition = transform.position;
        currentShakeAmmount = 0f;
        currentShakelength = 0f;
    }

    void Update()
    {
        relativePosition.x = nextPosition.x;
        relativePosition.z = nextPosition.z;
        relativePosition = Quaternion.Euler(0, 45, 0) * relativePosition;
        distanceToPlayer = CalculateDistance(player.position);
        MoveCamera();
        ShakeCamera();
    }

    void MoveCamera()
    {
        if (levelState == LevelState.Scrolling)
        {
            //using distance to player instead
            if (distanceToPlayer <= maxDistanceToPlayer)
            {
                nextPosition += movementVector * Time.deltaTime;
            }
            else if (distanceToPlayer > maxDistanceToPlayer)
            {
                // The switch happens without moving this frame. Chasing then moves at
                // chasingVector until the lead drops below chasingStopDistance.
                levelState = LevelState.Chasing;
            }
            voidParticle.startSpeed = 1.1f;
        }

        else if (levelState == LevelState.Chasing)
        {
            nextPosition += chasingVector * Time.deltaTime;
            if (distanceToPlayer < chasingStopDistance)
            {
                levelState = LevelState.Scrolling;
            }
            voidParticle.startSpeed = 1.425f;
        }
        else if (levelState == LevelState.Stopping)
        {
            // MoveTowards shrinks the velocity's magnitude by deltaTime / cameraStopTime each
            // frame, which is 0.5 units per second with the fixed 2. Example: scrollingSpeed 1
            // gives magnitude √2 ≈ 1.41, so the camera halts after about 2.8 seconds. This
            // overwrites movementVector, and Reset rebuilds it.
            movementVector = Vector3.MoveTowards(movementVector, Vector3.zero, Time.deltaTime / cameraStopTime);
            nextPosition += movementVector * Time.deltaTime;
            voidParticle.startSpeed = 0f;
        }
        transform.position = nextPosition;
    }

    void ShakeCamera()
    {
        // The shake is an offset from nextPosition that is never written back, so it does not
        // drift the camera's path. Amplitude falls linearly from shakeAmmount to zero over
        // shakeLength seconds. Pausing (timeScale 0) cancels any remaining shake.
        if (currentShakelength > 0 && Time.timeScale != 0)
        {
            transform.position = nextPosition + Random.insideUnitSphere * currentShakeAmmount;
            currentShakeAmmount -= (shakeAmmount / shakeLength) * Time.deltaTime;
            currentShakelength -= Time.deltaTime * shakeDecreaseFactor;
        }
        else
        {
            currentShakelength = 0f;
        }
    }

    /// <summary>
    /// Rotates the point's x and z by 45 degrees about Y, so the result's x is (x + z) / √2, the
    /// progress along the camera's (1, 0, 1) travel direction. It returns how far that lies ahead
    /// of the camera's value from the previous frame. Example: player at (3, 0, 1) and camera at
    /// (1, 0, 1) give (4 − 2) / √2 ≈ 1.41. A negative result means the point is behind.
    /// </summary>
    float CalculateDistance(Vector3 position)
    {
        Vector3 relativePos = new Vector3();
        relativePos.x = position.x;
        relativePos.z = position.z;
        relativePos = Quaternion.Euler(0, 45, 0) * relativePos;
        return relativePos.x - relativePosition.x;
    }

    public void Stomp(Vector3 pos)//this method will be called by the player after stomping
    {
        // A shakeLength of zero turns shaking off and keeps ShakeCamera from dividing by it. Only
        // stomps ahead of the camera and nearer than maxShapeDistance restart the shake at full
        // strength.
        if (shakeLength != 0f)
        {
            float distance = CalculateDistance(pos);
            if (distance > 0 && distance < maxShapeDistance)
            {
                currentShakeAmmount = shakeAmmount;
                currentShakelength = shakeLength;
            }
        }
    }

    public void StartGame()
    {
        levelState = LevelState.Scrolling;
    }
    public void StopCamera()
    {
        cameraStopTime = 2f;
        levelState = LevelState.Stopping;
    }

    public void TutorialPosition()
    {
        nextPosition = tutorialStartingPos;
    }

    public void Reset()
    {
        transform.position = startingPosition;
        nextPosition = startingPosition;
        levelState = LevelState.Stopped;
        movementVector = new Vector3(scrollingSpeed, 0, scrollingSpeed);
        chasingVector = new Vector3(chasingSpeed, 0, chasingSpeed);
        relativePosition = Vector3.zero;
        voidParticle.Stop();
        voidParticle.Clear();
    }

    public void MoveToVoidPosition() //void powerup
    {
        // Saves the current transform position, which can include a shake offset. Either void
        // method leaves the camera Stopped until StartGame is called.
        savedPosition = transform.position;
        transform.position = voidStartingPos.position;
        nextPosition = voidStartingPos.position;
        levelState = LevelState.Stopped;
        voidParticle.startSpeed = 0f;
        voidParticle.Play();
    }

    public void MoveToOriginalPosition()
    {
        transform.position = savedPosition;
        nextPosition = savedPosition;
        levelState = LevelState.Stopped;
        voidParticle.Stop();
        voidParticle.Clear();
    }
}
