/*
 * Scrolls this object sideways at a speed shared by all instances. Once it has moved a full
 * 128-unit checker tile left of where it started, it jumps back one tile, so a repeating pattern
 * seems to scroll without end.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
  public class CheckerScroller : MonoBehaviour
  {
    private const float checkerStep = 128;
    private static Vector3 _delta = Vector3.zero;

    private float _scrollPosition;

    public static float speed {
      get { return _delta.x; }
      set { _delta.x = value; }
    }

    public void Start()
    {
      _scrollPosition = transform.localPosition.x;
    }

    public void Update()
    {
      var position = transform.localPosition;
      position += _delta * Time.deltaTime;
      if (position.x < _scrollPosition - checkerStep) position.x += checkerStep;

      transform.localPosition = position;
    }
  }
}
