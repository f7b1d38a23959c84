/*
 * Animates a UI element that grows in after a delay and then pulses. On Explode, it grows to a
 * larger size while its images and texts fade out, then restores their colors and turns itself
 * off. OnEnable saves the original colors, and OnDisable needs those saved colors to undo the
 * fade. Pulsing runs only while canPulsate is true, and only the end of the grow-in sets it to
 * true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Pulsate : MonoBehaviour
{
	public Image[] images;
	public Text[] texts;

	public Vector3 normalScale;
	public Vector3 ExplodeSize;

	public float pulsationSpeed;
	public float pulsationSize;

	public float waitBeforeActivate;

	public bool playAudio;

	private RectTransform rectTransform;
	
	private float offset;
	private float startTime;
	private bool canPulsate;

	private Color[] imageColors;
	private Color[] textColors;

	void Update()
	{
		if (canPulsate)
		{
			// The scale swings around normalScale by sin(elapsed × speed) / size. For example,
			// with a size of 20 it moves between −0.05 and +0.05.
			offset = Mathf.Sin((Time.time - startTime) * pulsationSpeed) / pulsationSize;
			
			rectTransform.localScale = new Vector2(normalScale.x + offset, normalScale.y + offset);
		}
	}
	
	void OnEnable()
	{
		canPulsate = false;
		
		rectTransform = GetComponent<RectTransform>();
		// The element starts at zero scale so that Rescale can grow it in.
		rectTransform.localScale = Vector3.zero;

		imageColors = new Color[images.Length];
		textColors = new Color[texts.Length];

		for (int i =0; i < images.Length; i++)
		{
			imageColors[i] = images[i].color;
		}

		for (int i =0; i < texts.Length; i++)
		{
			textColors[i] = texts[i].color;
		}

		// The grow-in takes 0.5 s after the waitBeforeActivate delay. The audio uses the same
		// delay.
		StartCoroutine(Rescale(0.5f, normalScale, waitBeforeActivate));

		if (playAudio)
		{
			StartCoroutine("PlayAudioWithDelay");
		}
	}
	
	void OnDisable()
	{
		rectTransform.localScale = Vector3.zero;
		canPulsate = false;

		// This restores the colors saved in OnEnable, because Recolor leaves every element at zero
		// alpha.
		for (int i = 0; i < images.Length; i++)
		{
			images[i].color = imageColors[i];
		}
		
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i].color = textColors[i];
		}

		gameObject.SetActive (false);
	}

	public void Explode()
	{
		// A call made during the grow-in or during an explosion already running does nothing.
		if (canPulsate)
		{
			StartCoroutine ("ExplosionEffect");
		}
	}

	IEnumerator PlayAudioWithDelay()
	{
		yield return new WaitForSeconds (waitBeforeActivate);
	
		AudioManager.Instance.PlaySkinUnlockedClip();
	}

	IEnumerator Rescale(float time, Vector3 endScale, float delay)
	{
		yield return new WaitForSeconds(delay);

		float i = 0.0f;
		// A rate of 1/time makes i reach 1 after the given number of seconds.
		float rate = 1.0f / time;
		
		Vector3 startinScale = rectTransform.localScale;
		
		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;
			rectTransform.localScale = Vector3.Lerp(startinScale, endScale, i);
			yield return 0;
		}
		
		// The pulse starts counting from here, so the sine starts at zero offset and the scale
		// does not jump.
		canPulsate = true;
		startTime = Time.time;
	}

	IEnumerator Recolor(Image element, float time, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		float i = 0.0f;
		float rate = 1.0f / time;
		
		Color32 startinColor = element.color;
		Color32 endColor = startinColor;
		// Only alpha fades to zero, and the RGB values stay as they were.
		endColor.a = 0;

		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;
			element.color = Color32.Lerp(startinColor, endColor, i);
			yield return 0;
		}
	}

	IEnumerator Recolor(Text element, float time, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		float i = 0.0f;
		float rate = 1.0f / time;
		
		Color32 startinColor = element.color;
		Color32 endColor = startinColor;
		endColor.a = 0;

		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;
			element.color = Color32.Lerp(startinColor, endColor, i);
			yield return 0;
		}
	}

	IEnumerator ExplosionEffect()
	{
		canPulsate = false;

		// The size grows over 0.4 s. The fades start after 0.2 s and last 0.2 s, so they finish
		// together with the growth.
		StartCoroutine(Rescale(0.4f, ExplodeSize, 0.0f));
		
		foreach (Image element in images)
		{
			StartCoroutine(Recolor(element, 0.2f, 0.2f));
		}

		foreach (Text element in texts)
		{
			StartCoroutine(Recolor(element, 0.2f, 0.2f));
		}

		yield return new WaitForSeconds (0.4f);

		// OnDisable is called directly to reset colors and scale and to deactivate the object.
		OnDisable ();
	}
}
