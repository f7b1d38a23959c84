/*
 * Follows the player at a fixed offset and tells PlayerManager whether this probe's path, pathID,
 * currently has a walkable block under it. Blocks are recognised by collider name, including the
 * Exit_Block name that LevelTemplate gives exits.
 */
using UnityEngine;

public class PlayerLevelDetector : MonoBehaviour
{
	public PlayerManager playerManager;
	public Vector3 offset;
	public string pathID;

	private void Update()
	{
		transform.position = new Vector3(playerManager.transform.position.x + offset.x, playerManager.transform.position.y + offset.y, playerManager.transform.position.z + offset.z);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name.Contains("Green_Block") || other.name.Contains("Solid_Block") || other.name == "Exit_Block")
		{
			playerManager.UpdatePossiblePath(pathID, true);
		}
	}

    private void OnTriggerExit(Collider other)
    {
		// Leaving a matching block reports the path as closed.
		if (other.name.Contains("Green_Block") || other.name.Contains("Solid_Block") || other.name == "Exit_Block")
		{
			playerManager.UpdatePossiblePath(pathID, false);
		}
    }
}
