using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shifts x by camera aspect, e.g. maxValue 500, multiplier 100, aspect 0.5625 gives x 443.75.
/// </summary>
public class PositionUIElement : MonoBehaviour
{
    public float maxValue; //total vertical offset of gameobjects placement
    public float multiplier; //based on ratio of width to height of camera
    

    void Start()
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(maxValue - multiplier * Camera.main.aspect, GetComponent<RectTransform>().anchoredPosition.y);
    }
}
