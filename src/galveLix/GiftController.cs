/*
 * Setting amount picks which child model shows: Golden below 100, Platinum from 100 up, so 99 is
 * golden and 100 is platinum.
 */
using UnityEngine;

namespace galveLix {

    public class GiftController : MonoBehaviour
    {

        public int amount {
		    set {
                Transform golden = transform.FindChild("Golden");
		        Transform platinum = transform.FindChild("Platinum");

                golden.gameObject.SetActive(value < 100);
		        platinum.gameObject.SetActive(value >= 100);
		    }
		}

    }
}
