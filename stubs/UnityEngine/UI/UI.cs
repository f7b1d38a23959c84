// Stand-in for Unity's UI package (UnityEngine.UI), which draws nothing: graphics with a colour,
// images with a sprite, texts with a string and font size, sliders, scroll rects and masks. Their
// objects are made with a RectTransform, as in Unity.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue;
        public float maxValue = 1f;
        public RectTransform fillRect;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class ScrollRect : Behaviour { }

    public class Mask : Behaviour { }
}
