/*
 * Spins this object by dragging, with inertia that decays each frame, then tints the main camera's
 * background by the camera's height. On mobile a single finger's pixel delta becomes the speed,
 * scaled by 0.15 degrees. Elsewhere the mouse axes are scaled by 1.5 while the left button is
 * held. Drags that start over UI are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace dralaVio
{
    public class MatrixMove : MonoBehaviour
    {
        private Camera _camera;
        public Color topColor = Color.white;
        public Color bottomColor = Color.white;

        /// <summary>
        /// A value of -1 means no finger is being tracked.
        /// </summary>
        private int _fingerId = -1;
        private Vector3 _speed = Vector3.zero;
        private void updateBackgroundColor()
        {
            Vector3 position = _camera.transform.position;
            // Maps camera height -12 to 0 and +12 to 1, and Color.Lerp clamps the rest. Height 0
            // gives the midpoint between the two colours.
            float lerpAlpha = (position.y + 12.0f) / 24.0f;
            _camera.backgroundColor = Color.Lerp(topColor, bottomColor, lerpAlpha);
        }
        void Awake()
        {
            _camera = Camera.main;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Began)
                    {
                        _fingerId = touch.fingerId;
                        _speed = Vector3.zero;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            if (_fingerId == touch.fingerId)
                            {
                                // Speed updates only when the same finger moved in the previous
                                // phase. A new finger id is just adopted, so it moves the object
                                // one frame later.
                                _speed = touch.deltaPosition;
                            }
                            else
                            {
                                _fingerId = touch.fingerId;
                            }
                        }
                        else
                        {
                            // A drag over UI drops the finger but keeps the current speed, which
                            // then decays.
                            _fingerId = -1;
                        }
                        Stats.setValue("Vector3.up", Vector3.up * _speed.x * 0.15f);
                        Stats.setValue("Vector3.right", Vector3.right * _speed.y * 0.15f);
                        Stats.setValue("Input.touchCount", Input.touchCount);
                        Stats.setValue("_fingerId", _fingerId);
                    }
                    else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        _fingerId = -1;
                    }
                }
                // Each frame speed is scaled by (1 - 6·deltaTime): about 0.9 at 60 fps. When
                // deltaTime exceeds 1/6, Lerp clamps and speed stops at once.
                _speed = Vector3.Lerp(_speed, Vector3.zero, 6.0f * Time.deltaTime);
                Stats.setValue("_speed", _speed);
                // Rotate works in local space and in degrees; horizontal drag turns about up and
                // vertical drag about left.
                transform.Rotate(Vector3.up * _speed.x * 0.15f);
                transform.Rotate(Vector3.left * _speed.y * 0.15f);
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    if (!EventSystem.current.IsPointerOverGameObject())
                    {
                        // Mouse Y is negated and paired with Vector3.right below, which the touch
                        // path handles with Vector3.left instead.
                        _speed = new Vector3(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"), 0);
                    }
                }
                _speed = Vector3.Lerp(_speed, Vector3.zero, 6.0f * Time.deltaTime);
                transform.Rotate(Vector3.up * _speed.x * 1.5f);
                transform.Rotate(Vector3.right * _speed.y * 1.5f);
            }
            updateBackgroundColor();
        }
    }
}
