/*
 * Caches the game's shared audio sources, each taken from a child object with a fixed name, so
 * that other code can play them through this component.
 */
using UnityEngine;

namespace galveLix {
	public class SoundManager : MonoBehaviour {

		private AudioSource _platinumBonusAdd;
        public AudioSource platinumBonusAdd {
            get { return _platinumBonusAdd; }
        }

        private AudioSource _sharePreview;
        public AudioSource sharePreview {
            get { return _sharePreview; }
        }

        private AudioSource _giftOpen;
        public AudioSource giftOpen {
            get { return _giftOpen; }
        }

        /// <summary>
        /// These four are writable fields rather than read-only properties; Awake fills them from
        /// the children.
        /// </summary>
        public AudioSource boostExplosive;
        public AudioSource boostPortal;
        public AudioSource boostRam;
        public AudioSource boostWeapon;

        private AudioSource _buttonClick;
        public AudioSource buttonClick {
            get { return _buttonClick; }
        }

        private AudioSource _buttonClickDisabled;
        public AudioSource buttonClickDisabled {
            get { return _buttonClickDisabled; }
        }

        public void Awake() {
			// Every FindChild result is used directly, so a missing name stops Awake with a null
			// reference exception.
			Transform T = transform;

			_platinumBonusAdd = T.FindChild("BonusPlatinumAdd").GetComponent<AudioSource>();
            _sharePreview = T.FindChild("SharePreview").GetComponent<AudioSource>();
            _giftOpen = T.FindChild("GiftOpen").GetComponent<AudioSource>();

            boostExplosive = T.FindChild("BoostExplosive").GetComponent<AudioSource>();
            boostPortal = T.FindChild("BoostPortal").GetComponent<AudioSource>();
            boostRam = T.FindChild("BoostRam").GetComponent<AudioSource>();
            boostWeapon = T.FindChild("BoostWeapon").GetComponent<AudioSource>();

            _buttonClick = T.FindChild("ButtonClick").GetComponent<AudioSource>();
            _buttonClickDisabled = T.FindChild("ButtonClickDisabled").GetComponent<AudioSource>();
		}
	}
}
