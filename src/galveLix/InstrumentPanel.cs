/*
 * Drives the in-game instrument panel: distance, speed and cup readouts with localized units, a
 * speedometer needle, and a sliding layout. The setters rewrite text only when the shown value
 * changes. The speed setter also eases the needle toward a jittered angle, so it has to be set
 * every frame to animate. Cups count up toward each new value in quarter steps. OnEnable finds the
 * child controls and zeroes the readouts, and Update slides the panel toward the offsets chosen by
 * maximize or minimize.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace galveLix
{
  public class InstrumentPanel : MenuPanel
  {
    private Transform distanceTransform;
    private Transform speedTransform;
    private Transform cupsTransform;
    private Transform pauseTransform;
    private Transform speedArrowTransform;

    private Text distanceText;
    private Text speedText;
    private Text cupsText;

    private int _cupsThreshold;
    
    private RectTransform rectTransform;

    private string _kmLocale;
    private string _kmhLocale;

    #region PROPERTIES

    public GameObject pauseButton {
      get { return pauseTransform.gameObject; }
    }

    /// <summary>
    /// -1 acts as a marker so the first assignment always redraws; updateLocale uses the same
    /// trick.
    /// </summary>
    private float _distance = -1;

    public float distance
    {
      get { return _distance; }
      set
      {
        if (!Mathf.Approximately(_distance, value))
        {
          _distance = value;
          distanceText.text = NumberFormatter.format(_distance) + " " + _kmLocale;
        }
      }
    }

    private float _speed = -1;

    public float speed
    {
      get { return _speed; }
      set
      {
        // Rounds to one decimal, so 42.37 becomes 42.4 and tiny changes do not rewrite the text.
        float fixedValue = Mathf.Round(value * 10) / 10;

        if (_speed != fixedValue)
        {
          _speed = fixedValue;
          speedText.text = NumberFormatter.format(_speed) + " " + _kmhLocale;
        }

        // Speed 0 maps to -95 degrees and 100 to +95; for example, 50 gives 0 before up to ±20
        // degrees of jitter. Mathf.Lerp clamps percent, so speeds above 100 stay at +95.
        float percent = _speed / 100;
        float r = (Mathf.Lerp(_leftArrowAngle, _rightArrowAngle, percent)) + Random.Range(-20.0f, 20.0f);
        Quaternion q = Quaternion.AngleAxis(r, Vector3.back);

        // Each set moves 10 * deltaTime of the way toward the jittered target, which smooths the
        // noise into a trembling needle.
        speedArrowTransform.localRotation = Quaternion.Lerp(speedArrowTransform.localRotation, q, 10 * Time.deltaTime);
      }
    }

    /// <summary>
    /// Jumps the shown count straight to value, skipping the count-up; the text catches up on the
    /// next cups set.
    /// </summary>
    public int cupsThreshold
    {
      set
      {
        _cupsThreshold = value;
        _cups = value;
      }
    }

    private int _cups = -1;
    private int _prevCups = -1;

    public int cups
    {
      set
      {
        // Each set closes a quarter of the gap, rounded up: from 0 toward 10, the count goes 3, 5,
        // 7, 8, 9, 10. Clamping to the new threshold makes any decrease jump at once.
        _cupsThreshold = value;

        var delta = (_cupsThreshold - _cups) * 0.25f;
        _cups = Mathf.Clamp(_cups + Mathf.CeilToInt(delta), 0, _cupsThreshold);

        if (_prevCups != _cups)
        {
          _prevCups = _cups;
          cupsText.text = NumberFormatter.format(_cups);
        }
      }
    }

    #endregion

    #region PUBLIC METHODS

    public void maximize()
    {
      destOffsetMin = new Vector2(0.0f, 0.0f);
      destOffsetMax = new Vector2(0.0f, 0.0f);
    }

    public void minimize()
    {
      // Aspect ratio. Below 1.5 (4:3 is 1.33) the targets stay unchanged; wider screens such as
      // 16:9 (1.78) slide the panel up 88 units.
      float resolution = (float)Screen.width / (float)Screen.height;

      if (resolution < 1.5f)
      {
      }
      else
      {
        destOffsetMin = new Vector2(0.0f, 88.0f);
        destOffsetMax = new Vector2(0.0f, 88.0f);
      }
    }

    /// <summary>
    /// Reloads the unit strings, then reassigns the old values with the caches at -1, so both
    /// setters rewrite their text with the new units.
    /// </summary>
    public override void updateLocale()
    {
      _kmLocale = LocaleManager.getString("interface_km");
      _kmhLocale = LocaleManager.getString("interface_kmh");

      float oldSpeedValue = _speed;
      float oldDistanceValue = _distance;

      _speed = -1;
      _distance = -1;

      speed = oldSpeedValue;
      distance = oldDistanceValue;
    }

    /// <summary>
    /// An empty override, so base Awake never runs; all lookups happen in OnEnable.
    /// </summary>
    public override void Awake()
    {
    }

    private float _leftArrowAngle = -95.0f;
    private float _rightArrowAngle = +95.0f;

    public override void OnEnable()
    {
      distanceTransform = transform.FindChild("Distance");
      speedTransform = transform.FindChild("Speed");
      cupsTransform = transform.FindChild("Cups");
      pauseTransform = transform.FindChild("PauseButton");

      speedArrowTransform = speedTransform.FindChild("Icon").FindChild("Arrow");
      speedArrowTransform.localRotation = Quaternion.AngleAxis(_leftArrowAngle, Vector3.back);

      distanceText = distanceTransform.FindChild("Text").GetComponent<Text>();
      speedText = speedTransform.FindChild("Text").GetComponent<Text>();
      cupsText = cupsTransform.FindChild("Text").GetComponent<Text>();

      rectTransform = transform.GetComponent<RectTransform>();

      // Must come after the lookups above, because these setters write to the Text components
      // found there.
      distance = 0;
      speed = 0;
      cups = 0;
    }

    private Vector2 destOffsetMin = new Vector2(0.0f, 0.0f);
    private Vector2 destOffsetMax = new Vector2(0.0f, 0.0f);

    public override void Update()
    {
      // Covers 8 * deltaTime of the remaining gap each frame, easing smoothly toward the target
      // offsets.
      rectTransform.offsetMin = Vector2.Lerp(rectTransform.offsetMin, destOffsetMin, 8 * Time.deltaTime);
      rectTransform.offsetMax = Vector2.Lerp(rectTransform.offsetMax, destOffsetMax, 8 * Time.deltaTime);
    }

    #endregion
  }
}
