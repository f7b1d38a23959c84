/*
 * Each time the object is enabled, snaps its UI graphic to startingColor and fades it to
 * normalColor. It can then hold, fade to endColor, activate another object and deactivate itself.
 * PlayEffect only handles timing, and each colour change runs as its own Recolor coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FadeUIOnEnable : MonoBehaviour
{
    public float fadeInTime;
    public float holdTime;
    public float fadeOutTime;
    public Color startingColor;
    public Color normalColor;
    public Color endColor;
    public bool fadeOut;
    public bool disableAtEnd = false;
    public GameObject activateAfter;
    MaskableGraphic graphics;

    void Awake()
    {
        graphics = GetComponent<MaskableGraphic>();
    }

    void OnEnable()
    {
        StartCoroutine("PlayEffect");
    }
    void OnDisable()
    {
        StopCoroutine("PlayEffect");
    }

    IEnumerator PlayEffect()
    {
        graphics.color = startingColor;
        StartCoroutine(Recolor(normalColor, fadeInTime));
        if (fadeOut)
        {
            // Example: fadeInTime 0.5, holdTime 1 and fadeOutTime 0.5 start the fade-out at 1.5 s
            // and activate activateAfter at about 2 s.
            yield return new WaitForSeconds(fadeInTime + holdTime);
            StartCoroutine(Recolor(endColor, fadeOutTime));
            yield return new WaitForSeconds(fadeOutTime);
            if (activateAfter!= null)
                activateAfter.SetActive(true);
            if (disableAtEnd)
                gameObject.SetActive(false);
        }
        else if (activateAfter != null)
            activateAfter.SetActive(true);
    }

    IEnumerator Recolor(Color c, float t)
    {
        float i = 0f;
        float rate = 1 / t;
        // Starts from the current colour, so the fade-out begins wherever the fade-in left off.
        Color current = graphics.color;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            graphics.color = Color.Lerp(current, c, i );
            yield return 0;
        }
    }
}
