/*
 * Snapshot of a GameObject's world position, world rotation and local scale, taken at construction
 * together with a time stamp the caller supplies. restore writes those three values back onto the
 * same object's transform.
 */
using UnityEngine;

namespace galveLix
{
    internal class ObjectState
    {
        public GameObject gameObject;
        public float time;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale;

        public ObjectState(GameObject gameObject, float time)
        {
            this.gameObject = gameObject;
            position = gameObject.transform.position;
            rotation = gameObject.transform.rotation;
            localScale = gameObject.transform.localScale;
            // time is only stored here; this class never reads it.
            this.time = time;
        }

        public void restore()
        {
            gameObject.transform.position = position;
            gameObject.transform.rotation = rotation;
            gameObject.transform.localScale = localScale;
        }
    }
}
