/*
 * Holds one level segment: its exit point, the level objects it starts and resets, the platforms
 * shrunk while it was in use, and at most one placed powerup. LevelManager calls Initialise when
 * the segment becomes active, PlatformDisabled as platforms shrink, and ResetTemplate when it is
 * retired, which restores those platforms and hides the segment.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTemplate : MonoBehaviour
{
	public Transform exitPosition;
	public Transform levelObjectsContainer;
	public List<Transform> powerupPositions;
	private List<Transform> disabledPlatforms;
	private List<LevelObject> levelObjects;
	private Transform powerup;

	void Start()
	{
		disabledPlatforms = new List<Transform>();
		if (exitPosition)
		{
			// PlayerLevelDetector recognises exit blocks by exactly this name.
			exitPosition.name = "Exit_Block";
		}
	}

	public void Initialise()
	{
		// Level objects are found once, on first use, among the direct children of
		// levelObjectsContainer.
		if (levelObjects == null)
		{
			levelObjects = new List<LevelObject>();
			foreach (Transform i in levelObjectsContainer)
			{
				if (i.GetComponent<LevelObject>())
				{
					levelObjects.Add(i.GetComponent<LevelObject>());
				}
			}
		}
		foreach (LevelObject i in levelObjects)
		{
			i.Initialise();
		}
		if (disabledPlatforms == null)
		{
			disabledPlatforms = new List<Transform>();
		}
		// Only templates without an exit restore shrunk platforms here; the others get theirs back
		// in ResetTemplate.
		if (exitPosition == null)
		{
			foreach (Transform t in disabledPlatforms)
			{
				t.gameObject.SetActive(true);
				t.GetComponent<Collider>().enabled = true;
				t.localScale = new Vector3(0.25f, 0.25f, 0.25f);
			}
		}
		disabledPlatforms.Clear();
	}

	public void GameOver()
	{
		foreach (LevelObject i in levelObjects)
		{
			i.GameOver();
		}
	}

	public void ResetTemplate()
	{
		foreach (LevelObject i in levelObjects)
		{
			i.Reset();
		}
		if (powerup)
		{
			powerup.gameObject.SetActive(false);
			powerup = null;
		}
		foreach (Transform t in disabledPlatforms)
		{
			t.gameObject.SetActive(true);
			t.GetComponent<Collider>().enabled = true;
			t.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		}
		this.gameObject.SetActive(false);
	}

	public void PlatformDisabled(Transform platform)
	{
		disabledPlatforms.Add(platform);
	}

	public void PlacePowerup(Transform p)
	{
		powerup = p;
		// A random anchor is used; objects tagged PowerUp sit 1.1 above it and anything else sits
		// 0.5 above.
		Vector3 pos = powerupPositions[Random.Range(0, powerupPositions.Count)].position;
		if (p.tag == "PowerUp")
		{
			pos.y += 1.1f;
		}
		else
		{
			pos.y += 0.5f;
		}
		p.transform.position = pos;
		p.gameObject.SetActive(true);
	}

	public Transform GetActivePowerup()
	{
		return powerup;
	}
}
