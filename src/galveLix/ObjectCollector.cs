/*
 * Moves along the z axis with the player each frame and recycles whatever leaves its trigger.
 * Objects tagged "Poolable" go straight back to the pool. Objects tagged "RoadElement" are
 * destroyed, pooled, and then the road manager is asked for a new item. Start must run before
 * Update, because Update reads the cached player.
 */
using UnityEngine;

namespace galveLix
{
    public class ObjectCollector : MonoBehaviour
    {
        PlayerController _player;
        
        public void Start()
        {
            _player = GalveLix.instance.player;
        }
        
        public void OnTriggerExit(Collider collider)
        {
            if (collider.CompareTag("Poolable"))
            {
                branoren.ObjectPool.poolInstance(collider.gameObject);
            }
            else if (collider.CompareTag("RoadElement"))
            {
                RoadElement element = collider.GetComponent<RoadElement>();
                
                // The element's own destroy runs before its GameObject goes back to the pool and
                // before the road manager adds the next item.
                element.destroy();
                
                branoren.ObjectPool.poolInstance(collider.gameObject);
                GalveLix.instance.roadManager.addItem(true);
            }
        }
        
        public void Update()
        {
            Vector3 playerPosition = _player.transform.localPosition;
            Vector3 localPosition = transform.localPosition;
            // Only z is copied, so x and y keep their own values while the collector stays level
            // with the player along the road.
            localPosition.z = playerPosition.z;
            transform.localPosition = localPosition;
        }
    }
}
