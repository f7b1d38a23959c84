/*
 * Each time the object is enabled, drains a Slider from maxValue to minValue over duration seconds
 * while its fill colour fades in from fadeOutColor to normalColor over fadeInTime. It then
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI; 
using System.Collections;

[RequireComponent(typeof(Slider))]
public class SliderUICountdown : MonoBehaviour
{
    public float duration; //duration should be this number - fade in time e.g (10 sec- 1 sec = 9) ss
    public float fadeInTime;
    public Color32 fadeOutColor;
    public Color32 normalColor;


    Slider slider;
    Image image;
    void Awake()
    {
        slider = GetComponent<Slider>();
        image = slider.fillRect.GetComponent<Image>();
    }

    void OnEnable()
    {
        if (slider == null) Awake();
        slider.value = slider.maxValue;
        image.color = fadeOutColor;
        StartCoroutine("Countdown");
        StartCoroutine("FadeIn");
    }

    void OnDisable()
    {
        StopCoroutine("Countdown");
        StopCoroutine("FadeIn");
        // Disabling only this component also deactivates its whole GameObject.
        gameObject.SetActive(false);
    }

    IEnumerator FadeIn()
    {
        float i = 0f;
        float rate = 1 / fadeInTime;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            image.color = Color.Lerp(fadeOutColor, normalColor, i);
            yield return 0;
        }
    }
    IEnumerator Countdown()
    {
        float i = 0f;
        // Runs alongside FadeIn. With duration 9 and fadeInTime 1, the colour settles after 1 s
        // and the slider empties at 9 s.
        float rate = 1 / duration;
        while(i < 1)
        {
            i += Time.deltaTime * rate;
            slider.value = Mathf.Lerp(slider.maxValue, slider.minValue, i);
            yield return 0;
        }
        gameObject.SetActive(false);
    }
}
