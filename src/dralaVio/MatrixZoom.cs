/*
 * Zooms the main camera by changing field of view: a two-finger pinch on mobile, the scroll wheel
 * elsewhere. The result is clamped to 25–50 degrees every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace dralaVio
{
    public class MatrixZoom : MonoBehaviour
    {
        private Camera _camera;
        public void Awake()
        {
            _camera = Camera.main;
        }
        public void Update()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount == 2)
                {
                    // Store both touches.
                    Touch touchZero = Input.GetTouch(0);
                    Touch touchOne = Input.GetTouch(1);

                    // Find the position in the previous frame of each touch.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    // Find the magnitude of the vector (the distance) between the touches in each frame.
                    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                    // Find the difference in the distances between each frame.
                    float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                    Stats.setValue("deltaMagnitudeDiff", deltaMagnitudeDiff);
                    _camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, _camera.fieldOfView + deltaMagnitudeDiff, 1.25f * 2.0f * Time.deltaTime);

                }
            }
            else
            {
                if (Input.GetAxis("Mouse ScrollWheel") != 0f)
                {
                    float scroll = Input.GetAxis("Mouse ScrollWheel");
                    // Scrolling up narrows the view. At 60 fps the lerp factor is 1.25, which
                    // clamps to 1, so the full scroll*2 step is applied at once.
                    _camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, _camera.fieldOfView - scroll * 2.0f, 1.25f * 60.0f * Time.deltaTime);
                }
            }
            // Applied even without input, so a field of view set out of range elsewhere is pulled
            // back in.
            _camera.fieldOfView = Mathf.Clamp(_camera.fieldOfView, 25.0f, 50.0f);
        }
    }
}
