/*
 * At Start, places random decorations along a road piece. It first makes sure the chosen
 * decoration prefab is pooled. It then fills two rows: one at x 19.5 and height 5 that uses only
 * the first variant, and one at x -14 that uses any of five variants. Each row tries six lateral
 * slots and keeps each one with a 65% chance. A kept object gets jittered x and one of four
 * right-angle rotations, and is parented here.
 */
using System.Collections.Generic;
using UnityEngine;
using branoren;

namespace galveLix
{
	public class RoadEnvironment : MonoBehaviour {

		public string decoration = "Bush";

		private static readonly int[] bushLines = new int[] {-10, -6, -2, 2, 6, 10};

		private List<GameObject> _decorativeObjectList = new List<GameObject>();

		private static readonly List<int> _bushPositionList = new List<int>(bushLines);

        public void Start() {
            if (!ObjectPool.hasInstance("Environment" + decoration)) {
                ObjectPool.poolInstanceFromResourses("Constructor/Environment" + decoration, 5);
            }

            createBush(
                new Vector3(
                    19.5f,
                    5,
                    0
                ),
                true
            );

            createBush(
                new Vector3(
                    -14,
                    0,
                    0
                ),
                false
            );
        }

        private void createBush(Vector3 blueprintPosition, bool onlyBush) {
            int i = 0;

            // Shuffles the slot offsets by sorting with a random comparer. The list is static, so
            // every instance shares it and reshuffles it.
            _bushPositionList.Sort(delegate (int x, int y)
            {
                return Random.Range(-1, 2);
            }
            );

	        for (int j = 0; j < bushLines.Length; j++) {
	            if (Random.value < 0.65f) {
	                string decorationName;
		            if (onlyBush) {
		                decorationName = decoration + "_1";
		            } else {
		                decorationName = decoration + "_" + Random.Range(1, 6);
		            }

		            GameObject bush = ObjectPool.getInstance(decorationName, true);
		            bush.transform.parent = transform;
		            // Integer Random.Range(-5, 5) yields -5 to 4, so x shifts by -2.5 to 2.0.
		            // Because i counts only kept objects, they take the first offsets of the
		            // shuffled list.
		            bush.transform.localPosition = new Vector3(
		                blueprintPosition.x + Random.Range(-5, 5) * 0.5f,
		                blueprintPosition.y,
		                blueprintPosition.z + _bushPositionList[i]
		            );
		            bush.transform.localRotation = Quaternion.AngleAxis(
			            Random.Range(0, 4) * 90,
			            Vector3.up
		            );

		            i++;
		            _decorativeObjectList.Add(bush);
		        }
	        }
	    }

    }
}
