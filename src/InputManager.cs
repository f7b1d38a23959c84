/*
 * Turns the A and D keys and screen touches into player hops. A or the left half of the screen
 * hops forward; D or the right half hops right. Hops are counted per side so the in-game tutorial
 * can be hidden.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public PlayerManager playerManager;
    public TutorialManager tutorialManager;

    public float zoneOffset;
    public float minDistance;

    int contolMode;

    bool touchUsed;

    int leftMovement, rightMovement;

    bool canReset = true;

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.A))
        {
            playerManager.MoveInDirection(Vector3.forward);
            leftMovement++;
        }
        
        if (Input.GetKeyDown(KeyCode.D))
        {
            playerManager.MoveInDirection(-Vector3.left);
            rightMovement++;
        }
            
        
        foreach (Touch t in Input.touches)
        {
            // Touching
            if (t.phase == TouchPhase.Began)
            {
                if (t.position.x < Screen.width/2)
                {
                    playerManager.MoveInDirection(Vector3.forward);
                    leftMovement++;
                }

                else
                {
                    playerManager.MoveInDirection(-Vector3.left);
                    rightMovement++;
                }
            }
        }

        // More than 2 each means at least 3 hops to each side; canReset makes this fire once,
        // until Reset clears the counts.
        if (canReset && rightMovement > 2 && leftMovement > 2)
        {
            canReset = false;

            tutorialManager.HideIngameTutorial();
        }
    }

    public void Reset()
    {
        rightMovement = 0;
        leftMovement = 0;
        canReset = true;
    }
}
