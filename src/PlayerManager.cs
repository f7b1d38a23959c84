/*
 * Moves the player one hop at a time, buffers one extra hop, reacts to trigger contacts and runs
 * the timed power-up and teleport effects. Input reaches MoveInDirection, which starts a jump only
 * while Idle; a direction given after JumpHalf is stored and then used by LandedOnPlatform. The
 * shared flags canMove, isInvincible and inVoid connect the update loop, the trigger handler and
 * the coroutines, and TeleportEffect clears canMove until it ends. Reset puts back the start state
 * and stops every running coroutine, and UpdateSkin must run first so that originalTexture holds
 * the texture that the flashing effects restore.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Player movement manager.
/// </summary>
public class PlayerManager : HopCharacter
{
	[Header("Power up:")]
	public float powerUpDuration;
	public float powerUpFlashTime;
	public Texture[] powerUpTextures;
	public GameObject powerUpSlider;

	[Header("Void:")]
	public Transform voidStartingPosition;

	[Header("General:")]
	public LevelManager levelManager;
	public GameManager gameManager;
	public UIManager uiManager;
	public TutorialManager tutorialManager;
	public ShopManager shopManager;

	[Header("Shadows:")]
	public GameObject shadow;
	public ParticleSystem particle;
	public ParticleSystem fallParticle;

	[Header("Shop Skins:")]
	public Renderer meshRenderer;
	public MeshFilter meshFilter;
	public Mesh[] shopMeshes;
	public Material[] shopMaterials;

	[Header("Tutorial:")]
	public Vector3 tutorialStartingPosition;
	/// <summary>
	/// These two flags and nextHop hold a one-hop input buffer. A direction is kept only once
	/// JumpHalf has opened the window, and it is used and cleared when the player lands.
	/// </summary>
	private bool canRegisterNextHop;
	private bool hasNextHop;
	private bool canMove;
	private bool inTutorial;
	/// <summary>
	/// The slots are Forward, Backward, Left and Right, in the order written by UpdatePossiblePath
	/// and read by UpdateDirection.
	/// </summary>
	private bool[] possiblePaths = new bool[4];
	private Vector3 nextHop;
	/// <summary>
	/// This is the tutorial checkpoint. It starts at tutorialStartingPosition, moves to each
	/// trigger the player touches, and PlayerDied respawns the player there.
	/// </summary>
	private Vector3 tutorialResetPos;
	/// <summary>
	/// This is the position from before entering the void, so MoveFromVoid can return the player to
	/// it.
	/// </summary>
	private Vector3 savedPosition;
	private int score;
	private int collectedDiamonds;
	private bool isInvincible;
	/// <summary>
	/// After coming back from the void, the camera starts again only on the next move.
	/// MoveInDirection reads this flag.
	/// </summary>
	private bool enableCamAfterMovement;
	private bool inVoid;
	/// <summary>
	/// This is the teleport podest that was last touched. It is kept so that leaving the void can
	/// hide it and returning can restart its emission.
	/// </summary>
	private Podest podest;
	/// <summary>
	/// This is the skin's base texture. The invincibility flashing swaps in other textures, and
	/// several paths restore this one.
	/// </summary>
	private Texture originalTexture;

	void Update()
	{
		// A falling player drops at a fixed 10 units per second, moved straight by the transform
		// and not by physics.
		if (characterState == CharacterState.Falling)
		{
			transform.Translate(Vector3.down * 10.0f * Time.deltaTime);
		}
		else if (characterState == CharacterState.Idle)
		{
			// If an idle player has nothing within 5 units below, it starts to fall, for example
			// after its platform has been descaled out from under it.
			if (!Physics.Raycast(transform.position, Vector3.down, out hit, 5f))
			{
				characterState = CharacterState.Falling;
				AudioManager.Instance.PlayFallingClip();
				fallParticle.Play();
			}
		}

		// Leaving the camera's view counts as death, but only while movement is allowed. This
		// condition holds again on every frame the player stays unseen.
		if (!GetComponent<Renderer>().isVisible && canMove)
		{
			isInvincible = false;
			StopCoroutine("InvincibleEffect");
			StartCoroutine("PlayerDied");
		}

		// Pressing P gives the same invincibility as a power-up pickup, and pressing V runs the
		// teleport with no podest.
		if (Input.GetKeyDown(KeyCode.P))
		{
			powerUpSlider.SetActive (true);
			isInvincible = true;
			StopCoroutine ("InvincibleEffect");
			StartCoroutine ("InvincibleEffect");
		}
		else if (Input.GetKeyDown(KeyCode.V))
		{
			StartCoroutine ("TeleportEffect");
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Obstacle" && characterState != CharacterState.Dead)
		{
			// While invincible, the obstacle is destroyed and the player keeps going. Otherwise
			// every coroutine stops, so a teleport or the flashing can't change a dead player.
			if (isInvincible)
			{
				AudioManager.Instance.PlayCrushedClip ();
				other.GetComponent<LevelObject> ().BlowUp ();
			}
			else
			{
				StopAllCoroutines();

				shadow.SetActive(false);
				characterState = CharacterState.Dead;
				GetComponent<Renderer>().enabled = false;

				AudioManager.Instance.PlayCrushedClip();

				particle.Play();
			}
		}
		else if (other.tag == "Crystal" && other.GetComponent<Renderer>().enabled)
		{
			// The crystal is counted only while its renderer is enabled, so a hidden crystal adds
			// nothing.
			AudioManager.Instance.PlayCrystalCollectedClip ();
			other.GetComponent<Crystal>().Collect();
			collectedDiamonds++;
		}
		else if (other.tag == "PowerUp")
		{
			// The saved power-up total rises by one and is reported. Restarting InvincibleEffect
			// makes the full duration begin again on a second pickup.
			AudioManager.Instance.PlayPowerUpClip ();
			other.GetComponent<Powerup>().Collect();

			powerUpSlider.SetActive (true);
			SaveManager.Powerup++;

            SocialManager.ReportAchievement(Achievement.Type.powerup, SaveManager.Powerup);

			isInvincible = true;
			StopCoroutine ("InvincibleEffect");
			StartCoroutine ("InvincibleEffect");
		}
		else if (other.tag == "Teleport")
		{
			// The podest is kept so the void transition can act on it later. Only its particles
			// stop for now.
			podest = other.GetComponent<Podest>();
			podest.DisableEmission();

			StartCoroutine("TeleportEffect");
		}
		else if (inTutorial && other.tag == "TutorialTriggerer")
		{
			tutorialResetPos = other.transform.position;
			tutorialManager.ProcessTutorialTriggerer(other.name);
		}
	}

	/// <summary>
	/// Any direction string other than these four is ignored and changes no slot.
	/// </summary>
	public void UpdatePossiblePath(string direction, bool canMoveThere)
	{
		switch (direction)
		{
		case "Forward":
			possiblePaths[0] = canMoveThere;
			break;
		case "Backward":
			possiblePaths[1] = canMoveThere;
			break;
		case "Left":
			possiblePaths[2] = canMoveThere;
			break;
		case "Right":
			possiblePaths[3] = canMoveThere;
			break;
		}
	}

	public void UpdateSkin()
	{
		ShopItem currentItem = shopManager.GetCurrentShopItem();

		meshFilter.mesh = currentItem.playerMesh;

        // Materials are edited as an array and assigned back as a whole. Skin 0 keeps only the
        // first material, a one-slot renderer grows to two, and otherwise slot 1 is replaced.
        Material[] newMaterials = meshRenderer.materials;

        //Default skin.
        if (currentItem.skinId == 0)
        {

            newMaterials = new Material[] { newMaterials[0] };
        }
        else if(newMaterials.Length < 2)
        {
            newMaterials = new Material[] { newMaterials[0], currentItem.playerMaterial };
        }
        else
        {
            newMaterials[1] = currentItem.playerMaterial;
        }

        meshRenderer.materials = newMaterials;

        // The texture is taken after the assignment, so later restores use the current skin's
        // base.
        originalTexture = newMaterials[0].mainTexture;
	}

	public void TutorialMode()
	{
		// Setting the checkpoint, the position and the base startingPosition together means a
		// tutorial death respawns at the start until a trigger moves the checkpoint.
		tutorialResetPos = tutorialStartingPosition;

		transform.position = tutorialStartingPosition;
		startingPosition = tutorialStartingPosition;

		inTutorial = true;
	}

	public void TutorialEnded()
	{
		inTutorial = false;
	}

	public void StartGame()
	{
		canMove = true;
	}
	
	public void MoveInDirection(Vector3 direction)
	{
		// Calls are ignored before StartGame, while paused and during a teleport.
		if (!canMove) return;

		if (enableCamAfterMovement)
		{
			enableCamAfterMovement = false;
			CameraManager.Instance.StartGame();
		}

		// An idle player jumps at once and the buffer is cleared. canRegisterNextHop becomes false
		// here, so the check below can't store this same direction.
		if (characterState == CharacterState.Idle)
		{
			direction = UpdateDirection(direction);
			AudioManager.Instance.playJumpClip();
			StartCoroutine(Jump(direction));

			canRegisterNextHop = false;
			hasNextHop = false;
		}

		// This is reached only mid-jump after JumpHalf. A later call overwrites the stored
		// direction, so the last input before landing wins.
		if (canRegisterNextHop)
		{
			nextHop = direction;
			hasNextHop = true;
		}
	}

	public override void Reset()
	{
		// Stopping all coroutines here ends any flashing or teleport, so the flags below can't be
		// set again by a running effect.
		StopAllCoroutines();

		fallParticle.Stop ();
		fallParticle.Clear ();
		fallSprite.gameObject.SetActive (false);

		transform.position = originalPosition;
		transform.localScale = originalScale;
		GetComponent<Renderer>().enabled = true;
		startingPosition = transform.position;
		characterState = CharacterState.Idle;
		GetComponent<Renderer>().enabled = true;
		shadow.SetActive(true);

		score = 0;
		collectedDiamonds = 0;
		isInvincible = false;
		enableCamAfterMovement = false;
		inVoid = false;

		// This puts back the skin texture in case the reset came during power-up flashing.
		meshRenderer.material.mainTexture = originalTexture;
	}

	public void SetPause(bool pause)
	{
		canMove = !pause;
	}

	//---------------------------------------------------------------------General Gameplay------------------------------------------------------
	protected override void JumpHalf()
	{
		// From the middle of a jump on, input is buffered as the next hop.
		canRegisterNextHop = true;
	}
	
	protected override void LandedOnEmpty()
	{
		// FallEffect is started by name, so it must be a coroutine on this object or its base
		// class.
		characterState = CharacterState.Falling;
		AudioManager.Instance.PlayFallingClip();

		fallParticle.Play ();

		StartCoroutine ("FallEffect");
	}
	
	protected override void LandedOnPlatform(string platformName)
	{
		characterState = CharacterState.Idle;

		//Descale if needed.
		if (hit.collider.tag != "Solid")
		{
			// Non-solid platforms shrink after being landed on. In the tutorial the collapsed
			// platform is also tracked so that a death can restore it.
			levelManager.DescalePlatform(hit.collider.transform);

			if (inTutorial)
			{
				levelManager.TutorialPlatformCollapsed(hit.collider.transform);
			}
		}
			
		// The buffered hop goes through the same direction correction as a direct move before the
		// jump starts.
		if (hasNextHop)
		{
			nextHop = UpdateDirection(nextHop);
			AudioManager.Instance.playJumpClip();
			StartCoroutine(Jump(nextHop));
			canRegisterNextHop = false;
			hasNextHop = false;
		}

		if (platformName == "Exit_Block")
		{
			levelManager.ExitPointReached();
		}

		if (!inTutorial)
		{
			// Each landing outside the tutorial adds one point, and the exit block also counts.
			score++;
			uiManager.SetScore(score);
		}
	}

	private Vector3 UpdateDirection(Vector3 direction)
	{
		// When the path ahead is blocked but left is open, the hop turns left. When right
		// (negative left) is blocked but backward is open, the hop turns backward. Any other input
		// is returned unchanged.
		if (direction == Vector3.forward && !possiblePaths[0] && possiblePaths[2])
		{
			direction = Vector3.left;
		}
		else if (direction == -Vector3.left && !possiblePaths[3] && possiblePaths[1])
		{
			direction = -Vector3.forward;
		}

		return direction;
	}

	private void MoveToVoid()
	{
		// The player's current spot is saved before moving to the void start, and startingPosition
		// is updated so that later base-class logic uses the new spot.
		inVoid = true;

		levelManager.PlaceVoidTemplate();

		savedPosition = transform.position;
		transform.position = voidStartingPosition.position;
		startingPosition = voidStartingPosition.position;

		// TeleportEffect shrank the player to zero, so the scale is restored here.
		scaleAfterLanding = true;
		transform.localScale = originalScale;

		CameraManager.Instance.MoveToVoidPosition();

		if (podest)
		{
			podest.Deactive();
		}

		// Invincibility does not carry into the void. The flashing stops and its texture is reset
		// by hand, because the coroutine's own cleanup no longer runs.
		StopCoroutine("InvincibleEffect");

		meshRenderer.material.mainTexture = originalTexture;
		isInvincible = false;
	}

	private void MoveFromVoid()
	{
		// Leaving the void restores the saved position, shows emission on the podest again and
		// releases it, then counts one more visit in the saved total.
		inVoid = false;

		transform.position = savedPosition;
		startingPosition = savedPosition;

		levelManager.ClearVoidTemplate();

		scaleAfterLanding = true;
		transform.localScale = originalScale;

		CameraManager.Instance.MoveToOriginalPosition();

		if (podest)
		{
			podest.EnableEmission();
		}
		podest = null;

		SaveManager.Void++;
        SocialManager.ReportAchievement(Achievement.Type.voidLevel, SaveManager.Void);
	}

	//------------------------------------------------------------------Coroutines-----------------------------------------------------

	private IEnumerator PlayerDied()
	{
		// Outside the tutorial, movement is locked and the camera stomps, and after one second the
		// game-over screen gets the score and the crystal count.
		if (!inTutorial)
		{
			canMove = false;

			CameraManager.Instance.Stomp(transform.position);
			
			yield return new WaitForSeconds(1.0f);

			gameManager.GameOver(score, collectedDiamonds);
			meshRenderer.material.mainTexture = originalTexture;
		}
		else
		{
			// In the tutorial, death restores the collapsed platforms and respawns the player at
			// the checkpoint with no delay.
			levelManager.ResetCollapsedTutorialPlatforms();
			transform.localScale = originalScale;
			characterState = CharacterState.Idle;
			GetComponent<Renderer>().enabled = true;
			shadow.SetActive(true);

			fallParticle.Stop ();
			fallParticle.Clear ();

			transform.position = tutorialResetPos;
			startingPosition = tutorialResetPos;

		}
	}

	IEnumerator InvincibleEffect()
	{
		float i = 0.0f;
		// With a rate of 0.1, i reaches 1 after about 10 seconds of frame time. The loop ends
		// early once the player is in the void.
		float rate = 0.1f;

		float time = 0.0f;
		int flashes = 0;

		while (i < 1.0f && !inVoid)
		{
			i += Time.deltaTime * rate;

			time += Time.deltaTime;

			// The textures swap each powerUpFlashTime seconds: the first swap uses texture 0, the
			// next uses texture 1, and so on. For example, with 0.25 the player flashes about 40
			// times.
			if (time >= powerUpFlashTime)
			{
				time = 0.0f;

				meshRenderer.material.mainTexture = powerUpTextures[flashes % 2 == 0 ? 0 : 1];

				flashes++;
			}

			yield return 0;
		}

		// This runs only when the loop ends by itself. It does not run if the coroutine is stopped
		// by name.
		meshRenderer.material.mainTexture = originalTexture;
		isInvincible = false;
	}

	IEnumerator TeleportEffect()
	{
		// Movement stays blocked until the end of the effect, so no hop can begin during the
		// transition.
		canMove = false;
		
		float i = 0.0f;
		// With a rate of 2.5, the player shrinks to zero in about 0.4 s. At the halfway point,
		// about 0.2 s, the screen starts a 0.25 s fade to black and the sound plays.
		float rate = 2.5f;
		
		Vector3 startingScale = transform.localScale;
		Vector3 endScale = Vector3.zero;
		
		scaleAfterLanding = false;
		
		bool fadeInProgress = false;
		
		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;

			transform.localScale = Vector3.Lerp(startingScale, endScale, i);
			
			if (i > 0.5f && !fadeInProgress)
			{
				fadeInProgress = true;
				uiManager.FadeToBlack (0.25f);
				AudioManager.Instance.PlayTeleportClip();
			}
			
			yield return 0;
		}
		
		yield return new WaitForSeconds (0.25f);

		// inVoid is the direction switch: in the void the player returns, and otherwise the player
		// enters it.
		if (inVoid)
		{
			MoveFromVoid();
		}
		else
		{
			MoveToVoid();
		} 


		yield return new WaitForSeconds (0.1f);
		uiManager.UnFade(0.25f);

		yield return new WaitForSeconds (0.35f);

		// In the void the camera starts at once. On returning, MoveInDirection starts it on the
		// first move.
		if (inVoid)
		{
			CameraManager.Instance.StartGame();
		}
		else
		{
			enableCamAfterMovement = true;
		}
		
		uiManager.overlay.enabled = false;
		canMove = true;
	}
}
