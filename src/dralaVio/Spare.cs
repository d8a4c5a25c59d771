/*
 * Marks a placeable part with its item type. When its trigger overlaps a collider tagged as an
 * avatar, particle or wheel, it calls the workshop's removeItemLast.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace dralaVio
{
    public class Spare : MonoBehaviour
    {
        public enum ItemType
        {
            Avatar,
            Cube,
            Suspension
        }
        public ItemType type = ItemType.Avatar;

        public void Awake()
        {
        }
        public void Start()
        {

        }
        public void OnTriggerEnter(Collider collider)
        {
            Console.trace("ItemArea::OnTriggerEnter(): " + collider.name);
            {
                // Colliders with any other tag are only traced.
                if (collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleParticle") || collider.CompareTag("VehicleWheel"))
                {
                    Console.warning ("Overlapping: " + collider.name);
                    // Skipped until Workshop reports that it is initialized, so Workshop.instance
                    // is not used before then.
                    if (Workshop.isInitialized)
                    {
                        Workshop.instance.removeItemLast ();
                    }
                }

            }
        }
    }
}
