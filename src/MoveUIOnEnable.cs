/*
 * Each time the object is enabled, places its UI element at startingPos, waits waitTime, slides it
 * to endPos over movementTime seconds, and can deactivate it afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveUIOnEnable : MonoBehaviour
{
    public float waitTime;
    public float movementTime;
    public Vector2 startingPos;
    public Vector2 endPos;
    public bool disableAtEnd;

    RectTransform rectTransform;
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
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
        rectTransform.anchoredPosition = startingPos;
        yield return new WaitForSeconds(waitTime);
        // MoveToPosition runs alongside this coroutine, which waits the same movementTime on its
        // own timer before disabling. With waitTime 1 and movementTime 0.5, the object is switched
        // off at about 1.5 s.
        StartCoroutine("MoveToPosition");
        yield return new WaitForSeconds(movementTime);
        if (disableAtEnd)
        {
            gameObject.SetActive(false);
        }
    }
    IEnumerator MoveToPosition()
    {
        float t = 0f;
        float rate = 1 / movementTime;
        while (t < 1)
        {
            t += Time.deltaTime * rate;
            rectTransform.anchoredPosition = Vector2.Lerp(startingPos, endPos, t);
            yield return 0;
        }
    }
}
