/*
 * Each time the object is enabled, fades a set of UI images and texts to fully opaque after a
 * shared delay, and snaps them back to transparent on disable so the next enable fades in again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour
{
    public Image[] images;
    public Text[] texts;

    public float waitOnActive;
    public float fadingTime;

	void OnEnable ()
    {
        foreach(Image element in images)
        {
            StartCoroutine(Recolor(element, fadingTime, waitOnActive));
        }

        foreach (Text element in texts)
        {
            StartCoroutine(Recolor(element, fadingTime, waitOnActive));
        }
    }

    void OnDisable()
    {
        Color targetColor;
        foreach (Image element in images)
        {
            targetColor = element.color;
            targetColor.a = 0;
            element.color = targetColor;
        }

        foreach (Text element in texts)
        {
            targetColor = element.color;
            targetColor.a = 0;
            element.color = targetColor;
        }
    }

    IEnumerator Recolor(Image element, float time, float delay)
    {
        yield return new WaitForSeconds(delay);

        float i = 0.0f;
        // rate turns fadingTime into a per-second step: with fadingTime 0.5 the lerp factor rises
        // by 2 per second and reaches 1 after about half a second.
        float rate = 1.0f / time;
        // Only alpha changes; the RGB values are kept from the color as it is when the delay ends.
        Color32 startinColor = element.color, endColor = startinColor;
        endColor.a = 255;
        while (i < 1.0)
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
        Color32 startinColor = element.color, endColor = startinColor;
        endColor.a = 255;
        while (i < 1.0)
        {
            i += Time.deltaTime * rate;
            element.color = Color32.Lerp(startinColor, endColor, i);
            yield return 0;
        }
    }
}
