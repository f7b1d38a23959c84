/*
 * Sets the start delay of a spike obstacle's movement to 1.6 s or to 0, so that spikes can move
 * out of step, and passes Initialise and Reset on to the movement.
 */
using UnityEngine;

public class SpikeObstacle : LevelObject
{
    public MovePingPong movement;
    public bool delay;

    void Awake()
    {
        // This runs in Awake so the delay is set before Initialise starts the movement.
        if (delay)
        {
            movement.delayOnStart = 1.6f;
        }
        else
        {
            movement.delayOnStart = 0.0f;
        }
    }

	public override void Initialise()
	{
		movement.Initialise ();
	}

    public override void Reset()
    {
		movement.Reset ();
    }
}
