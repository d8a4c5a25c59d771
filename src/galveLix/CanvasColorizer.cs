/*
 * Tints a UI Image with a slowly cycling hue shared by all instances. The static updateColor
 * advances the hue by 5 degrees per second, wrapping at 360, and interpolates a brightness from a
 * ring of key values. Each enabled component's Update then paints that hue at 0.65 saturation.
 * Instances only read the shared state, so the hue moves only when updateColor runs.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
  public class CanvasColorizer : MonoBehaviour
  {
    private static float[] _brightnesses = new float[]
    {
      0.95f, 0.85f, 0.95f, 0.95f, 1, 0.95f
    };

    private static float _interval = 1;
    private static float _brightness = 0;
    private static float _color = 0;

    private Image _image;

    public static float color
    {
      get { return _color; }
      set
      {
        _color = value;
        // Spreads the key brightnesses evenly around the hue circle: 360 / 6 = 60 degrees apart.
        _interval = 360.0f / _brightnesses.Length;
      }
    }

    public static void updateColor()
    {
      _color += 5.0f * Time.deltaTime;
      if (_color > 360.0f) _color = 0.0f;

      int first = Mathf.FloorToInt(_color / _interval);
      int second = first + 1;

      if (second > _brightnesses.Length - 1) second = 0;

      float firstAngle = first * _interval;
      // Uses first + 1 rather than the wrapped second, so the last segment ends at 360 degrees:
      // hue 330 blends index 5 toward index 0.
      float secondAngle = (first + 1) * _interval;

      float firstValue = _brightnesses[first];
      float secondValue = _brightnesses[second];

      // Linear blend within the segment: at hue 90, first is 1 (0.85 at 60 degrees) and second is
      // 2 (0.95 at 120 degrees), giving 0.85 + 30 * 0.1 / 60 = 0.9.
      _brightness = (_color - firstAngle) * (secondValue - firstValue) / (secondAngle - firstAngle) + firstValue;
    }

    public void OnEnable()
    {
      _image = transform.GetComponent<Image>();
      Update();
    }

    public void Update()
    {
      _image.color = ColorUtils.HSVtoRGB(_color, 0.65f, _brightness);
    }
  }
}
