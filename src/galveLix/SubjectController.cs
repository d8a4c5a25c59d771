/*
 * Rebuilds a group of obstacles each time it is enabled. Awake stores each child's name and local
 * position. If the group has no children, OnEnable takes a new instance of each by name from
 * branoren.ObjectPool. A check once per second returns the group to the pool when all its children
 * are gone, and disabling it clears hasSubject on the obstacle manager.
 */
using UnityEngine;

namespace galveLix{
	public class SubjectController : MonoBehaviour {
	
		ObstacleData[] _obstacles;

		void poolInvoker(){
			if(transform.childCount == 0){
				branoren.ObjectPool.poolInstance(gameObject);
			}
		}

		void Awake(){
			_obstacles = new ObstacleData[transform.childCount];
			for(int i=0;i<transform.childCount;i++){
				Transform t = transform.GetChild(i);
				_obstacles[i] = new ObstacleData(t);
			}

		}

		void OnEnable () {
			if(transform.childCount == 0){
				for(int i=0;i<_obstacles.Length;i++){
					ObstacleData data = _obstacles[i];
					GameObject prefab = branoren.ObjectPool.getInstance(data.name, true);
					prefab.transform.SetParent(transform, false);
					prefab.transform.localPosition = data.localPosition;
				}
			}

			InvokeRepeating("poolInvoker", 1, 1);
		}

		void OnDisable(){
			GalveLix.instance.obstacleManager.hasSubject = false;
			CancelInvoke("poolInvoker");
		}
	}


	public class ObstacleData{
		string _prefabName;
		Vector3 _localPosition;

		public ObstacleData(Transform transform){
			_prefabName = transform.name;
			_localPosition = transform.localPosition;
		}

		public string name{get{return _prefabName;}}
		public Vector3 localPosition{get{return _localPosition;}}
	}
}
