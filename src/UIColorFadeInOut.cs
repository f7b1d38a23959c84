/*
 * While enabled, cycles a target graphic between startingColor and endColor, fading for fadeTime
 * and holding for holdTime at each end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIColorFadeInOut : MonoBehaviour
{
    public MaskableGraphic targetGraphics;
    public float fadeTime;
    public float holdTime;
    public Color startingColor;
    public Color endColor;

    void OnEnable()
    {
        StartCoroutine("FadeEffect");
    }
    void OnDisable()
    {
        StopCoroutine("FadeEffect");
    }
    IEnumerator FadeEffect()
    {
        StartCoroutine(RecolorItem(startingColor, endColor, fadeTime));
        yield return new WaitForSeconds(fadeTime + holdTime);
        StartCoroutine(RecolorItem(endColor, startingColor, fadeTime));
        yield return new WaitForSeconds(fadeTime + holdTime);
        // Restarts itself by name so that the StopCoroutine("FadeEffect") call in OnDisable can
        // stop it. One cycle lasts 2 × (fadeTime + holdTime), which is 3 s for fade 0.5 and hold
        // 1.
        StartCoroutine("FadeEffect");
    }
    IEnumerator RecolorItem(Color startColor, Color endColor ,float time)
    {
        float i = 0f;
        float rate = 1 / time;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            targetGraphics.color = Color.Lerp(startColor, endColor, i);
            yield return 0;
        }
    }
}
