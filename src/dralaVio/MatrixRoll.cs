using UnityEngine;
using UnityEngine.EventSystems;

namespace dralaVio
{
    public class MatrixRoll : MonoBehaviour
    {
        private Camera _camera;
        private const float pinchTurnRatio = Mathf.PI / 2;
        private const float minTurnAngle = 0.0f;
        private const float pinchRatio = 1.0f;
        private const float minPinchDistance = 0.0f;
        private const float panRatio = 1.0f;
        private const float minPanDistance = 0.0f;

        private float turnAngleDelta;
        // Current turn angle
        private float turnAngle;
        // Amount that the pieces have been pinched together or pulled apart
        private float pinchDistanceDelta;
        // Current distance between the two pinch/twist points
        private float pinchDistance;

        public void Awake()
        {
            _camera = Camera.main;
        }
        private void Calculate()
        {
            // Reset values
            pinchDistance = pinchDistanceDelta = 0.0f;
            turnAngle = turnAngleDelta = 0.0f;

            // If there are two touches on the device...
            if (Input.touchCount == 2)
            {
                // Store both touches.
                Touch touchZero = Input.touches[0];
                Touch touchOne = Input.touches[1];

                // If at least one of them moved...
                if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
                {
                    // Find the position in the previous frame of each touch.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    // Find the current distance between the touches
                    pinchDistance = Vector2.Distance(touchZero.position, touchOne.position);
                    // Find the last frame's distance between the touches
                    float prevTouchDeltaMag = Vector2.Distance(touchZeroPrevPos, touchOnePrevPos);
                    // Find the difference in the distances between each frame.
                    pinchDistanceDelta = pinchDistance - prevTouchDeltaMag;

                    // If the distance is smaller than the minimum recognised distance, ignore the change.
                    if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
                    {
                        // otherwise, multiply the pinchDistance by the ratio at which we want it to respond.
                        pinchDistanceDelta *= pinchRatio;
                    }
                    else
                    {
                        // otherwise, reset the pinchDistance to zero to avoid jitter.
                        pinchDistance = pinchDistanceDelta = 0;
                    }

                    // Find the angle between the positions of the current touches...
                    turnAngle = Angle(touchZero.position, touchOne.position);
                    // ... and the angle between the positions in the previous frame.
                    float prevTurn = Angle(touchZeroPrevPos, touchOnePrevPos);
                    // Find the difference in angle between each frame
                    turnAngleDelta = Mathf.DeltaAngle(prevTurn, turnAngle);

                    // If the difference is less than the minimum recognised...
                    if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
                    {
                        // ... multiply it by the turn ratio.
                        turnAngleDelta *= pinchTurnRatio;
                    }
                    else
                    {
                        // ... otherwise, reset the angle values to zero.
                        turnAngle = turnAngleDelta = 0;
                    }
                }

            }
        }

        // Calculate the turn angle
        float Angle(Vector2 pos1, Vector2 pos2)
        {
            // Subtract the two positions from each other.
            Vector2 from = pos2 - pos1;

            // Create a new Vector2 for the angle calculation
            Vector2 to = new Vector2(1, 0);

            // Find the angle from pos1 to pos2.
            float result = Vector2.Angle(from, to);
            // Find the cross product of the new result and the origin point.
            Vector3 cross = Vector3.Cross(from, to);

            // This checks the Z-value of the cross product,
            // to determine which side of the first touch the second one is on.
            // If it is on the bottom side, the angle is inverted.
            if (cross.z > 0)
            {
                result = 360f - result;
            }

            return result;
        }
        #region FileScope
        public void LateUpdate()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount == 2)
                {
                    // Calculate the delta.
                    Quaternion rotation = _camera.transform.rotation;
                    Calculate();
                    // Rotate the object by rotateRatio multiplied by the twist angle.
                    if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
                    {
                        Vector3 rotateAroundObject = Vector3.zero;
                        rotateAroundObject.z = -turnAngleDelta;
                        rotation *= Quaternion.Euler(rotateAroundObject);
                    }
                    _camera.transform.rotation = rotation;
                }
            }
        }
        #endregion
    }
}
