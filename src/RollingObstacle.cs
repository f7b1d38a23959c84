/*
 * Turns the settings of a rolling obstacle into values for its move and rotate components in
 * Awake, and passes Initialise and Reset on to both.
 */
using UnityEngine;

public class RollingObstacle : LevelObject
{
    #region Enums
    public enum Direction { X, Z}
    #endregion

    #region Public Variables
    public Direction direction;
    public float unitsToTravel;
    public float rotationRate;
	
	public float unitLength;
	public float unitTravelTime;
	public float delayOnStart;
	public float waitTime;
    #endregion

	private MovePingPong movement;
	private RotatePingPong rotation;

	void Awake()
	{
		movement = GetComponent<MovePingPong> ();
		rotation = GetComponent<RotatePingPong> ();

		// The distance is unitsToTravel × unitLength along the chosen axis. For example, 3 units ×
		// 2 gives (6, 0, 0) on X. A negative count reverses the direction.
		movement.travelDistance = direction == Direction.X ? new Vector3(unitsToTravel * unitLength, 0.0f, 0.0f) : new Vector3(0.0f, 0.0f, unitsToTravel * unitLength);
		// For example, 3 units × 0.5 s gives 1.5 s each way. Abs keeps the time positive for a
		// negative count.
		movement.forwardTravelTime = Mathf.Abs(unitsToTravel * unitTravelTime);
		movement.backwardTravelTime = Mathf.Abs(unitsToTravel * unitTravelTime);
		movement.forwardWaitTime = waitTime;
		movement.backwardWaitTime = waitTime;
		movement.delayOnStart = delayOnStart;

		// Turning about Z in opposite directions each way, over the same time as the move, makes
		// the obstacle look as if it rolls.
		rotation.forwardRotation = new Vector3(0.0f, 0.0f, -rotationRate);
		rotation.backwardRotation = new Vector3(0.0f, 0.0f, rotationRate);

		rotation.forwardRotationTime = Mathf.Abs(unitsToTravel * unitTravelTime);
		rotation.backwardRotationTime = Mathf.Abs(unitsToTravel * unitTravelTime);
		rotation.forwardWaitTime = waitTime;
		rotation.backwardWaitTime = waitTime;
		rotation.delayOnStart = delayOnStart;
	}

	public override void Initialise()
	{
		movement.Initialise ();
		rotation.Initialise ();
	}

    public override void Reset()
    {
		movement.Reset ();
		rotation.Reset ();
    }
}
