/*
 * Provides the hop animation shared by characters that move in fixed steps between platforms. Jump
 * plays a squash-and-stretch scale sequence and starts HopInDirection in parallel, which moves
 * along a sine arc from startingPosition and then checks for ground. Subclasses react through the
 * virtual JumpHalf, PlayLandingParticle, LandedOnPlatform and LandedOnEmpty hooks.
 * startingPosition is the logical position and advances by one jump per hop. The shared hit field
 * lets LandedOnPlatform read what HasObjectBelow found.
 */
using UnityEngine;
using System.Collections;

public class HopCharacter : LevelObject
{
    protected enum CharacterState
    {
        Idle,
        Jumping,
        Falling,
        Dead
    }
    protected CharacterState characterState;

    public Transform fallSprite;

    public float jumpDistance;
    public float jumpHeight;
    public float jumpTime;

    protected Vector3 originalPosition, startingPosition, originalScale;

    protected RaycastHit hit;

    protected bool scaleAfterLanding;

    protected virtual void Start ()
    {
        originalPosition = transform.position;
        startingPosition = transform.position;

        originalScale = transform.localScale;
        scaleAfterLanding = true;
    }

    protected IEnumerator Jump(Vector3 direction)
    {
        characterState = CharacterState.Jumping;

        Vector3 startingScale = transform.localScale;
        // Anticipation widens x and z by 15 percent; rate 10 makes it take about 0.1 seconds
        // before the character leaves the ground.
        Vector3 endScale = new Vector3(startingScale.x * 1.15f, startingScale.y * 1.0f, startingScale.z * 1.15f);

        float i = 0.0f;
        float rate = 10.0f;

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            transform.localScale = Vector3.Lerp(startingScale, endScale, i);

            yield return 0;
        }

        // Stretch
        StartCoroutine(HopInDirection(direction));

        i = 0.0f;
        // The stretch, the wait and the squash take 0.2, 0.65 and 0.15 of jumpTime. Together they
        // last jumpTime, the same length as HopInDirection, which starts here.
        rate = 1.0f / (jumpTime * 0.2f);

        startingScale = transform.localScale;
        endScale = new Vector3(originalScale.x * 0.8f, originalScale.y * 1.25f, originalScale.z * 0.8f);

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            transform.localScale = Vector3.Lerp(startingScale, endScale, i);

            yield return 0;
        }

        JumpHalf();

        yield return new WaitForSeconds(jumpTime * 0.65f);

        // Squach        
        i = 0.0f;
        rate = 1.0f / (jumpTime * 0.15f);

        startingScale = transform.localScale;
        endScale = originalScale;

        PlayLandingParticle();

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            if(scaleAfterLanding)
            {
                transform.localScale = Vector3.Lerp(startingScale, endScale, i);
            }
                
            yield return 0;
        }
    }

    protected IEnumerator HopInDirection(Vector3 direction)
    {
        direction = direction * jumpDistance;

        Vector3 endPosition = startingPosition + direction;
        Vector3 currentPosition = startingPosition;

        float i = 0.0f;
        float rate = 1.0f / jumpTime;

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            currentPosition = Vector3.Lerp(startingPosition, endPosition, i);
            // Height follows half a sine wave: with jumpHeight 1, y peaks 1 above the start at i =
            // 0.5 and returns to the start height at i = 1.
            currentPosition.y = startingPosition.y + Mathf.Sin(i * Mathf.PI) * jumpHeight;

            // On the last frame i can pass 1, which makes the sine negative; y is clamped to the
            // start height and a ray of 5 units checks for ground.
            if(currentPosition.y < startingPosition.y)
            {
                currentPosition.y = startingPosition.y;

                if(!Physics.Raycast(transform.position, Vector3.down, out hit, 5.0f))
                {
                    LandedOnEmpty();
                }
            }

            transform.position = currentPosition; 
            yield return 0;
        }

        // Vector3.Lerp clamps i at 1, so the final frame left the character on endPosition, which
        // becomes the start of the next hop.
        startingPosition = endPosition;

        if(HasObjectBelow())
        {
            LandedOnPlatform(hit.collider.gameObject.name);
        }
        else
        {
            LandedOnEmpty();
        }
    }

    protected IEnumerator FallEffect()
    {
        Vector3 startingScale = transform.localScale;
        Vector3 endScale = new Vector3(startingScale.x * 0.8f, startingScale.y * 1.35f, startingScale.z * 0.8f);

        fallSprite.gameObject.SetActive(true);

        float i = 0.0f;
        float rate = 4.0f;

        while(i < 1.0f)
        {
            i += Time.deltaTime * rate;

            transform.localScale = Vector3.Lerp(startingScale, endScale, i);

            yield return 0;
        }
    }

    protected virtual void JumpHalf() {}
    protected virtual void PlayLandingParticle() {}
    protected virtual void LandedOnPlatform(string platformName) {}
    protected virtual void LandedOnEmpty() {}

    protected bool HasObjectBelow()
    {
        return Physics.Raycast(transform.position, Vector3.down, out hit, 1.0f);
    }
}
