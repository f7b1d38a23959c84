/*
 * Each time the object is enabled, fades its CanvasGroup alpha from startingValue to endValue
 * after delay seconds, and can deactivate the object when done. Disabling stops the fade, so the
 * next enable starts again from startingValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasGroupMoveAlpha : MonoBehaviour
{
    public float startingValue;
    public float endValue;
    public float time;
    public float delay;
    public bool deactivateAfter;

    CanvasGroup group;

    void OnEnable()
    {
        group = GetComponent<CanvasGroup>();
        group.alpha = startingValue;
        StartCoroutine("MoveAlpha");
    }
    void OnDisable()
    {
        StopCoroutine("MoveAlpha");
    }

    IEnumerator MoveAlpha()
    {
        yield return new WaitForSeconds(delay);
        float t = 0f;
        // time is the fade length in seconds, and Mathf.Lerp clamps the overshoot of t past 1 on
        // the last frame.
        float rate = 1/time;
        while(t < 1)
        {
            t += Time.deltaTime * rate;
            group.alpha = Mathf.Lerp(startingValue, endValue, t);
            yield return 0;
        }
        if (deactivateAfter )
            gameObject.SetActive(false);
    }
}
