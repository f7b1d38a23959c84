/*
 * Makes a UI graphic pulse in scale and colour on a sine wave while enabled, optionally for a
 * limited time, and can end with a pop that deactivates it. OnEnable works out the wave's centre
 * and amplitude, Update drives it, Pop hands over to the PopItem coroutine, and OnDisable restores
 * the start scale and colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PulsateUI : MonoBehaviour
{
    /// <summary>
    /// Angular speed in radians per second, so one pulse lasts 2π / rate seconds.
    /// </summary>
    public float rate;
    public float popRate;
    public Vector2 startingScale;
    public Vector2 endScale;
    public Vector2 popScale;
    public Color startingColor;
    public Color endColor;
    public Color poppedColor;
    public bool disableAfter;
    public float time;

    RectTransform rectTransform;
    MaskableGraphic graphics;
    Vector2 middlePoint;
    Vector2 amplitude;
    Vector2 newScale;
    Color middleColor;
    Color colorAmplitude;
    Color newColor;
    float startingTime;

    bool canPulsate;

    void OnEnable()
    {
        newScale = new Vector2();
        newColor = new Color();
        graphics = GetComponent<MaskableGraphic>();
        rectTransform = GetComponent<RectTransform>();
        // Sine −1 reaches startingScale and sine +1 reaches endScale. Example: start (1, 1) and
        // end (1.2, 1.2) give centre (1.1, 1.1) and amplitude (0.1, 0.1). Colour is set up the
        // same way, and the wave starts at its centre.
        middlePoint = (startingScale + endScale) / 2f;
        amplitude = endScale - middlePoint;
        middleColor = (startingColor + endColor) / 2f;
        colorAmplitude = endColor - middleColor;
        startingTime = Time.time;
        canPulsate = true;
    }
    void OnDisable()
    {
        canPulsate = false;
        rectTransform.localScale = startingScale;
        graphics.color = startingColor;
    }

    void Update()
    {
        if (canPulsate)
        {
            //scale
            newScale = middlePoint + (Mathf.Sin((Time.time - startingTime) * rate)) * amplitude;
            //color
            newColor = middleColor + Mathf.Sin((Time.time - startingTime) * rate) * colorAmplitude;

            //set
            rectTransform.localScale = newScale;
            graphics.color = newColor;

            //disable the gameObject after this amount of time
            if (disableAfter && Time.time - startingTime > time)
            {
                gameObject.SetActive(false);
            }
        }

    }

    public void Pop()
    {
        canPulsate = false;
        StartCoroutine("PopItem");
    }

    IEnumerator PopItem()
    {
        float i = 0f;
        float rate = 1 / popRate;
        // Grows from the last pulsed scale, which is zero if Pop runs before any Update. The
        // colour starts from startingColor, and popRate is the pop's length in seconds.
        Vector2 startingScale = newScale;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            rectTransform.localScale = Vector2.Lerp(startingScale, popScale, i);
            graphics.color = Color.Lerp(startingColor, poppedColor, i);
            yield return 0;
        }
        gameObject.SetActive(false);
    }
}
