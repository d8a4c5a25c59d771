/*
 * Makes this UI element ignore canvas raycasts by rejecting every screen point, so clicks pass
 * through to whatever lies beneath it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace branoren
{
  public class CanvasIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
  {
    #region ICanvasRaycastFilter implementation

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
      return false;
    }

    #endregion
  }
}
