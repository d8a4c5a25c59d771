/*
 * Pulses the alpha of the child "Active" image. After waiting delay seconds, Update fades it in
 * and out along a sine curve. While looping is on, it then restarts at once, because a repeat
 * skips the wait. stop clears looping, and nothing here sets it again.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
  public class ElementAccentuator : MonoBehaviour
  {
    public float delay;
    public float interval;

    private float _x = 0.0f;
    private float _delay = 0.0f;
    private float _interval = 0.0f;
    private bool _isLooped = true;

    private Transform _activeStateTransform;
    private Image _activeStateImage;

    /// <summary>
    /// Restarts the pulse. With isRepeat, the elapsed wait is set equal to delay, so the pulse
    /// begins on the next Update without waiting.
    /// </summary>
    public void accent(bool isRepeat = false)
    {
      _x = 0;
      _delay = 0;
      _interval = 0;

      if (isRepeat) _delay = delay;
    }

    public void stop()
    {
      _isLooped = false;
    }

    public void OnEnable()
    {
      _activeStateImage.color = new Color(1, 1, 1, 0);
    }

    public void Awake()
    {
      _activeStateTransform = transform.FindChild("Active");
      _activeStateImage = _activeStateTransform.GetComponent<Image>();
    }

    public void Start()
    {
      // A delay of -1 becomes float.MaxValue, so the wait never ends by itself and the element
      // pulses only after accent(true).
      if (delay == -1) delay = float.MaxValue;
      accent();
    }


    public void Update()
    {
      if (_delay < delay)
      {
        _delay += Time.deltaTime;
      }
      else if (_activeStateImage != null)
      {
        if (_x < 10)
        {
          _x = Mathf.Clamp(_x + 4.0f * Time.deltaTime, 0, 10);
          // Equals (1 - cos πx) / 2: alpha is 0 at even _x and 1 at odd _x. _x runs from 0 to 10
          // at 4 per second, so there are five pulses over 2.5 seconds, ending transparent.
          float value = 0.5f * Mathf.Sin(1.5f * Mathf.PI + Mathf.PI * _x) + 0.5f;
          _activeStateImage.color = new Color(1, 1, 1, value);
        }
        else
        {
          if (_isLooped) accent(true);
        }
      }
    }
  }
}
