/*
 * Turns a press-and-release on the same object into a tap and passes that object and the surface
 * normal to workshop.touchObject. Mobile uses single-touch phases, and other platforms use the
 * left mouse button. Presses over UI elements are ignored, and moving more than 7.5 pixels after
 * the press cancels the tap. raycast chooses the hit according to the workshop menu's active item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace dralaVio
{
    public class MatrixInput : MonoBehaviour
    {
        public Workshop workshop;
        private Transform _touchObject;
        private Vector3 _pressPosition;
        private Vector3 _direction;
        private Camera _camera;
        /// <summary>
        /// In "Remove" mode the nearest hit of any collider wins; otherwise only hits tagged
        /// "VehicleParticle" count. For example, an untagged hit at 3 and a tagged hit at 5 yield 3
        /// in Remove mode and 5 otherwise.
        /// </summary>
        private bool raycast(Vector3 position, out RaycastHit hit)
        {
            Ray ray = Camera.main.ScreenPointToRay(position);
            // RaycastAll does not order its results by distance, hence the manual minimum search
            // below.
            RaycastHit[] hits = Physics.RaycastAll(ray);
            string menuActiveItem = workshop.menu.activeItem;
            Console.trace("hits.Length = " + hits.Length);
            if (hits.Length > 0)
            {
                float distance = float.MaxValue;
                int index = -1;
                if (menuActiveItem == "Remove")
                {
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].distance < distance)
                        {
                            distance = hits[i].distance;
                            index = i;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].transform.CompareTag("VehicleParticle"))
                        {
                            if (hits[i].distance < distance)
                            {
                                distance = hits[i].distance;
                                index = i;
                            }
                        }
                    }
                }
                if (index != -1)
                {
                    hit = hits[index];
                    return true;
                }
            }
            // An out parameter must be assigned on every path, so a default hit goes with the
            // false result.
            hit = new RaycastHit();
            return false;
        }
        /// <summary>
        /// Shows the normal of the last tap as a ray ending in a small sphere.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (_touchObject != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawRay(_touchObject.position, _direction);
                Gizmos.DrawWireSphere(_touchObject.position + _direction, 0.25f);
            }
        }
        public void Update()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Only exactly one touch is handled, so two-finger gestures never produce taps
                // here.
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Began)
                    {
                        // Cleared on every press, so a press over UI or over nothing leaves no
                        // target for the release.
                        _touchObject = null;
                        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            RaycastHit hit;
                            if (raycast(touch.position, out hit))
                            {
                                _touchObject = hit.transform;
                                // Stored in screen pixels with z at 0, so the drag check below
                                // compares screen distances.
                                _pressPosition = new Vector3(touch.position.x, touch.position.y, 0.0f);
                            }
                        }
                    }
                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            RaycastHit hit;
                            if (raycast(touch.position, out hit))
                            {
                                // The release must hit the same transform as the press, otherwise
                                // nothing happens.
                                if (_touchObject == hit.transform)
                                {
                                    Console.trace(_touchObject.name);
                                    _direction = hit.normal;
                                    workshop.touchObject(_touchObject, hit.normal);
                                }
                            }
                        }
                    }
                    if (touch.phase == TouchPhase.Moved)
                    {
                        Vector3 pointerPosition = new Vector3(touch.position.x, touch.position.y, 0.0f);
                        Console.trace("Vector3.Distance(_pressPosition, pointerPosition) = " + Vector3.Distance(_pressPosition, pointerPosition));
                        // For example, a press at (100,100) moved to (105,105) is about 7.07
                        // pixels away and keeps the tap, while (106,106) is about 8.49 and cancels
                        // it.
                        if (Vector3.Distance(_pressPosition, pointerPosition) > 7.5f)
                            _touchObject = null;
                    }
                }
            }
            else
            {
                // GetMouseButton(0) is also true on the press frame, but the distance is 0 then,
                // so the check below cannot cancel a fresh press.
                if (Input.GetMouseButtonDown(0))
                {
                    _touchObject = null;
                    // With no argument this checks the mouse pointer, not a touch finger.
                    if (!EventSystem.current.IsPointerOverGameObject())
                    {
                        RaycastHit hit;
                        if (raycast(Input.mousePosition, out hit))
                        {
                            _touchObject = hit.transform;
                            _pressPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f);

                        }
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (!EventSystem.current.IsPointerOverGameObject())
                    {
                        RaycastHit hit;
                        if (raycast(Input.mousePosition, out hit))
                        {
                            if (_touchObject == hit.transform)
                            {
                                Console.trace(_touchObject.name);
                                _direction = hit.normal;
                                workshop.touchObject(_touchObject, hit.normal);
                            }
                        }
                    }
                }
                if (Input.GetMouseButton(0))
                {
                    Vector3 pointerPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f);
                    Console.trace("Vector3.Distance(_pressPosition, pointerPosition) = " + Vector3.Distance(_pressPosition, pointerPosition));
                    if (Vector3.Distance(_pressPosition, pointerPosition) > 7.5f)
                        _touchObject = null;
                }
            }
        }
    }
}
