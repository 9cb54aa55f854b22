// Stand-in for the game engine's UI widgets (namespace UnityEngine.UI): Button, Slider and Text, only as far as
// DataInfoPanel and its example use them.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    /// <summary>A bar whose value is kept within minValue..maxValue.</summary>
    public class Slider : Component
    {
        private float _min, _max = 1f, _value;

        public float minValue { get => _min; set { _min = value; this.value = _value; } }
        public float maxValue { get => _max; set { _max = value; this.value = _value; } }
        public float value { get => _value; set => _value = System.Math.Clamp(value, _min, _max); }
    }

    public class Text : Component
    {
        public string text = "";
    }
}
