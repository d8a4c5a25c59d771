/*
 * Exercises the object pool at scene start by repeatedly taking and returning one
 * ObstacleReduction instance.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	public class TestCollider : MonoBehaviour
	{
		public TestCollider ()
		{
		}

		public void Awake ()
		{
			// Awake runs before Start, so the pool holds one instance before the first
			// getInstance.
			ObjectPool.poolInstanceFromResourses ("ObstacleReduction", 1);
		}

		public void Start ()
		{
			// Each fetch is returned before the next, letting a one-instance pool serve every
			// request; only the first passes true.
			GameObject go = ObjectPool.getInstance ("ObstacleReduction", true);
			ObjectPool.poolInstance (go);

			go = ObjectPool.getInstance ("ObstacleReduction", false);
			ObjectPool.poolInstance (go);

			go = ObjectPool.getInstance ("ObstacleReduction", false);
			ObjectPool.poolInstance (go);

			go = ObjectPool.getInstance ("ObstacleReduction", false);
			ObjectPool.poolInstance (go);

			go = ObjectPool.getInstance ("ObstacleReduction", false);
			ObjectPool.poolInstance (go);

			// This last object is kept out of the pool.
			go = ObjectPool.getInstance ("ObstacleReduction", false);
		}
	}
}
