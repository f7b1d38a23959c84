/*
 * Base for template objects; each hook does nothing unless overridden.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour
{
    public virtual void Initialise()
	{

	}

	public virtual void BlowUp()
	{

	}

	public virtual void Reset()
	{

	}

	public virtual void GameOver()
	{

	}
}
