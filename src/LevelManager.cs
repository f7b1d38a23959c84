/*
 * Builds an endless path by chaining level templates end to end, placing each one at the previous
 * one's exit, and changes the shared block textures and particle colours as the run goes on.
 * Templates are drawn from a shuffled pool for the current difficulty tier and kept in a sliding
 * window of active templates. When a template falls off the back of the window it is reset. A void
 * template can replace the normal textures while it is shown. Powerups sit in one shared list: a
 * spawned template takes the first one, and templates give theirs back when they are retired or
 * cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	[Header("General Settings!")]
	public GameObject tutorial;
	public Transform startingPosition;
	public Transform voidStartingPosition;
	public SpriteRenderer titleStrip;
	/// <summary>
	/// Seconds a stepped-on platform stays at full size before it starts to shrink;
	/// platformShrinkingTime is how long the shrink lasts.
	/// </summary>
	public float platformWaitTime;
	public float platformShrinkingTime;

	[Header("Level generation")]
	public Transform easyLevels;
	public Transform mediumLevels;
	public Transform hardLevels;
	public Transform impossibleLevels;
	public Transform voidLevels;
	public int spawnMediumAfter;
	public int spawnHardAfter;
	public int spawnImpossibleAfter;

	[Header("Block texture swapping")]
	public int swapTextureAfter;
	public float swapTime;

	[Header("Power-up swapping")]
	public int powerupSpawningChance;
	public List<Transform> powerups;

	[Header("Renderers")]
	public Renderer blockRenderer;
	public Renderer solidBlockRenderer;
	public Renderer gradintRenderer;
	public Renderer blockstompRenderer;
	public List<Texture> blockTextures;
	public List<Texture> solidBlockTextures;
	public List<Texture> gradientTextures;
	public List<Texture> blockstompTextures;

	[Header("Void")]
	public Texture voidBlockTexture;
	public Texture voidSolidTexture;
	public Texture voidGradientTexture;

	[Header("Particles")]
	public ParticleSystem levelParticleSystem;
	public List<Color32> particleColours;

	private enum GeneratorState { Easy, Medium, Hard, Impossible };
	private List<Transform> collapsedTutorialPlatforms;
	private List<LevelTemplate> activeTemplates;
	private List<LevelTemplate> inactiveTemplates;
	private List<LevelTemplate> voidTemplates;
	private List<LevelTemplate> usedVoidTemplates;
	private GeneratorState generatorState;
	private LevelTemplate actualTemplate;
	private LevelTemplate actualVoidTemplate;
	/// <summary>
	/// Position in activeTemplates of the template the player is on.
	/// </summary>
	private int actualTemplateIndex;
	private int spawnedTemplates;
	private int actualTextureIndex;
	/// <summary>
	/// Blend weight between the _BaseTexture and _OverlayTexture slots; it rests at 0 or 1 between
	/// swaps.
	/// </summary>
	private float textureBlending;
	private bool inVoid;
	/// <summary>
	/// World position for the next spawned template; each spawn moves it to that template's exit.
	/// </summary>
	private Vector3 nextPosition;

	private void Start()
	{
		collapsedTutorialPlatforms = new List<Transform>();
		activeTemplates = new List<LevelTemplate>();
		inactiveTemplates = new List<LevelTemplate>();
		voidTemplates = new List<LevelTemplate>();
		usedVoidTemplates = new List<LevelTemplate>();
		// Only direct children that have a LevelTemplate component are collected, and only once;
		// the normal pools are refilled on every tier change and reset.
		foreach (Transform i in voidLevels)
		{
			if (i.GetComponent<LevelTemplate>() != null)
			{
				voidTemplates.Add(i.GetComponent<LevelTemplate>());
			}
		}
		ResetTextures();
		AddTemplates(easyLevels);
		SpawnStartingTemplates();
	}

	private void OnApplicationQuit()
	{
		// Changes to a sharedMaterial are not undone when play stops in the editor, so the shared
		// materials are set back to their first textures on quit.
		ResetTextures();
	}

	private void Update()
	{
		// Pressing N starts a texture swap at once, apart from the spawn-count schedule.
		if (Input.GetKeyDown(KeyCode.N))
		{
			StartCoroutine("SwapLevelTexture");
		}
	}

	public void TutorialMode()
	{
		// Making the strip fully transparent also makes StartGame skip its fade.
		titleStrip.color = new Color32(255, 255, 255, 0);
		tutorial.SetActive(true);
	}

	public void TutorialPlatformCollapsed(Transform platoform)
	{
		// Stored platforms are brought back by ResetCollapsedTutorialPlatforms.
		collapsedTutorialPlatforms.Add(platoform);
	}

	public void ResetCollapsedTutorialPlatforms()
	{
		foreach (Transform i in collapsedTutorialPlatforms)
		{
			// 0.25 is the full platform scale, the same value LevelTemplate restores.
			i.localScale = new Vector3(0.25f, 0.25f, 0.25f);
			i.GetComponent<Collider>().enabled = true;
			i.gameObject.SetActive(true);
		}
		collapsedTutorialPlatforms.Clear();
	}

	public void StartGame()
	{
		foreach (LevelTemplate i in activeTemplates)
		{
			i.Initialise();
		}
		// The strip fades over half a second only if it is still visible.
		if (titleStrip.color != new Color32(255, 255, 255, 0))
		{
			StartCoroutine(FadeStripes(0.5f));
		}
	}

	public void GameOver()
	{
		foreach (LevelTemplate i in activeTemplates)
		{
			// A template's powerup goes back to the shared list; the Contains check keeps it from
			// being listed twice.
			if (i.GetActivePowerup() != null && !powerups.Contains(i.GetActivePowerup()))
			{
				powerups.Add(i.GetActivePowerup());
			}
			i.GameOver();
		}
	}

	/// <summary>
	/// Runs at each template exit: it spawns and starts one template, and it keeps the window at
	/// four by retiring the oldest. Trace from a reset with [A,B], index 0: the first exit gives
	/// [A,B,C] and index 1. The second gives [A,B,C,D] and index 2 (C). The third spawns E, retires
	/// A to leave [B,C,D,E], and keeps the index at 2. Index 2 is now D, the template after C.
	/// </summary>
	public void ExitPointReached()
	{
		SpawnTemplate();
		activeTemplates[activeTemplates.Count - 1].Initialise();
		if (activeTemplates.Count > 4)
		{
			// The powerup is reclaimed before ResetTemplate hides it and drops the template's
			// reference to it.
			if (activeTemplates[0].GetActivePowerup() != null && !powerups.Contains(activeTemplates[0].GetActivePowerup()))
			{
				powerups.Add(activeTemplates[0].GetActivePowerup());
			}
			activeTemplates[0].ResetTemplate();
			string parent = activeTemplates[0].transform.parent.name;
			// A retired template returns to the pool only if it belongs to the current difficulty,
			// so templates from an earlier tier never come back after a tier change.
			if ((generatorState == GeneratorState.Easy && parent == easyLevels.name) ||
				(generatorState == GeneratorState.Medium && parent == mediumLevels.name) ||
				(generatorState == GeneratorState.Hard && parent == hardLevels.name) ||
				(generatorState == GeneratorState.Impossible && parent == impossibleLevels.name))
			{
				inactiveTemplates.Add(activeTemplates[0]);
			}
			activeTemplates.RemoveAt(0);
		}
		else
		{
			actualTemplateIndex++;
		}
		actualTemplate = activeTemplates[actualTemplateIndex];
	}

	public void DescalePlatform(Transform platform)
	{
		// The platform is recorded on the template the player is in, so resetting that template
		// restores it.
		if (!inVoid)
		{
			actualTemplate.PlatformDisabled(platform);
		}
		else
		{
			actualVoidTemplate.PlatformDisabled(platform);
		}
		StartCoroutine(ScaleDown(platform));
	}

	public void Reset()
	{
		generatorState = GeneratorState.Easy;
		// Order matters here. ResetTextures sets textureBlending and the texture index to 0 before
		// ClearVoidTemplate picks its slot. As a result, the restored textures go into
		// _BaseTexture with texture set 0.
		ClearTemplates();
		ResetTextures();
		ClearVoidTemplate();
		AddTemplates(easyLevels);
		SpawnStartingTemplates();
		tutorial.SetActive(false);
		titleStrip.color = new Color32(255, 255, 255, 255);
	}

	public void PlaceVoidTemplate()
	{
		// When every void template has been used, the used ones are poured back, so each is shown
		// once before any repeats; at least one void template must exist.
		if (voidTemplates.Count == 0)
		{
			voidTemplates.AddRange(usedVoidTemplates.ToArray());
			usedVoidTemplates.Clear();
		}
		actualVoidTemplate = voidTemplates[Random.Range(0, voidTemplates.Count)];
		actualVoidTemplate.transform.position = voidStartingPosition.position;
		usedVoidTemplates.Add(actualVoidTemplate);
		voidTemplates.Remove(actualVoidTemplate);
		actualVoidTemplate.gameObject.SetActive(true);
		actualVoidTemplate.Initialise();
		inVoid = true;
		// textureBlending is 1 when the overlay slot is fully shown and 0 when the base slot is,
		// so the void textures replace whichever slot is visible.
		string texture = textureBlending == 1 ? "_OverlayTexture" : "_BaseTexture";
		blockRenderer.sharedMaterial.SetTexture(texture, voidBlockTexture);
		solidBlockRenderer.sharedMaterial.SetTexture(texture, voidSolidTexture);
		gradintRenderer.material.SetTexture(texture, voidGradientTexture);
		levelParticleSystem.gameObject.SetActive(false);
	}

	public void ClearVoidTemplate()
	{
		if (actualVoidTemplate)
		{
			actualVoidTemplate.ResetTemplate();
			actualVoidTemplate.gameObject.SetActive(false);
			inVoid = false;
			actualVoidTemplate = null;
			string texture = textureBlending == 1 ? "_OverlayTexture" : "_BaseTexture";
			// The texture set of the current index goes back into the same slot the void textures
			// took over.
			blockRenderer.sharedMaterial.SetTexture(texture, blockTextures[actualTextureIndex]);
			solidBlockRenderer.sharedMaterial.SetTexture(texture, solidBlockTextures[actualTextureIndex]);
			gradintRenderer.material.SetTexture(texture, gradientTextures[actualTextureIndex]);
			levelParticleSystem.gameObject.SetActive(true);
		}
	}

	private void SpawnTemplate()
	{
		// The pool must not be empty. The choice is uniform, and the chosen template leaves the
		// pool while it is active.
		LevelTemplate template = inactiveTemplates[Random.Range(0, inactiveTemplates.Count)];
		inactiveTemplates.Remove(template);
		template.gameObject.SetActive(true);
		template.transform.position = nextPosition;
		// Chaining step: the next template starts where this one exits.
		nextPosition = template.exitPosition.position;
		activeTemplates.Add(template);
		spawnedTemplates++;
		// Range(0, 100) gives 0..99 and the test uses <, so a chance of 10 passes on 10 of 100
		// values.
		if (Random.Range(0, 100) < powerupSpawningChance && powerups.Count > 0 && template.powerupPositions.Count > 0)
		{
			// Powerups are taken from the front of the list; returned ones are appended at the
			// back.
			template.PlacePowerup(powerups[0]);
			powerups.RemoveAt(0);
		}

		// Thresholds compare the total spawn count, and the else-if chain moves up at most one
		// tier per spawn. For example, with spawnMediumAfter 10, the tenth spawn (counting the two
		// starting ones) replaces the pool with medium templates.
		if (generatorState == GeneratorState.Easy && spawnedTemplates >= spawnMediumAfter)
		{
			generatorState = GeneratorState.Medium;
			inactiveTemplates.Clear();
			AddTemplates(mediumLevels);
		}
		else if (generatorState == GeneratorState.Medium && spawnedTemplates >= spawnHardAfter)
		{
			generatorState = GeneratorState.Hard;
			inactiveTemplates.Clear();
			AddTemplates(hardLevels);
		}
		else if (generatorState == GeneratorState.Hard && spawnedTemplates >= spawnImpossibleAfter)
		{
			generatorState = GeneratorState.Impossible;
			inactiveTemplates.Clear();
			AddTemplates(impossibleLevels);
		}

		// A swap starts when the count minus 3 is a positive multiple of swapTextureAfter; with 5,
		// that is at spawns 8, 13, 18 and so on.
		if ((spawnedTemplates - 3) > 0 && (spawnedTemplates - 3) % swapTextureAfter == 0)
		{
			StartCoroutine("SwapLevelTexture");
		}
	}

	private void AddTemplates(Transform parent)
	{
		// New templates are appended to whatever the pool already holds; children without a
		// LevelTemplate are ignored.
		foreach (Transform i in parent)
		{
			if (i.GetComponent<LevelTemplate>() != null)
			{
				inactiveTemplates.Add(i.GetComponent<LevelTemplate>());
			}
		}
		// Fisher-Yates shuffle of the whole pool. The int overload of Random.Range excludes its
		// upper bound, so k runs over 0..n and every order is equally likely.
		int n = inactiveTemplates.Count;
		while (n > 1)
		{
			n--;
			int k = Random.Range(0, n + 1);
			LevelTemplate temp = inactiveTemplates[k];
			inactiveTemplates[k] = inactiveTemplates[n];
			inactiveTemplates[n] = temp;
		}
	}

	private void ClearTemplates()
	{
		if (actualTemplate)
		{
			actualTemplate.ResetTemplate();
		}
		// Powerups are reclaimed before each reset, since ResetTemplate hides the powerup and
		// forgets it.
		foreach (LevelTemplate i in activeTemplates)
		{
			if (i.GetActivePowerup() != null && !powerups.Contains(i.GetActivePowerup()))
			{
				powerups.Add(i.GetActivePowerup());
			}
			i.ResetTemplate();
		}
		inactiveTemplates.Clear();
		activeTemplates.Clear();
		// The counters restart, so the tier thresholds and the texture-swap timing count from zero
		// again.
		actualTemplateIndex = 0;
		spawnedTemplates = 0;
	}

	private void ResetTextures()
	{
		// Every material shows texture set 0 in the base slot with blend 0, so whatever the
		// overlay slot holds is hidden.
		blockRenderer.sharedMaterial.SetTexture("_BaseTexture", blockTextures[0]);
		blockRenderer.sharedMaterial.SetFloat("_Blend", 0f);
		solidBlockRenderer.sharedMaterial.SetTexture("_BaseTexture", solidBlockTextures[0]);
		solidBlockRenderer.sharedMaterial.SetFloat("_Blend", 0f);
		gradintRenderer.material.SetTexture("_BaseTexture", gradientTextures[0]);
		gradintRenderer.material.SetFloat("_Blend", 0f);
		blockstompRenderer.sharedMaterial.SetTexture("_BaseTexture", blockstompTextures[0]);
		blockstompRenderer.sharedMaterial.SetFloat("_Blend", 0f);

		actualTextureIndex = 0;
		textureBlending = 0f;

		// Particles already alive are recoloured along with the start colour, so existing and new
		// particles match at once.
		ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[levelParticleSystem.particleCount];
		levelParticleSystem.GetParticles(particleArray);
		for (int i = 0; i < particleArray.Length; i++)
		{
			particleArray[i].startColor = particleColours[0];
		}
		levelParticleSystem.startColor = particleColours[0];
		levelParticleSystem.GetComponent<Renderer>().material.SetColor("_EmisColor", particleColours[0]);
		levelParticleSystem.SetParticles(particleArray, particleArray.Length);
	}

	private void SpawnStartingTemplates()
	{
		nextPosition = startingPosition.position;
		SpawnTemplate();
		SpawnTemplate();
		actualTemplate = activeTemplates[0];
	}

	private IEnumerator ScaleDown(Transform t)
	{
		yield return new WaitForSeconds(platformWaitTime);
		bool colliderDisable = false;
		Vector3 startingScale = t.localScale;
		Vector3 endScale = new Vector3(0f, 0f, 0f);
		float i = 0f;
		// i rises by deltaTime/platformShrinkingTime each frame. With a value of 2 it reaches 1
		// after about two seconds. The collider goes off on the frame after i passes 0.75, about
		// 1.5 seconds in, before the platform is fully gone.
		float rate = 1f / platformShrinkingTime;
		while (i < 1.0)
		{
			i += Time.deltaTime * rate;
			t.localScale = Vector3.Lerp(startingScale, endScale, i);
			yield return 0;
			if (!colliderDisable && i > 0.75f)
			{
				t.GetComponent<Collider>().enabled = false;
				colliderDisable = true;
			}
		}
		// Deactivated platforms get their scale, collider and active state back from LevelTemplate
		// or the tutorial reset.
		t.gameObject.SetActive(false);
	}

	private IEnumerator SwapLevelTexture()
	{
		int newTextureID;
		// Needs at least two block textures, because the loop retries until it draws an index
		// other than the current one.
		do
		{
			newTextureID = Random.Range(0, blockTextures.Count);
		} while (newTextureID == actualTextureIndex);
		float startingValue = textureBlending;
		// The blend goes back and forth between the two slots. From 0, the new set goes into the
		// hidden overlay slot and the blend runs 0 to 1. From 1, it goes into the hidden base slot
		// and the blend runs back to 0. Mathf.Lerp clamps its factor, so the last frame lands
		// exactly on 0 or 1.
		float endValue = (textureBlending == 0) ? 1 : 0;
		string textureSlotName = (textureBlending == 0) ? "_OverlayTexture" : "_BaseTexture";
		// Every texture list and particleColours are indexed by the same id, so each needs at
		// least as many entries as blockTextures.
		blockRenderer.sharedMaterial.SetTexture(textureSlotName, blockTextures[newTextureID]);
		solidBlockRenderer.sharedMaterial.SetTexture(textureSlotName, solidBlockTextures[newTextureID]);
		gradintRenderer.material.SetTexture(textureSlotName, gradientTextures[newTextureID]);
		blockstompRenderer.sharedMaterial.SetTexture(textureSlotName, blockstompTextures[newTextureID]);

		Color32 particleStartColor = particleColours[actualTextureIndex];
		Color32 particleEndColor = particleColours[newTextureID];

		float i = 0f;
		float rate = 1f / swapTime;
		while (i < 1.0)
		{
			i += Time.deltaTime * rate;
			textureBlending = Mathf.Lerp(startingValue, endValue, i);
			blockRenderer.sharedMaterial.SetFloat("_Blend", textureBlending);
			solidBlockRenderer.sharedMaterial.SetFloat("_Blend", textureBlending);
			gradintRenderer.material.SetFloat("_Blend", textureBlending);
			blockstompRenderer.sharedMaterial.SetFloat("_Blend", textureBlending);

			ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[levelParticleSystem.particleCount];
			levelParticleSystem.GetParticles(particleArray);
			Color32 newColor = Color32.Lerp(particleStartColor, particleEndColor, i);
			for (int j = 0; j < particleArray.Length; j++)
			{
				particleArray[j].startColor = newColor;
			}
			levelParticleSystem.startColor = newColor;

			levelParticleSystem.GetComponent<Renderer>().material.SetColor("_EmisColor", newColor);
			levelParticleSystem.SetParticles(particleArray, particleArray.Length);
			yield return 0;
		}
		// The index changes only after the blend ends; ClearVoidTemplate reads it to choose the
		// set to restore.
		actualTextureIndex = newTextureID;
	}

	/// <summary>
	/// Grows crystal from its current scale to the 0.25 full size over time seconds.
	/// </summary>
	private IEnumerator ScaleCrystal(Transform crystal, Projector shadow, float time)
	{
		Vector3 startingScale = crystal.localScale;
		Vector3 endScale = new Vector3(0.25f, 0.25f, 0.25f);
		float i = 0f;
		float rate = 1f / time;
		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;
			crystal.localScale = Vector3.Lerp(startingScale, endScale, i);
			yield return 0;
		}
	}

	/// <summary>
	/// Fades the title strip's alpha from 255 to 0 over time seconds.
	/// </summary>
	private IEnumerator FadeStripes(float time)
	{
		Color32 startingColor = new Color32(255, 255, 255, 255);
		Color32 endColor = new Color32(255, 255, 255, 0);
		float i = 0f;
		float rate = 1f / time;
		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;
			titleStrip.color = Color32.Lerp(startingColor, endColor, i);
			yield return 0;
		}
	}

	/// <summary>
	/// Moves item in local space to endPosition over time seconds, stepping by deltaTime like the
	/// other coroutines.
	/// </summary>
	private IEnumerator MoveItemTo(Transform item, Vector3 endPosition, float time)
	{
		Vector3 startingPosition = item.localPosition;
		float i = 0f;
		float rate = 1f / time;
		while (i < 1.0)
		{
			i += Time.deltaTime * rate;
			item.localPosition = Vector3.Lerp(startingPosition, endPosition, i);
			yield return 0;
		}
	}
}
