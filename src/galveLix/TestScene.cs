/*
 * Debug script that on start logs a tab-separated table of every VehicleBase, raycasts the mouse
 * onto a ground plane, and pushes one assigned vehicle; OnDrawGizmos then draws the camera that
 * Start looked up.
 */
using System;
using branoren;
using UnityEngine;

namespace galveLix
{
    public class TestScene : MonoBehaviour
    {
        /// <summary>
        /// Horizontal plane through the world origin, used only for the mouse raycast.
        /// </summary>
        private Plane groundPlane;

        public Transform markerObject;
        public Transform _brokenTransform;
        public Transform _cameraTransform;

        private void vehicleStats()
        {
            // FindObjectsOfType returns only active objects, so disabled vehicles are left out.
            VehicleBase[] vehicleArray = FindObjectsOfType<VehicleBase>();
            Console.trace("Vehicles: " + vehicleArray.Length);

            string table = "\n";
            foreach (VehicleBase vehicle in vehicleArray)
            {
                Boost boost = vehicle.GetComponent<Boost>();
                PowerUp powerUp = vehicle.GetComponent<PowerUp>();

                table += vehicle.name + "\t" + vehicle.environment + "\t" + vehicle.clearence + "\t" + vehicle.controllability + "\t" + vehicle.type;

                // Missing components print a dash so every row keeps the same column count.
                if (boost != null)
                {
                    table += "\t" + boost.GetType().Name;
                }
                else
                {
                    table += "\t-";
                }

                if (powerUp != null)
                {
                    table += "\t" + powerUp.GetType().Name;
                }
                else
                {
                    table += "\t-";
                }

                table += "\n";
            }

            Console.trace(table);
        }

        public void Start()
        {
            vehicleStats();

            groundPlane = new Plane(Vector3.up, Vector3.zero);
            // Replaces any inspector value; FindChild yields null without a child named "Main
            // Camera", which turns off the gizmos.
            _cameraTransform = transform.FindChild("Main Camera");

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float rayDistance = 0f;
            // Raycast fails when the ray is parallel to the plane or points away from it.
            if (groundPlane.Raycast(ray, out rayDistance))
            {
                Console.trace("rayDistance: " + rayDistance);
            }
            else
            {
                Console.trace("Raycast false");
            }

            Vector3 force = new Vector3(0, 0, -10);
            // _brokenTransform must be assigned and carry a VehicleRigidController, or this
            // throws.
            VehicleRigidController controller = _brokenTransform.GetComponent<VehicleRigidController>();
            controller.addForce(force);

            Console.trace("_cameraTransform: " + _cameraTransform);
        }

        public void OnDrawGizmos()
        {
            // Skips drawing while no camera transform is set.
            if (_cameraTransform)
            {
                Vector3 forword = _cameraTransform.forward;
                Gizmos.DrawWireSphere(_cameraTransform.position, 1);
                Gizmos.DrawLine(_cameraTransform.position, _cameraTransform.position + (forword * 5));
            }
        }

        public void Update()
        {
        }
    }
}
